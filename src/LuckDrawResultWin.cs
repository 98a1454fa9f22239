/*
 * Shows the results of a single or ten-item lucky draw, paced by events from LuckDrawBehaviorMgr.
 * On open it hands the world positions of the result slots to the manager as effect end points.
 * AddSubscribe fills each slot from the biz result list, using actor data for cards and item data
 * otherwise, and hides the buttons. Each time the manager reports that an award's effect has
 * ended, the matching slot plays a burst effect and scales in, and a card also starts a hero show.
 * When all awards are shown, items convert one second later and the repeat and confirm buttons
 * appear with the cost and a currency check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawResultWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goOnceLuckDraw;
    private LuckDrawResultItem ldrOnce;

    private GameObject goTensLuckDraw;
    /// <summary>
    /// Filled in hierarchy order from Go_TenTimeResult, so slot i shows result i and gets the i-th
    /// effect end position.
    /// </summary>
    private List<LuckDrawResultItem> ldrTens = new List<LuckDrawResultItem>();

    private Button btnAgain;
    private Text txtAgainCount;

    private Text txtCostCount;
    private Image imgGoldIcon;
    private Image imgDiamondIcon;

    private Button btnEnsure;

    private Text txtLuckDrawSucceedTip;

    private Text txtDiamondSpecialRewardTip;

    /// <summary>
    /// Taken from windowBiz in AddSubscribe; it holds the draw kind (gold or diamond, single or
    /// ten) and the result list.
    /// </summary>
    private LuckDrawResultBiz biz;

    /// <summary>
    /// Set at the end of InitWinInfo from whether the last and first filled slots hold a card.
    /// </summary>
    private bool lastIsCard = false;
    private bool firstIsCard = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goOnceLuckDraw = transform.Find("Go_OneTimeResult").gameObject;
        ldrOnce = UGUITool.GetChildControl<LuckDrawResultItem>(goOnceLuckDraw, "Go_Item");

        goTensLuckDraw = transform.Find("Go_TenTimeResult").gameObject;
        LuckDrawResultItem[] ldrs = new LuckDrawResultItem[10];
        ldrs = goTensLuckDraw.GetComponentsInChildren<LuckDrawResultItem>();
        for (int i = 0; i < ldrs.Length; i++)
        {
            ldrTens.Add(ldrs[i]);
        }

        btnAgain = UGUITool.GetChildControl<Button>(gameObject, "Btn_Again");
        txtAgainCount = UGUITool.GetChildControl<Text>(gameObject, "Btn_Again/Txt_Des");

        txtCostCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Cost/Txt_Cost");
        imgGoldIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Cost/Img_GoldIcon");
        imgDiamondIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Cost/Img_DiamondIcon");

        txtLuckDrawSucceedTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_Des");
        txtDiamondSpecialRewardTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_Next");

        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Btn_OK");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        List<Vector3> positionSet = new List<Vector3>();
        for (int i = 0; i < ldrTens.Count; i++)
        {
            positionSet.Add(ldrTens[i].transform.position);
        }
        // The single slot's position and the ten slot positions are passed in the same order as
        // ldrTens.
        Singleton<LuckDrawBehaviorMgr>.Instance.SetLuckDrawEffectEndPos(ldrOnce.transform.position, positionSet.ToArray());

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnAgain.onClick.AddListener(BtnAgainLuckDraw_OnClick);
        btnEnsure.onClick.AddListener(BtnResultEnsure_OnClick);

        // Subscribed on every open and removed in OnPreClose, so a closed window receives no award
        // events.
        Singleton<LuckDrawBehaviorMgr>.Instance.SingleAwardLightingEffectEndEvent += OnShowAwardItem;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardShowEndEvent += OnAwardShowEnd;
    }

    protected override void OnPreClose()
    {
        ldrOnce.StopEffect();
        for (int i = 0; i < ldrTens.Count; i++)
        {
            ldrTens[i].StopEffect();
        }

        btnAgain.onClick.RemoveAllListeners();
        btnEnsure.onClick.RemoveAllListeners();

        Singleton<LuckDrawBehaviorMgr>.Instance.SingleAwardLightingEffectEndEvent -= OnShowAwardItem;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardShowEndEvent -= OnAwardShowEnd;
        
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The biz must be a LuckDrawResultBiz; the as-cast gives null for any other type.
        biz = windowBiz as LuckDrawResultBiz;
        InitWinInfo();
    }

    private void BtnAgainLuckDraw_OnClick()
    {
        bool bSuccess = false;
        // Repeats a draw of the same currency as the one just shown.
        if (biz.IsGold)
        {
            bSuccess = biz.AgainGoldLuckDraw();
        }
        else
        {
            bSuccess = biz.AgainDiaLuckDraw();
        }

        if(bSuccess)
        {
            // 回到第一次抽卡前状态，
            Singleton<LuckDrawBehaviorMgr>.Instance.CardShowEnd = true;
            // Set only when the biz reports that the draw was accepted; on failure the window
            // stays as it is.
            Singleton<LuckDrawBehaviorMgr>.Instance.StateMachineRestart = true;
        }
    }

    private void BtnResultEnsure_OnClick()
    {
        Singleton<LuckDrawBehaviorMgr>.Instance.CardShowEnd = true;
        CameraManager.Open3DUICamera();
        SingletonMonoBehaviour<UIRootThreeD>.Instance.OpenRaycaster();
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void InitWinInfo()
    {
        // The buttons, cost and diamond tip stay hidden until CO_WaitForItemConvert shows them
        // after the awards.
        btnEnsure.gameObject.SetActive(false);
        btnAgain.gameObject.SetActive(false);
        imgGoldIcon.gameObject.SetActive(false);
        imgDiamondIcon.gameObject.SetActive(false);
        txtCostCount.gameObject.SetActive(false);
        txtDiamondSpecialRewardTip.gameObject.SetActive(false);

        if (biz.IsGold)
        {
            // The format argument is 1 for a single draw and 10 for a ten draw.
            txtLuckDrawSucceedTip.text =
                GameMessage.GetLang("GoldLuckDrawSucceedExpBookTip", biz.IsTens == false ? 1 : 10);
        }
        else
        {
            txtLuckDrawSucceedTip.text =
                GameMessage.GetLang("DiaLuckDrawSucceedExpBookTip", biz.IsTens == false ? 1 : 10);
        }

        
        if (biz.IsTens)
        {
            goTensLuckDraw.SetActive(true);
            goOnceLuckDraw.SetActive(false);

            LuckDrawResultItem ldr = null;
            RefCard refCard = null;
            RefActor refActor = null;
            RefUniformItem refUniformItem = null;

            // Results are indexed straight into ldrTens, so there must be no more results than
            // slots found under Go_TenTimeResult.
            for (int i = 0; i < biz.LuckDrawResultInfoSet.Count; i++)
            {
                ldr = ldrTens[i];
                // Starts at zero scale so the slot stays invisible until its award event runs
                // CO_TransformScale.
                ldr.transform.localScale = Vector3.zero;

                var luckDrawResultInfo = biz.LuckDrawResultInfoSet[i];
                refUniformItem = RefUniformItem.GetRefdata(luckDrawResultInfo.ItemId);
                // Cards show the actor's head icon and name and pass the RefCard; other items pass
                // null. Later steps tell cards apart by the slot's card field.
                if (refUniformItem.ItemType == ItemType.Card)
                {
                    refCard = RefCard.GetRefData(luckDrawResultInfo.ItemId);
                    refActor = RefActor.GetRefData(refCard.ActorID);
                    ldr.Init(refActor.HeadIcon, refActor.Name, luckDrawResultInfo.Count,
                        (QualityType)refUniformItem.Quality, (ItemFrameType)refUniformItem.FrameType, refCard, luckDrawResultInfo.IsHeroActived);
                }
                else
                {
                    ldr.Init(refUniformItem.Icon, refUniformItem.Name, luckDrawResultInfo.Count,
                        (QualityType)refUniformItem.Quality, (ItemFrameType)refUniformItem.FrameType, null, luckDrawResultInfo.IsHeroActived);
                }
            }
        }
        else
        {
            goTensLuckDraw.SetActive(false);
            goOnceLuckDraw.SetActive(true);

            RefCard refCard = null;
            RefActor refActor = null;
            RefUniformItem refUniformItem = null;

            // Every result is written into the one slot, so if there is more than one result, the
            // last one is what is shown.
            for (int i = 0; i < biz.LuckDrawResultInfoSet.Count; i++)
            {
                var luckDrawResultInfo = biz.LuckDrawResultInfoSet[i];
                refUniformItem = RefUniformItem.GetRefdata(luckDrawResultInfo.ItemId);
                if (refUniformItem.ItemType == ItemType.Card)
                {
                    refCard = RefCard.GetRefData(luckDrawResultInfo.ItemId);
                    refActor = RefActor.GetRefData(refCard.ActorID);
                    ldrOnce.Init(refActor.HeadIcon, refActor.Name, luckDrawResultInfo.Count,
                        (QualityType)refUniformItem.Quality, (ItemFrameType)refUniformItem.FrameType, refCard, luckDrawResultInfo.IsHeroActived);
                }
                else
                {
                    ldrOnce.Init(refUniformItem.Icon, refUniformItem.Name, luckDrawResultInfo.Count,
                        (QualityType)refUniformItem.Quality, (ItemFrameType)refUniformItem.FrameType, null, luckDrawResultInfo.IsHeroActived);
                }
            }
        }


        if (biz.IsTens)
        {
            lastIsCard = ldrTens[ldrTens.Count - 1].card != null;
            firstIsCard = ldrTens[0].card != null;
        }
        else
        {
            lastIsCard = ldrOnce.card != null;
            firstIsCard = ldrOnce.card != null;
        }
    }

    /// <summary>
    /// For ten draws _index is 1-based: index 1 maps to ldrTens[0] and index 10 to ldrTens[9]. A
    /// card also starts the hero show before the slot scales in.
    /// </summary>
    private void OnShowAwardItem(int _index, bool _oneShot)
    {
        if (_oneShot)
        {
            if (ldrOnce.card != null)
            {
                PlayHeroShow(ldrOnce.card, ldrOnce.IsHeroActived);
            }

            StartCoroutine(CO_TransformScale(ldrOnce.transform, () =>
            {
                ldrOnce.ShowName();
            }));
        }
        else
        {
            LuckDrawResultItem ldr = ldrTens[_index - 1];
            if (ldr.card != null)
            {
                PlayHeroShow(ldr.card, ldr.IsHeroActived);
            }

            StartCoroutine(CO_TransformScale(ldr.transform, () =>
            {
                ldr.ShowName();
            }));
        }
    }

    private void OnAwardShowEnd(int _index, bool _oneShot)
    {
        StartCoroutine(CO_WaitForItemConvert());
    }

    private void PlayHeroShow(RefCard _card, bool _isHeroActived)
    {
        // Sets the manager's awardShowPause flag and broadcasts StartShowLuckDrawHero before the
        // hero show begins.
        Singleton<LuckDrawBehaviorMgr>.Instance.awardShowPause = true;

        MsgSender.SendMsg(SendType.StartShowLuckDrawHero, _card, _isHeroActived);

        // Only the guide steps level_2_1 and level_6_1 are pushed forward here.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_2_1)
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.level_2_1, 5, true);
        }
        else if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_6_1)
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.level_6_1, 5, true);
        }

        // The hero show runs only if its processor exists. The star level is StarLv / 10 in
        // integer division (35 gives 3), and StopShowLuckDrawHero is sent when the show finishes.
        if (SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.IsValid())
            SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.
                ShowNewHero(_card.ActorID, _card.StarLv / 10, delegate
                {
                    MsgSender.SendMsg(SendType.StopShowLuckDrawHero);
                }, _isHeroActived, _card.CardShardCount);
    }

    private IEnumerator CO_TransformScale(Transform _transform, Action _callBack)
    {
        if (_transform == null)
        {
            yield break;
        }

        // The burst effect differs for gold and diamond draws.
        if (biz.IsGold)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(_transform.gameObject, "E_Chouka_Qiubaozha_1", 1.0f, false, winInfo.windowType, 0);
        }
        else
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(_transform.gameObject, "E_Chouka_Qiubaozha_2", 1.0f, false, winInfo.windowType, 0);
        }
        
        // If the configured duration is 0 or less, the loop is skipped and the callback runs in
        // the same frame.
        float duration = RefGeneral.GetFloatValue("LuckDrawResultItemScaleDuration", 0.0f);
        float timer = 0.0f;
        float t = 0.0f;

        _transform.localScale = Vector3.zero;
        _transform.gameObject.SetActive(true);
        while(timer < duration)
        {
            timer += Time.deltaTime;
            t = Mathf.Clamp(timer / duration, 0.0f, 1.0f);
            // Grows from half size to full, so the first frame jumps from zero straight to at
            // least 0.5. With a duration of 0.3, the scale is 0.75 after 0.15 s.
            _transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, t);
            yield return null;
        }

        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
    }

    private IEnumerator CO_WaitForItemConvert()
    {
        // One-second pause after the last award before items convert and the buttons appear.
        yield return new WaitForSeconds(1.0f);
        ItemConvert();
        ShowAgainLuckdraw();
    }

    private void ShowAgainLuckdraw()
    {
        btnEnsure.gameObject.SetActive(true);
        btnAgain.gameObject.SetActive(true);
        txtAgainCount.text = GameMessage.GetLang("AgainLuckDrawTip", biz.IsTens == false ? 1 : 10);

        txtCostCount.gameObject.SetActive(true);
        imgGoldIcon.gameObject.SetActive(biz.IsGold);
        imgDiamondIcon.gameObject.SetActive(biz.IsGold == false);
        RefLuckDraw goldRefLuckDraw = RefLuckDraw.GetRefData((int)RefLuckDraw.LuckDrawType.GoldLuckDraw);
        RefLuckDraw diaRefLuckDraw = RefLuckDraw.GetRefData((int)RefLuckDraw.LuckDrawType.DiamondLuckDraw);
        int costCurrencyCnt = 0;
        // The four checks cover each pairing once: single draws cost itemNum and ten draws cost
        // tenCost, taken from the gold or diamond entry.
        if (biz.IsGold && biz.IsTens == false)
        {
            costCurrencyCnt = goldRefLuckDraw.itemNum;
        }
        if (biz.IsGold && biz.IsTens)
        {
            costCurrencyCnt = goldRefLuckDraw.tenCost;
        }
        if (biz.IsGold == false && biz.IsTens == false)
        {
            costCurrencyCnt = diaRefLuckDraw.itemNum;
        }
        if (biz.IsGold == false && biz.IsTens)
        {
            costCurrencyCnt = diaRefLuckDraw.tenCost;
        }
        txtCostCount.text = costCurrencyCnt.ToString();
        // The cost is shown in red when the currency held is below it.
        bool notEnoughCurrency =
            biz.IsGold == false
            ? (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < costCurrencyCnt)
            : (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) < costCurrencyCnt);
        txtCostCount.color = notEnoughCurrency ? Constant.CatColorRed : Constant.CatColorWhite;

        if (biz.IsGold == false && biz.IsTens == false)
        {
            txtDiamondSpecialRewardTip.gameObject.SetActive(true);
            // Only for single diamond draws. A remainder of 9 shows the extra-award-this-time tip;
            // otherwise 9 minus the remainder is shown, so a count of 23 gives 3 and the tip shows
            // 6.
            int surplusCnt = biz.diamondLuckDrawTimesCount % 10;
            if (surplusCnt == 9)
            {
                txtDiamondSpecialRewardTip.text = GameMessage.GetLang("ThisDiaLuckDrawExtraAward");
            }
            else
            {
                txtDiamondSpecialRewardTip.text = GameMessage.GetLang("DiaLuckDrawExtraAwardSurplusTimes", 9 - surplusCnt);
            }
        }
        else
        {
            txtDiamondSpecialRewardTip.gameObject.SetActive(false);
        }
    }

    // 抽卡结果转换为卡包
    private void ItemConvert()
    {
        // Converts every ten-draw slot, or just the single slot, to match how the results were
        // laid out.
        if (biz.IsTens)
        {
            for (int i = 0; i < ldrTens.Count; i++)
            {
                ldrTens[i].ItemConvert();
            }
        }
        else
        {
            ldrOnce.ItemConvert();
        }
    }

    /// <summary>
    /// Escape acts only once the window is open and the confirm button is showing, which is after
    /// all awards are done. It then behaves like confirm and returns true to mark the key as
    /// handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened &&
            btnEnsure.gameObject.activeInHierarchy)
        {
            BtnResultEnsure_OnClick();
            return true;
        }

        return false;
    }
}
