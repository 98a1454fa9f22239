/*
 * Shows the player's cloud iron, vigor (current over upper limit) and cup score in a resource bar.
 * Each text is kept in step by subscriptions to reactive values from CurrencyMgr and CharacterMgr.
 * OnPreOpen restarts the looping UI effects on the three icons and turns the heartbeat pulse off.
 * AddSubscribe subscribes first and turns the pulse on only after that, so values delivered during
 * subscription fill the texts without pulsing, while later changes pulse. The vigor button opens
 * ResourcePurchaseWin with an ItemPurchaseBiz built over the shop data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

/// <summary>
/// 窗口详细参数
/// #AutoGen 是否启用自动生成 true
/// #Layer 窗口所属层级 TopNews
/// #DestroyImmediate 窗口是否立即从内存移除 false
/// #PackagePath 窗口所属打包模块 Untagged
/// #Delay 关闭延迟 0
/// #ID 窗口ID UGCResourceWin
/// </summary>
public class UGCResourceWin : UIBaseWindow
{
    #region Window Autogen

    //----------此区域内的代码由工具自动生成，请勿修改----------
    //----------手动属性开始----------
    //----------手动属性结束----------

    //---------- AutoGen Define Begin ----------
    private GameObject goCloudIron;
    private Text txtCloudIronCount;
    private Image imgCloudIronCount;
    /// <summary>
    /// This uses the same Txt_ECloudIronCount node as the count text, so the pulse scales the
    /// number itself. Vigor and cup pair their text and heartbeat the same way.
    /// </summary>
    private HeartBeatScale cloudIronHeartBeat;
    private GameObject goVigor;
    private Text txtVigorCount;
    private HeartBeatScale vigorHeartBeat;
    private Button btnBuyVigor;
    private Image imgVigor;
    private GameObject goCup;
    private Text txtCup;
    private HeartBeatScale cupHeartBeat;
    private Image imgCup;
    //---------- AutoGen Define End ----------
    //----------手动方法开始----------
    private bool showHeartBeat;
    //----------手动方法结束----------

    /// <summary>
    /// 在界面开始初始化时触发
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //---------- AutoGenCode Begin ----------
        goCloudIron = transform.Find("Go_Resource/Go_CloudIron").gameObject;
        txtCloudIronCount = UGUITool.GetChildControl<Text>(goCloudIron, "Txt_ECloudIronCount");
        imgCloudIronCount = UGUITool.GetChildControl<Image>(goCloudIron, "Img_CloudIron");
        cloudIronHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goCloudIron, "Txt_ECloudIronCount");
        goVigor = transform.Find("Go_Resource/Go_Vigor").gameObject;
        txtVigorCount = UGUITool.GetChildControl<Text>(goVigor, "Txt_VigorCount");
        vigorHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goVigor, "Txt_VigorCount");
        btnBuyVigor = UGUITool.GetChildControl<Button>(goVigor, "Btn_BuyVigor");
        imgVigor = UGUITool.GetChildControl<Image>(goVigor, "Img_Vigor");
        goCup = transform.Find("Go_Resource/Go_Cup").gameObject;
        txtCup = UGUITool.GetChildControl<Text>(goCup, "Txt_CupCount");
        cupHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goCup, "Txt_CupCount");
        imgCup = UGUITool.GetChildControl<Image>(goCup, "Img_Cup");
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Open过程发生之前触发
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //---------- AutoGenCode Begin ----------
        base.OnPreOpen();
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        PlayEffect();
        // This is reset on every open so the next subscription pass starts without pulsing.
        showHeartBeat = false;
        //----------手动代码结束----------
    }

    /// <summary>
    /// 当Window被打开时触发
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        //----------手动代码开始----------
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe((x) => { OnCloudIronChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe((x) => { OnVigorChange(x); }));
        // The vigor value and its upper limit both go to OnVigorChange, which ignores its argument
        // and reads both values again. A change to either one redraws the full fraction.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Subscribe((x) => { OnVigorChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.UgcScore.Subscribe((x) => { OnCupChange(x); }));
        // Turned on only after all four subscriptions exist; see the overview for why the order
        // matters.
        showHeartBeat = true;
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程完成后触发
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        //---------- AutoGenCode Begin ----------
        btnBuyVigor.onClick.AddListener(BtnBuyVigor_OnClick);
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Close过程发生之前触发
    /// </summary>
    protected override void OnPreClose()
    {
        //---------- AutoGenCode Begin ----------
        btnBuyVigor.onClick.RemoveAllListeners();
        // Button listeners are removed before the base close step runs.
        base.OnPreClose();
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Close过程完成后触发
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnBuyVigor_OnClick()
    {
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        // A new purchase biz is created on each click and passed to ResourcePurchaseWin as its
        // window biz.
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz);
    }

    private void BtnBuyDiamond_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    /// <summary>
    /// Each icon's effect is stopped before it is played again, so a reopen restarts it instead of
    /// relying on earlier state; an image that was not found (null) is skipped. Cup and cloud iron
    /// use the same effect name.
    /// </summary>
    private void PlayEffect()
    {
        if (imgVigor != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgVigor.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgVigor.gameObject, "E_UI_Crystal_1", 1, true, winInfo.windowType);
        }
        if (imgCup != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgCup.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgCup.gameObject, "E_UI_Diamonds_1", 1, true, winInfo.windowType);
        }
        if (imgCloudIronCount != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgCloudIronCount.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgCloudIronCount.gameObject, "E_UI_Diamonds_1", 1, true, winInfo.windowType);
        }
    }

    /// <summary>
    /// The text is rebuilt from both live values rather than from _count. For example, Vigor 35
    /// with limit 100 reads "35/100".
    /// </summary>
    private void OnVigorChange(int _count)
    {
        if (showHeartBeat)
        {
            vigorHeartBeat.Trigger(1.1f, 0.3f);
        }
        txtVigorCount.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Vigor.Value, "/", Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value);
    }

    /// <summary>
    /// Pulses only after AddSubscribe has finished, then shows the raw count.
    /// </summary>
    private void OnCloudIronChange(int _count)
    {
        if (showHeartBeat)
        {
            cloudIronHeartBeat.Trigger(1.1f, 0.3f);
        }
        txtCloudIronCount.text = _count.ToString();
    }

    /// <summary>
    /// The cup text shows the UGC score from CharacterMgr, with the same pulse rule as the other
    /// two.
    /// </summary>
    private void OnCupChange(int _count)
    {
        if (showHeartBeat)
        {
            cupHeartBeat.Trigger(1.1f, 0.3f);
        }
        txtCup.text = _count.ToString();
    }
    #endregion
}
