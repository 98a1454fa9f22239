/*
 * Shows one hero entry in a team editing list and toggles whether that hero is in the team when
 * clicked. InitCtrl subscribes to every order slot of the shared TeamEditBiz, so any slot change
 * rescans all slots and refreshes the selected look; OnDisable disposes those subscriptions.
 * Clicks go to TeamEditBiz, which changes the slots, and those subscriptions then drive the look.
 */
using FMODUnity;
using static HeroModule;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TeamChangeHeroInfo : MonoBehaviour,IPointerClickHandler
{
    #region widget
    Text txtName = null;
    Text txtPower = null;
    Image imgHeroType = null;
    HeroPortraitCtrl heroProtrait = null;
    GameObject goSelectedSign = null; // 【已上阵】文字标记
    GameObject goSelectedBg = null; // 已上阵的背景
    GameObject goUnSelectedBg = null; // 未上阵的背景
    GameObject goDmgBonus = null; // 伤害增益
    Text txtDamageBonus = null;
    #endregion

    #region private
    bool selected = false;

    HeroModule.BoHeroInList heroInfo;
    private TeamViewHeroData mTeamEditHeroData;
    private TeamEditBiz biz;
    #endregion

    List<System.IDisposable> subscribe = new List<System.IDisposable>();

    #region public
    /// <summary>
    /// Must run after Awake, because ShowPlayerInfo uses the widgets Awake looks up. Calling it
    /// again adds another set of subscriptions next to the existing ones.
    /// </summary>
    public void InitCtrl(HeroModule.BoHeroInList _heroInfo, TeamEditBiz _teamEditBiz)
    {
        this.heroInfo = _heroInfo;

        biz = _teamEditBiz;
        var  List = _teamEditBiz.mHeroOrderList;
        for (int i = 0; i < List.Count; i++)
        {
            var one = List[i];
            subscribe.Add(one.mInHeroId.Subscribe((x) => { OnSelectedHeroChange(x); }));
        }
        // Only the field is set here; the selected visuals change when SetSelected runs from a
        // slot subscription.
        selected = false;
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].mInHeroId.Value == heroInfo.id)
            {
                selected = true;
            }
        }
        ShowPlayerInfo();
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        ClickAction();
    }
    #endregion

    #region Unity lifecircle
    // Use this for initialization
    void Awake()
    {
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Name/Txt_HeroName");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_PowerNum");
        goSelectedSign = transform.Find("Img_Adorn").gameObject;
        goSelectedBg = transform.Find("Img_Selected").gameObject;
        goUnSelectedBg = transform.Find("Img_Bg").gameObject;
        heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_HeroIcon");
        imgHeroType = UGUITool.GetChildControl<Image>(gameObject, "Go_Name/Img_HeroType");
        goDmgBonus = transform.Find("Go_DmgBonus").gameObject;
        txtDamageBonus = UGUITool.GetChildControl<Text>(gameObject, "Go_DmgBonus/Txt_Num");
    }

    /// <summary>
    /// Subscriptions are dropped on disable and are only added again by another InitCtrl call.
    /// </summary>
    void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }
    #endregion

    #region PrivateMethod
    void ShowPlayerInfo()
    {
        var refActor = RefActor.GetRefData(heroInfo.id);
        var refRankInfo = RefRankInfo.GetRefData(heroInfo.id, heroInfo.rankLevel.Value);

        //  fighting capacity.
        txtPower.text =  BizHero.GetFightPower(heroInfo.id).ToString();

        // 名字 + 晋升等级
        string heroName = GameMessage.GetLang(refActor.Name);
        txtName.color = Constant.QualityColor[refRankInfo.Quality];
        if (heroInfo.breakLevel.Value > 0)
        {
            // Clamped to the configured HeroBreakMaxLevel, e.g. break level 7 with a maximum of 5
            // shows "Name +5".
            int breakLevel = Mathf.Clamp(heroInfo.breakLevel.Value, 0, RefGeneral.GetIntValue("HeroBreakMaxLevel", 0));
            txtName.text = StringUtil.StringBuild(heroName ," +", breakLevel);
        }
        else
        {
            txtName.text = heroName;
        }

        // Boss 入侵伤害比例
        float damageBonus = 1f;
        // The bonus badge shows only when TeamEditBiz reports a ratio for this hero, formatted to
        // one decimal, e.g. 1.46 becomes 1.5.
        if (biz.TryGetBossInvadeDamageRatio(heroInfo.id, out damageBonus))
        {
            goDmgBonus.SetActive(true);
            txtDamageBonus.text = damageBonus.ToString("f1");
        }
        else
        {
            goDmgBonus.SetActive(false);
        }
        heroProtrait.SetContent(heroInfo.id, heroInfo.rankLevel.Value, heroInfo.level.Value, heroInfo.starLevel.Value);
        // The key set is indexed from zero while the code subtracts 1 from the attribute type, so
        // type value 1 maps to entry 0.
        RefIcon.SetSprite(imgHeroType, Constant.HeroPrimaryAttributeKeySet[(int)refActor.PrimaryAttrType - 1]);
    }
    /// <summary>
    /// The sound plays only when TeamEditBiz accepts the change; the selected flag itself is
    /// updated later through the slot subscriptions.
    /// </summary>
    void ClickAction()
    {
        // Add or remove hero.
        if (selected)
        {
            if (biz.UnSelectedHero(heroInfo.id))
            {
                RuntimeManager.PlayOneShot("event:/ui/button/B_ hero_change");
            }
        }
        else if (biz.SelectedHero(heroInfo))
        {
            RuntimeManager.PlayOneShot("event:/ui/button/B_ hero_change");
        }
    }
    #endregion

    #region private method
    /// <summary>
    /// The heroId argument is not used. Every slot is rescanned, so a hero that leaves one slot and
    /// enters another still ends up selected.
    /// </summary>
    private void OnSelectedHeroChange(int heroId)
    {
        var List = biz.mHeroOrderList;
        bool selected = false;
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].mInHeroId.Value == heroInfo.id)
            {
                selected = true;
            }
        }
        SetSelected(selected);
    }
    private void SetSelected(bool selected)
    {
        this.selected = selected;
        goSelectedSign.SetActive(selected);
        goSelectedBg.SetActive(selected);
        goUnSelectedBg.SetActive(!selected);
        // Moving the selected background first and then the unselected one puts both at the bottom
        // of the sibling order, behind the other widgets, with the unselected one at index 0.
        goSelectedBg.transform.SetAsFirstSibling();
        goUnSelectedBg.transform.SetAsFirstSibling();
    }
    #endregion
}
