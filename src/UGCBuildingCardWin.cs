/*
 * Shows the card score panel: a bar of the current card score against the points the current card
 * score level needs, an upgrade button with a red point, and two lists of item widgets, one for
 * active cards and skills and one for inactive ones. AddSubscribe takes the biz, builds both lists
 * once, and then subscribes to the current score, the score level and the upgrade flag so that
 * each change redraws its part. The upgrade button is wired in OnAfterOpen and cleared in
 * OnPreClose, and it opens the shared upgrade window for the card score type at the current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class UGCBuildingCardWin : UIBaseWindow
{
    private Slider pgbGrade;
    private Text   Txt_Grade;
    private Text   Txt_Total;
    private Button btnUp;
    private Image  Img_RedPoint;
    private GameObject goCardList;//已经激活卡牌
    private GameObject goMoreCard;//更多卡牌
    private GameObject goMoreCardList;//未激活卡牌
    /// <summary>
    /// Set in AddSubscribe and read by the score handlers and by every item InitInfo call.
    /// </summary>
    private UGCBuildingCardBiz Biz;
    /// <summary>
    /// Loaded on first use and kept for later list builds.
    /// </summary>
    private GameObject cardItemPrefab;

    /// <summary>
    /// Widget pools grow to fit and never shrink; slots beyond what is needed are hidden.
    /// </summary>
    private List<Go_UGCBuildingCardItem> UGCCardList = new List<Go_UGCBuildingCardItem>();//已经激活卡牌item
    private List<Go_UGCBuildingCardItem> UGCNotCardList = new List<Go_UGCBuildingCardItem>();//未激活卡牌item
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        pgbGrade        = UGUITool.GetChildControl<Slider>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade");
        Txt_Grade       = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade/Go_Grade/Txt_Grade");
        Txt_Total       = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade/Go_Grade/Txt_Total");
        btnUp           = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_CardGrade/Btn_Up");
        Img_RedPoint    = UGUITool.GetChildControl<Image>(btnUp.gameObject, "Img_RedPoint");
        goCardList      = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_CardList").gameObject;
        goMoreCard      = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_MoreCard").gameObject;
        goMoreCardList  = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_MoreCardList").gameObject;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Paired with RemoveAllListeners in OnPreClose, so opening the window again leaves a
        // single handler.
        btnUp.onClick.AddListener(OnBtnUp);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnUp.onClick.RemoveAllListeners();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The `as` cast gives null for a biz of another type, and the next line then fails when it
        // reads Biz.
        Biz = windowBiz as UGCBuildingCardBiz;
        // The lists are built before subscribing, so they draw from the biz's lists as they stand
        // when this runs.
        InitActiveCard(Biz.UgcActiveCard, Biz.UgcnotActiveCard,Biz.UgcActiveSkill,Biz.UgcNotActivatSkill);
        
        // Either a score change or a level change can move the bar, so both handlers set the bar
        // value.
        subscribe.Add(Biz.GetBoUGCItem.mCurCardScore.Subscribe(x => 
        {
            InitInfoWin(x);
        }));
        subscribe.Add(Biz.GetBoUGCItem.mCardScoreLevel.Subscribe(x =>
        {
            // InitLeven gets the new level and reads the score from the biz.
            InitLeven(x);
        }));
        subscribe.Add(Biz.GetBoUGCItem.mCardScoreUpgrade.Subscribe(x => 
        {
            // The red point on the upgrade button follows this flag.
            UpgradeRedPoint(x);
        }));
    }
    private void UpgradeRedPoint(bool _show)
    {
        Img_RedPoint.gameObject.SetActive(_show);
    }

    private void InitLeven(int _vale)
    {
        // Example: score 40 at a level whose PointNeed is 200 gives bar 0.2 and total text "/
        // 200".
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, _vale);
        pgbGrade.value = (float)Biz.GetBoUGCItem.mCurCardScore.Value / refUGCRate.PointNeed;
        Txt_Total.text = string.Format("/ {0}", refUGCRate.PointNeed);
    }

    private void InitInfoWin(int _vale)
    {
        // The level is read from the biz, so a score change uses the level the biz holds at that
        // moment.
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, Biz.GetBoUGCItem.mCardScoreLevel.Value);
        pgbGrade.value = (float)_vale / refUGCRate.PointNeed;
        Txt_Grade.text = _vale.ToString();
    }

    //加载 activeCard
    private void InitActiveCard(List<UGCItemCard> _activeCardList, List<UGCItemCard> _notactiveCardList, List<UGCItemGlobalSkill> _activeSkillList, List<UGCItemGlobalSkill> _notactiveSkillList)
    {
        //检查
        _activeCardList = _activeCardList ?? new List<UGCItemCard>();

        if (cardItemPrefab == null)
        {
            cardItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingItem");
        }

        // Only the active list passes true for the active flag; the inactive call uses the default
        // false.
        AddTrapItem(_activeCardList,_activeSkillList, goCardList,UGCCardList,true);

        //检查
        if (_notactiveCardList == null)
        {
            // With no inactive list, the "more" header and the inactive section keep their
            // previous state.
            return;
        }

        // The header is shown only when there are inactive cards; inactive skills alone do not
        // show it.
        goMoreCard.SetActive(_notactiveCardList.Count > 0);

        AddTrapItem(_notactiveCardList, _notactiveSkillList, goMoreCardList, UGCNotCardList);
    }

    //升级按钮
    private void OnBtnUp()
    {
        // The upgrade window is built for the card score type and the current card level.
        UGCTotalScoreUpgradeBiz biz = new UGCTotalScoreUpgradeBiz(UGCTotalScoreType.Card, Biz.GetBoUGCItem.mCardScoreLevel.Value);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTotalScoreUpgradeWin",biz);
    }

    //给对应父控件添加 item
    private void AddTrapItem(List<UGCItemCard> _CardList,List<UGCItemGlobalSkill> _SkillList, GameObject _GoCard, List<Go_UGCBuildingCardItem> UGCItemCardList, bool _isactive = false)
    {
        // Pool growth: 3 cards plus 2 skills with 4 widgets already pooled creates 1 new widget.
        if (_CardList.Count + _SkillList.Count > UGCItemCardList.Count)//需要创建item
        {
            int missingCount = _CardList.Count + _SkillList.Count  - UGCItemCardList.Count;
            for (int i = 0; i < missingCount; i++)
            {
                GameObject goItem = Instantiate(cardItemPrefab) as GameObject;
                Transform traItem = goItem.transform;
                // Parented without resetting the world transform, so z and scale are reset just
                // below.
                goItem.transform.SetParent(_GoCard.transform);
                var refcurequipitem = goItem.AddMissingComponent<Go_UGCBuildingCardItem>();

                traItem.localPosition = new Vector3(traItem.localPosition.x, traItem.localPosition.y, 0);
                traItem.localScale = Vector3.one;

                UGCItemCardList.Add(refcurequipitem);
            }
        }

        // Slots are filled in order, cards first and then skills: with 3 cards, 2 skills and 7
        // widgets, slots 0–2 show cards, slots 3–4 show skills 0–1, and slots 5–6 are hidden.
        for (int i = 0; i < UGCItemCardList.Count; i++)
        {
            if (i < _CardList.Count)
            {
                UGCItemCardList[i].gameObject.SetActive(true);
                UGCItemCardList[i].InitInfo(_CardList[i], Biz, _isactive);
                continue;
            }
            else if(i>= _CardList.Count && i < _CardList.Count + _SkillList.Count)
            {
                UGCItemCardList[i].gameObject.SetActive(true);
                // The skill index is shifted back by the card count, so slot 3 maps to skill 0
                // when there are 3 cards.
                UGCItemCardList[i].InitInfo(_SkillList[i- _CardList.Count], Biz, _isactive);
                continue;
            }
            UGCItemCardList[i].gameObject.SetActive(false);
        }
    }
}
