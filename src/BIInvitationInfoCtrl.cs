/*
 * Draws one boss-raid invitation (boss name and level, inviter icon, level and name) and toggles
 * which player is selected. Clicks go through biz.SetSelectedPlayerId. biz then raises
 * SelectedPlayerIdChagneEvent, which every subscribed row uses to update its own highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BIInvitationInfoCtrl : MonoBehaviour, IPointerClickHandler {
    private GameObject goSelected01;
    private GameObject goSelected02;
    private Text txtBossLevel;
    private Text txtBossName;
    private Image imgIcon;
    private Text txtPlayerLevel;
    private Text txtPlayerName;
    private GameObject goGuildSign;
    private GameObject goFriendSign;

    private BIInviteJoinNotify notify;
    private BIInvitationListBiz biz;

    private void Awake() {
        goSelected01 = transform.Find("Go_Selected").gameObject;
        goSelected02 = transform.Find("Img_ToggleBackground").gameObject;
        txtBossLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Level");
        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Name");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Icon");
        txtPlayerLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Level");
        txtPlayerName = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Name");
        goGuildSign = transform.Find("Go_Union/Img_Union").gameObject;
        goFriendSign = transform.Find("Go_Friend/Img_Friend").gameObject;
    }

    public void Init(BIInvitationListBiz _biz, BIInviteJoinNotify _notify) {
        biz = _biz;
        notify = _notify;
        DrawInvitationContent();

        // Unsubscribing before subscribing keeps one handler per row even though recycled rows
        // call Init repeatedly.
        biz.SelectedPlayerIdChagneEvent -= OnSelectNotify;
        biz.SelectedPlayerIdChagneEvent += OnSelectNotify;
    }

    public void OnPointerClick(PointerEventData eventData) {
        OnClick();
    }

    private void DrawInvitationContent() {
        // Both selection visuals always share one state: shown only when biz's selected id equals
        // this inviter's id.
        goSelected01.SetActive(biz.SelectedId == notify.PlayerId);
        goSelected02.SetActive(biz.SelectedId == notify.PlayerId);

        int bossId = notify.BossId;
        int bossLevel = notify.BossLevel;

        // The boss name comes from the actor referenced by the raid row for this boss id and
        // level; if that actor is missing the previous name text is left as it was.
        RefbossRaid bossRaidRef = RefbossRaid.GetRefData(bossId, bossLevel);
        RefActor refActor = RefActor.GetRefData(bossRaidRef.actorId);

        if (refActor != null) {
            string bossName = GameMessage.GetLang(refActor.Name);
            txtBossName.text = bossName;
        }
        txtBossLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), notify.BossLevel);

        // notify.PlayerIcon is used as an actor id, and the inviter's head icon is taken from that
        // actor.
        refActor = RefActor.GetRefData(notify.PlayerIcon);

        if (refActor != null) {
            RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
        }

        txtPlayerLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), notify.PlayerLevel);
        txtPlayerName.text = notify.Name;

        bool friendSign = false;
        bool guildSign = false;

        goGuildSign.SetActive(guildSign);
        goFriendSign.SetActive(friendSign);
    }

    private void OnClick() {
        // Toggle: clicking the already selected player sets -1 to clear the selection; for example
        // with 42 selected, clicking row 42 clears it, and clicking row 7 selects 7.
        biz.SetSelectedPlayerId(biz.SelectedId != notify.PlayerId ? notify.PlayerId : -1);
    }

    private void OnSelectNotify(int _playerId) {
        goSelected01.SetActive(notify.PlayerId == _playerId);
        goSelected02.SetActive(notify.PlayerId == _playerId);
    }
}
