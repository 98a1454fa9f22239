/*
 * Shows the player's gold, crystal and diamond counts, each with a buy button and a looping effect
 * on its icon. OnInitGUI finds the three control groups under Go_Resource, and AddSubscribe
 * subscribes to the three CurrencyMgr counts so each new value is written to its label. Between
 * OnAfterOpen and OnPreClose the buttons are wired and showHeartBeat is set, so a change also
 * pulses its label; outside that span a change only updates the text. Gold and crystal open
 * ResourcePurchaseWin with an ItemPurchaseBiz, while diamond opens the platform recharge screen.
 */
using UniRx;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class ResourceWin : UIBaseWindow
{
    private GameObject goGold;
    private Text txtGoldCount;
    /// <summary>
    /// Taken from the same Txt_GoldCount child as the label, so the pulse acts on the count text
    /// itself; the crystal and diamond fields follow the same pattern.
    /// </summary>
    private HeartBeatScale goldHeartBeat;
    private Button btnBuyGold;
    private Image Img_Gold;

    private GameObject goCrystal;
    private Text txtCrystalCount;
    private HeartBeatScale crystalHeartBeat;
    private Button btnBuyCrystal;
    private Image Img_Crystal;

    private GameObject goDiamond;
    private Text txtDiamondCount;
    private HeartBeatScale diamondHeartBeat;
    private Button btnBuyDiamond;
    private Image Img_Diamond;

    /// <summary>
    /// Static, so every instance shares it; it is read in OnPreOpen, so a change shows on the next
    /// open, and false hides the whole crystal group.
    /// </summary>
    public static bool ShowCrystal = true;

    /// <summary>
    /// Gates the pulse in the change handlers; it starts false, so values pushed before OnAfterOpen
    /// only set the text.
    /// </summary>
    private bool showHeartBeat = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goGold = transform.Find("Go_Resource/Go_Gold").gameObject;
        txtGoldCount = UGUITool.GetChildControl<Text>(goGold, "Txt_GoldCount");
        goldHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goGold, "Txt_GoldCount");
        btnBuyGold = UGUITool.GetChildControl<Button>(goGold, "Btn_BuyGold"); 
        Img_Gold = UGUITool.GetChildControl<Image>(goGold, "Img_Gold");

        goCrystal = transform.Find("Go_Resource/Go_Crystal").gameObject;
        txtCrystalCount = UGUITool.GetChildControl<Text>(goCrystal, "Txt_CrystalCount");
        crystalHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goCrystal, "Txt_CrystalCount");
        btnBuyCrystal = UGUITool.GetChildControl<Button>(goCrystal, "Btn_BuyCrystal");
        Img_Crystal = UGUITool.GetChildControl<Image>(goCrystal, "Img_Crystal");

        goDiamond = transform.Find("Go_Resource/Go_Diamond").gameObject;
        txtDiamondCount = UGUITool.GetChildControl<Text>(goDiamond, "Txt_DiamondCount");
        diamondHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goDiamond, "Txt_DiamondCount");
        btnBuyDiamond = UGUITool.GetChildControl<Button>(goDiamond, "Btn_BuyDiamond");
        Img_Diamond = UGUITool.GetChildControl<Image>(goDiamond, "Img_Diamond");
    }

    #region UI生命周期
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        PlayEffect();

        goCrystal.SetActive(ShowCrystal);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on each open and cleared with RemoveAllListeners in OnPreClose, so
        // repeated opening and closing does not stack handlers; RemoveAllListeners also drops any
        // other runtime listener on these buttons.
        btnBuyGold.onClick.AddListener(BtnBuyGold_OnClick);
        btnBuyCrystal.onClick.AddListener(BtnBuyCrystal_OnClick);
        btnBuyDiamond.onClick.AddListener(BtnBuyDiamond_OnClick);

        showHeartBeat = true;
    }

    protected override void OnPreClose()
    {
        btnBuyGold.onClick.RemoveAllListeners();
        btnBuyCrystal.onClick.RemoveAllListeners();
        btnBuyDiamond.onClick.RemoveAllListeners();

        showHeartBeat = false;

        base.OnPreClose();
    }
    #endregion

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Each subscription is kept in subscribe, and the lambda forwards the new count to the
        // matching handler.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(_ => OnGoldChange(_)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(_ => OnCrystalChange(_)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(_ => OnDiamondChange(_)));
    }

    private void BtnBuyGold_OnClick()
    {
        IShopData shopdData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

        // The purchase context is built from the shop data and the constant 4004; the crystal
        // button does the same with 4005, and both open the same ResourcePurchaseWin.
        ItemPurchaseBiz _biz = new ItemPurchaseBiz(shopdData, 4004);

        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
    }

    private void BtnBuyCrystal_OnClick()
    {
        IShopData shopdData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

        ItemPurchaseBiz _biz = new ItemPurchaseBiz(shopdData, 4005);

        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
    }

    private void BtnBuyDiamond_OnClick()
    {
        // Diamonds do not go through ResourcePurchaseWin; the click goes straight to the
        // third-party recharge screen.
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }


    #region 货币
    // GoldCount 改变
    private void OnGoldChange(int _count)
    {       
        if (showHeartBeat)
        {
            goldHeartBeat.Trigger(1.1f, 0.3f);
        }

        // Written with plain ToString, so 12500 shows as 12500 with no digit grouping.
        txtGoldCount.text = _count.ToString();
    }

    // CrystalCount 改变
    private void OnCrystalChange(int _count)
    {
        if (showHeartBeat)
        {
            crystalHeartBeat.Trigger(1.1f, 0.3f);
        }

        txtCrystalCount.text = _count.ToString();
    }

    // DiamondCountt 改变
    private void OnDiamondChange(int _count)
    {
        if (showHeartBeat)
        {
            diamondHeartBeat.Trigger(1.1f, 0.3f);
        }

        txtDiamondCount.text = _count.ToString();
    }

    /// <summary>
    /// Called from OnPreOpen; each icon's effect is stopped before PlayUIEffect runs on it again,
    /// and an icon that was not found is skipped.
    /// </summary>
    private void PlayEffect()
    {
        if (Img_Gold != null)
        {
            Singleton<SFXPlay>.Instance.Stop(Img_Gold.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Gold.gameObject, "E_UI_Gold_1", 1, true, winInfo.windowType);
        }
        if (Img_Crystal != null)
        {
            Singleton<SFXPlay>.Instance.Stop(Img_Crystal.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Crystal.gameObject, "E_UI_Crystal_1", 1, true, winInfo.windowType);
        }
        if (Img_Diamond != null)
        {
            Singleton<SFXPlay>.Instance.Stop(Img_Diamond.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Diamond.gameObject, "E_UI_Diamonds_1", 1, true, winInfo.windowType);
        }
    }
    #endregion
}
