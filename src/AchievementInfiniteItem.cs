/*
 * Shows one recycled achievement row in an infinite scroll list: Init binds the business object
 * and scroll rect, and SetContent fills text, icons, up to two reward slots and the button state
 * for a quest id. When the row is moved by scrolling, DoFirstToLast and DoLastToFirst pull a new
 * id from the AchievementScrollRect and redraw. The award button checks bag space and completion
 * before asking biz for the reward. On success it rebuilds the category's id list and refreshes
 * the whole scroll rect. Awake must run before Init or SetContent, since it caches every child
 * control they write to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementInfiniteItem : InfiniteItem {
    private Text txtName;
    private Text txtDescription;
    private Text txtAchievementPoint;
    private Text txtComplete;
    private Text txtProgress;

    private Image imgIcon;

    private GameObject goReward01;
    private Image imgRewardIcon01;
    private Image imgRewardBg01;
    private Image imgRewardFrame01;
    private Text txtRewardNum01;

    private GameObject goReward02;
    private Image imgRewardIcon02;
    private Image imgRewardBg02;
    private Image imgRewardFrame02;
    private Text txtRewardNum02;

    private Button btnGoto;
    private Button btnAward;

    private GameObject goClear;

    private AchievementScrollRect questScrollRect;

    private int achievementId;

    private AchievementBiz biz;

    /// <summary>
    /// Must be called before any SetContent or scroll callback, because both biz and
    /// questScrollRect are dereferenced there; the cast assumes the inherited scrollRect is an
    /// AchievementScrollRect.
    /// </summary>
    public void Init(AchievementBiz _biz) {
        biz = _biz;
        questScrollRect = (AchievementScrollRect)this.scrollRect;
    }

    public void SetContent(int _id) {
        achievementId = _id;

        RefQuest refQuest = RefQuest.GetRefData(achievementId);

        txtName.text = RefQuest.GetQuestName(_id);
        txtDescription.text = RefQuest.GetQuestDescription(_id);
        txtAchievementPoint.text = refQuest.achievementPoint.ToString();

        RefIcon.SetSprite(imgIcon, refQuest.questIcon);

        // Slot one always reads rewardId[0] and rewardNum[0], so every quest row needs at least
        // one reward; quality picks the background and frame sprites by key suffix.
        RefUniformItem rewardItemRefData = RefUniformItem.GetRefdata(refQuest.rewardId[0]);
        RefIcon.SetSprite(imgRewardIcon01, rewardItemRefData.Icon);
        RefIcon.SetSprite(imgRewardBg01, StringUtil.StringBuild("equipQualityBG_", rewardItemRefData.Quality));
        RefIcon.SetSprite(imgRewardFrame01, StringUtil.StringBuild("equipQualityFrame_", rewardItemRefData.Quality));
        txtRewardNum01.text = refQuest.rewardNum[0].ToString();

        // Only two reward slots exist: the second is shown when there are two or more rewards, and
        // any reward past index 1 is not displayed.
        if (refQuest.rewardId.Count > 1) {
            goReward02.SetActive(true);
            txtRewardNum02.gameObject.SetActive(true);
            rewardItemRefData = RefUniformItem.GetRefdata(refQuest.rewardId[1]);
            RefIcon.SetSprite(imgRewardIcon02, rewardItemRefData.Icon);
            RefIcon.SetSprite(imgRewardBg02, StringUtil.StringBuild("equipQualityBG_", rewardItemRefData.Quality));
            RefIcon.SetSprite(imgRewardFrame02, StringUtil.StringBuild("equipQualityFrame_", rewardItemRefData.Quality));
            txtRewardNum02.text = refQuest.rewardNum[1].ToString();
        } else {
            goReward02.SetActive(false);
            txtRewardNum02.gameObject.SetActive(false);
        }

        // A quest counted as "over cover" is shown as cleared: only the clear badge stays visible
        // and no progress or buttons are offered.
        bool overCover = biz.IsOverCover(refQuest.questContent);

        if (overCover) {
            goClear.SetActive(true);
            btnGoto.gameObject.SetActive(false);

            txtComplete.gameObject.SetActive(false);
            txtProgress.gameObject.SetActive(false);

            btnAward.gameObject.SetActive(false);
        } else {
            goClear.SetActive(false);
            btnGoto.gameObject.SetActive(true);

            txtComplete.gameObject.SetActive(true);
            txtProgress.gameObject.SetActive(true);

            btnAward.gameObject.SetActive(true);

            QuestProgress progress = biz.GetQuestProgress(achievementId);

            // Completed but not yet claimed shows the complete text and the award button;
            // otherwise the progress text and, unless goBtnHide is set, the go button.
            bool completedNotClear = progress.IsCompleted();

            txtComplete.gameObject.SetActive(completedNotClear);
            txtProgress.gameObject.SetActive(!completedNotClear);

            if (refQuest.goBtnHide) {
                btnGoto.gameObject.SetActive(false);
            }
            else {
                btnGoto.gameObject.SetActive(!completedNotClear);
            }
            btnAward.gameObject.SetActive(completedNotClear);

            // Example: Current 3 and Total 10 give the progress text "3/10"; the text is not
            // updated while the quest is completed.
            if (!completedNotClear) {
                txtProgress.text = StringUtil.StringBuild(progress.Current, "/", progress.Total);
            }
        }

        // Rows are reused for different ids, so runtime listeners are cleared before re-adding;
        // without this each redraw would stack another handler and one click would fire several
        // times.
        RemoveButtonListener();
        AddButtonListener();
    }

    public void AddButtonListener() {
        btnAward.onClick.AddListener(BtnAward_OnClick);
        btnGoto.onClick.AddListener(BtnGoto_OnClick);
    }

    public void RemoveButtonListener() {
        btnAward.onClick.RemoveAllListeners();
        btnGoto.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// After the base class moves this row from the first to the last position, it is refilled with
    /// the id the scroll rect returns from GetNext.
    /// </summary>
    public override void DoFirstToLast() {
        base.DoFirstToLast();
        SetContent(questScrollRect.GetNext());
    }

    /// <summary>
    /// Mirror of DoFirstToLast: the row moved to the front is refilled with the id from GetLast.
    /// </summary>
    public override void DoLastToFirst() {
        base.DoLastToFirst();
        SetContent(questScrollRect.GetLast());
    }

    /// <summary>
    /// Does nothing unless the current stage is a MainStage with a quest guide processor, which is
    /// then sent this row's quest id.
    /// </summary>
    private void BtnGoto_OnClick() {
        MainStage stage = (Singleton<StageMgr>.Instance.Stage as MainStage);
        if (stage != null) {
            if (stage.QGuideProcessor != null) {
                stage.QGuideProcessor.GotoQuest(achievementId);
            }
        }
    }

    private void BtnAward_OnClick() {
        // The bag-full check comes first, so a full bag blocks the claim even for a completed
        // quest.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit()) {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        // Completion is re-read from biz at click time rather than trusting the state drawn by
        // SetContent.
        if (!biz.GetQuestProgress(achievementId).IsCompleted()) {
            GameMessage.TipsMessage(GameMessage.GetLang("AchievementNotCompleted"), 200f, 1f);
        }
        else {
            biz.GetReward(achievementId, AwardCallBack);
        }
    }

    /// <summary>
    /// On success the list for the claimed quest's category is rebuilt, with the ids from
    /// GetAchievementListByPart first and the cleared ids appended after them, and the scroll rect
    /// is refreshed from it; on failure the row is left unchanged.
    /// </summary>
    private void AwardCallBack(bool _isOk) {
        if (_isOk) {
            QuestCategory questCategory = RefQuest.GetRefData(achievementId).category;

            List<int> leftAchievementIdList = new List<int>();

            leftAchievementIdList.AddRange(biz.GetAchievementListByPart(questCategory));
            leftAchievementIdList.AddRange(biz.GetOverCoverAchievementListByPart(questCategory));

            questScrollRect.RefreshContent(biz, leftAchievementIdList);
        }
    }

    /// <summary>
    /// The paths must match the prefab hierarchy; a missing Go_Clear or reward icon node makes
    /// transform.Find return null and the .gameObject access throw.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Name/Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Description/Txt_Description");
        txtAchievementPoint = UGUITool.GetChildControl<Text>(gameObject, "Go_Description/Txt_Num");
        txtComplete = UGUITool.GetChildControl<Text>(gameObject, "Txt_Complete");
        txtProgress = UGUITool.GetChildControl<Text>(gameObject, "Txt_Times");

        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");

        goReward01 = transform.Find("Go_ItemList/Go_Icon0").gameObject;
        imgRewardIcon01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_Icon");
        imgRewardBg01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_BG");
        imgRewardFrame01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_Frame");
        txtRewardNum01 = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemList/Txt_Num0");

        goReward02 = transform.Find("Go_ItemList/Go_Icon1").gameObject;
        imgRewardIcon02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_Icon");
        imgRewardBg02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_BG");
        imgRewardFrame02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_Frame");
        txtRewardNum02 = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemList/Txt_Num1");

        btnGoto = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        btnAward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");

        goClear = transform.Find("Go_Clear").gameObject;
    }
}
