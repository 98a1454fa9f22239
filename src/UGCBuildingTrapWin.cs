/*
 * Shows the trap score panel: a bar of the current trap score against the points the current trap
 * score level needs, an upgrade button, and two lists of item widgets for active and inactive
 * traps. AddSubscribe takes the trap biz, builds both lists once, and then subscribes to the
 * current trap score and the trap score level, and each change redraws the bar and its texts. The
 * upgrade button is wired in OnAfterOpen, cleared in OnPreClose, and opens the shared upgrade
 * window for the trap score type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class UGCBuildingTrapWin : UIBaseWindow
{
    private Slider pgbGrade;
    private Text   Txt_Grade;
    private Text   Txt_Total;
    private Button btnUp;
    private GameObject goCardList;//已经激活卡牌
    private GameObject goMoreCard;//更多卡牌
    private GameObject goMoreCardList;//未激活卡牌
    /// <summary>
    /// Set in AddSubscribe; the score handlers and the item InitInfo calls read it.
    /// </summary>
    private UGCBuildingTrapBiz TrapBiz;
    /// <summary>
    /// Loaded on first use and kept for later list builds.
    /// </summary>
    private GameObject cardItemPrefab;

    /// <summary>
    /// Widget pools grow to fit and are not trimmed; extra slots are hidden.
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
        // The `as` cast gives null for a biz of another type, and the following reads of TrapBiz
        // then fail.
        TrapBiz = windowBiz as UGCBuildingTrapBiz;

        // Unlike the card window, only trap lists are passed; there is no skill list.
        InitActiveCard(TrapBiz.UgcallActiveCard, TrapBiz.UgcnotActivatedCard);

        // Both the score handler and the level handler set the bar value, because either change
        // moves it.
        subscribe.Add(TrapBiz.GetBoUGCItem.mCurTrapScore.Subscribe(x =>
        {
            InitInfoWin(x);
        }));
        subscribe.Add(TrapBiz.GetBoUGCItem.mTrapScoreLevel.Subscribe(x =>
        {
            InitLeven(x);
        }));
    }

    private void InitLeven(int _vale)
    {
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, _vale);
        // Example: trap score 30 at a level needing 120 gives bar 0.25 and total text "/ 120".
        pgbGrade.value = (float)TrapBiz.GetBoUGCItem.mCurTrapScore.Value / refUGCRate.PointNeed;
        Txt_Total.text = string.Format("/ {0}", refUGCRate.PointNeed);
    }

    private void InitInfoWin(int _vale)
    {
        // The level comes from the biz, not from the pushed value.
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, TrapBiz.GetBoUGCItem.mTrapScoreLevel.Value);
        pgbGrade.value = ((float)_vale / refUGCRate.PointNeed);
        Txt_Grade.text = _vale.ToString();
    }

    //加载 activeCard
    private void InitActiveCard(List<UGCItemTrap> _activeCardList, List<UGCItemTrap> _notactiveCardList)
    {
        //检查
        if (_activeCardList == null)
        {
            // A null active list is treated as empty, so the active pool's widgets are all hidden.
            _activeCardList = new List<UGCItemTrap>();
        }

        if (cardItemPrefab == null)
        {
            cardItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingItem");
        }

        AddTrapItem(_activeCardList, goCardList,UGCCardList,true);

        //检查
        if (_notactiveCardList == null)
        {
            // With no inactive list, the "more" header and the inactive section keep their
            // previous state.
            return;
        }

        // The header is shown only when there is at least one inactive trap.
        goMoreCard.SetActive(_notactiveCardList.Count > 0);

        AddTrapItem(_notactiveCardList, goMoreCardList, UGCNotCardList);
    }

    //升级按钮
    private void OnBtnUp()
    {
        // The upgrade window is built for the trap score type and the current trap level.
        UGCTotalScoreUpgradeBiz biz = new UGCTotalScoreUpgradeBiz(UGCTotalScoreType.Trap, TrapBiz.GetBoUGCItem.mTrapScoreLevel.Value);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTotalScoreUpgradeWin",biz);
    }

    //给对应父控件添加 item
    private void AddTrapItem(List<UGCItemTrap> _CardList, GameObject _GoCard,List<Go_UGCBuildingCardItem> UGCItemCardList,bool _isactive = false)
    {
        if (_CardList.Count > UGCItemCardList.Count)//需要创建item
        {
            // Example: 5 traps with 2 pooled widgets creates 3 more.
            int missingCount = _CardList.Count - UGCItemCardList.Count;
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

        for (int i = 0; i < UGCItemCardList.Count; i++)
        {
            // Slot i shows trap i while traps remain; later slots are hidden, so a shorter list
            // never leaves old entries showing.
            if (i < _CardList.Count)
            {
                UGCItemCardList[i].gameObject.SetActive(true);
                UGCItemCardList[i].InitInfo(_CardList[i], TrapBiz);
                continue;
            }
            UGCItemCardList[i].gameObject.SetActive(false);
        }
    }
}
