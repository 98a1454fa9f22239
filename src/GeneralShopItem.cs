/*
 * Renders one shop good as a clickable tile and keeps its price colour, buy-limit text and
 * sold-out markers current. InitCtrl stores the good and the shop biz, subscribes to the currency
 * stream that matches the good's currency type, then fills every widget through ShowGoodItem. Each
 * push from that stream runs OnCurrencyChange, which turns the price red when the owned amount is
 * below the one-unit cost. While enabled, the item listens for the shop buy-return message to
 * redraw the limit text and markers. OnDisable unregisters that listener and disposes every
 * subscription, and Awake must run before InitCtrl because it resolves all the child widgets the
 * other methods write to.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class GeneralShopItem : MonoBehaviour, IPointerClickHandler {

    #region PUBLIC_METHOD

    /// <summary>
    /// Subscriptions added here last until OnDisable disposes them, so an item that is disabled and
    /// enabled again tracks currency only after InitCtrl is called once more.
    /// </summary>
    public void InitCtrl(Good good, GeneralShopBiz generalShopBiz)
    {
        m_BindGood = good;
        m_GeneralShopBiz = generalShopBiz;

        switch (m_BindGood.mCurrencyType)
        {
            case CurrencyType.TowerCoin :
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.DuelistCoin:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Reputation:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Diamond:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Gold:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.MagicSpar:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.CloudIron:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.GuildMedal:
                m_Subscribe.Add(Singleton<CurrencyMgr>.Instance.GuildMedal.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            // A currency type not listed here gets no subscription, so OnCurrencyChange never runs
            // and the price text keeps the prefab's colour.
            default:
                break;
        }
        
        // Must come after m_BindGood is assigned, because every widget value is read from it.
        ShowGoodItem();
    }

    #endregion

    #region PRIVATE_METHOD

    private void ShowGoodItem()
    {
        m_TxtGoodName.text = m_BindGood.mBuyDesc;

        // Icon, frame and background come from the item reference keyed by mItemId, while the
        // store-display flag further down comes from the goods reference keyed by mGoodId.
        RefUniformItem itemRefInfo = RefUniformItem.GetRefdata(m_BindGood.mItemId);
        RefIcon.SetSprite(m_ImgGoodIcon, itemRefInfo.Icon);

        // For example, a Normal item of quality 3 gets the sprite "equipQualityFrame_3". Frame
        // types other than Normal and Shard leave the frame sprite as it was.
        switch ((ItemFrameType)itemRefInfo.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(m_ImgQualityFrame, string.Format("equipQualityFrame_{0}", itemRefInfo.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(m_ImgQualityFrame, string.Format("shardQualityFrame_{0}", itemRefInfo.Quality));
                break;
        }

        // Remaining purchases are total minus bought. For example, total 5 and bought 5 give 0, so
        // the sold-out marker shows; it also shows if bought ever exceeds total.
        goSlodOut.SetActive(m_BindGood.mTotalTimes - m_BindGood.mBuyTimes <= 0);
        RefGoods refGoodInfo = RefGoods.GetRefData(m_BindGood.mGoodId);
        // A value of 1 shows the limit text and 0 hides it. Any other value leaves the text's
        // active state unchanged.
        if (refGoodInfo.showStore == 1)
        {
            m_TxtBuyLimit.gameObject.SetActive(true);
            
            // The rank requirement wins over any count limit, so a rank-gated daily good shows
            // only the rank text.
            if(m_BindGood.mBuyCond == ShopCondType.RankNeed)
            {
                m_TxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("GoodBuyRankNeed").Content, m_BindGood.GoodBuyCondVal);
            }
            else if(m_BindGood.mGoodBuyLimit == GoodBuyLimit.DailyCountLimit || m_BindGood.mGoodBuyLimit == GoodBuyLimit.ArenaResetable)  //每日限购
            {
                // For example, total 3 and bought 1 show 2 in white; bought 3 shows 0 in red.
                m_TxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("$Win_GeneralShop_06").Content, m_BindGood.mTotalTimes - m_BindGood.mBuyTimes);
                m_TxtBuyLimit.color = m_BindGood.mBuyTimes < m_BindGood.mTotalTimes ? Color.white : Color.red;
            }
            else
            {
                m_TxtBuyLimit.text = string.Empty;
            }
        }
        else if (refGoodInfo.showStore == 0)
        {
            m_TxtBuyLimit.gameObject.SetActive(false);
        }

        // mQuantity is the number of units received per purchase, so the count badge appears only
        // for bundles.
        if (m_BindGood.mQuantity == 1)  //只买一个不用显示
        {
            m_TxtNum.text = string.Empty;
            m_GoImgNumBg.SetActive(false);
        }
        else　//买多个显示数量
        {
            m_TxtNum.text = m_BindGood.mQuantity.ToString();
            m_GoImgNumBg.SetActive(true);
        }

        // GetCostCurrencyNum(1) is the price of one purchase. A price of 0 swaps the price text
        // and currency icon for the free image and text.
        if (m_BindGood.GetCostCurrencyNum(1) == 0)  //消耗货币为0则显示免费
        {
            imgFree.gameObject.SetActive(true);
            m_TxtCostCurrencyNum.gameObject.SetActive(false);
            m_ImgCostCurrency.gameObject.SetActive(false);
            txtFree.gameObject.SetActive(true);
        }
        else  //否则显示消耗货币数量和消耗货币图标
        {
            imgFree.gameObject.SetActive(false);
            m_TxtCostCurrencyNum.text = m_BindGood.GetCostCurrencyNum(1).ToString();
            m_TxtCostCurrencyNum.gameObject.SetActive(true);
            m_ImgCostCurrency.gameObject.SetActive(true);
            RefIcon.SetSprite(m_ImgCostCurrency, m_BindGood.GetCurrencyIcon());
            txtFree.gameObject.SetActive(false);
        }

        RefIcon.SetSprite(m_ImgItemBg, string.Format("equipQualityBG_{0}", itemRefInfo.Quality));

        // Writes the limit text and sold-out marker a second time and also sets the already-bought
        // marker, which nothing above touches.
        ShowBuyTips();
    }

    #endregion

    #region OVERRIDE_METHOD

    /// <summary>
    /// A sold-out good only shows a tip. Otherwise a new purchase biz is built from the good, the
    /// character manager and the shop type currently selected in the shop biz, and is handed to the
    /// purchase window.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_BindGood.mTotalTimes - m_BindGood.mBuyTimes <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ShopSoldOutTip"), 200f, 1f);
        }
        else
        {
            GeneralShopPurchaseBiz biz = new GeneralShopPurchaseBiz(m_BindGood, Singleton<CharacterMgr>.Instance, m_GeneralShopBiz.mCurShopType.Value);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopPurchaseWin", biz, null);
        }
    }

    #endregion

    #region EVENT

    /// <summary>
    /// Ignores the message arguments and re-reads m_BindGood's fields, so the refreshed display
    /// reflects a purchase only once those fields have changed.
    /// </summary>
    private void OnBuyReturn(params object[] _objs)
    {
        ShowBuyTips();
    }

    /// <summary>
    /// The already-bought marker appears only for OnlyOnce goods bought at least once. The limit
    /// text is written here whatever showStore says.
    /// </summary>
    private void ShowBuyTips()  //交易刷新次数和已售罄状态显示
    {
        if (m_BindGood.mGoodBuyLimit == GoodBuyLimit.OnlyOnce && m_BindGood.mBuyTimes >= 1)   //一次后就不能买了
        {
            m_GoHasBuy.SetActive(true);
        }
        else  //未售完
        {
            m_GoHasBuy.SetActive(false);
        }

        if (m_BindGood.mBuyCond == ShopCondType.RankNeed)
        {
            m_TxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("GoodBuyRankNeed").Content, m_BindGood.GoodBuyCondVal);
        }
        else if (m_BindGood.mGoodBuyLimit == GoodBuyLimit.DailyCountLimit || m_BindGood.mGoodBuyLimit == GoodBuyLimit.ArenaResetable)  //每日限购
        {
            m_TxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("$Win_GeneralShop_06").Content, m_BindGood.mTotalTimes - m_BindGood.mBuyTimes);
            m_TxtBuyLimit.color = m_BindGood.mBuyTimes < m_BindGood.mTotalTimes ? Color.white : Color.red;
        }
        else
        {
            m_TxtBuyLimit.text = string.Empty;
        }

        goSlodOut.SetActive(m_BindGood.mTotalTimes - m_BindGood.mBuyTimes <= 0);
    }

    /// <summary>
    /// Reads the owned amount from GetCurrencyOwn. For example, a cost of 100 with 80 owned gives
    /// red, 100 owned gives white, and a free good is always white.
    /// </summary>
    private void OnCurrencyChange(int currencyNum)
    {
        if (m_BindGood.GetCostCurrencyNum(1) != 0 && m_BindGood.GetCostCurrencyNum(1) > m_BindGood.GetCurrencyOwn())  //不够货币购买，字体显示红色
        {
            m_TxtCostCurrencyNum.color = Color.red;
        }
        else
        {
            m_TxtCostCurrencyNum.color = Color.white;
        }
    }

    #endregion

    #region Unity_API_CALLBACK

    /// <summary>
    /// Child paths must match the prefab layout; if "HasBuy", "Go_SoldOut" or
    /// "Img_ItemFrame/Img_NumBg" is missing, transform.Find returns null and reading .gameObject
    /// throws.
    /// </summary>
    void Awake() {
        m_TxtGoodName = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemName");
        m_ImgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemFrame");
        m_ImgGoodIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        m_TxtNum = UGUITool.GetChildControl<Text>(gameObject, "Img_ItemFrame/Img_NumBg/Txt_Num");
        m_GoImgNumBg = transform.Find("Img_ItemFrame/Img_NumBg").gameObject;
        m_TxtBuyLimit = UGUITool.GetChildControl<Text>(gameObject, "Txt_PurchaseLimit");
        m_ImgCostCurrency = UGUITool.GetChildControl<Image>(gameObject, "Img_CostResource");
        m_TxtCostCurrencyNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_CostNum");
        m_ImgItemBg = UGUITool.GetChildControl<Image>(gameObject, "Img_BackGround");
        m_GoHasBuy = transform.Find("HasBuy").gameObject;
        imgFree = UGUITool.GetChildControl<Image>(gameObject, "Img_Free");
        txtFree = UGUITool.GetChildControl<Text>(gameObject, "Img_CostBg/Txt_Free");
        goSlodOut = transform.Find("Go_SoldOut").gameObject;
    }

    /// <summary>
    /// Registered on every enable and unregistered on every disable, so only active items redraw on
    /// a buy return.
    /// </summary>
    void OnEnable()
    {
        MsgSender.RegisterMsg(SendType.GeneralShopBuyReturn, OnBuyReturn);
    }

    void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.GeneralShopBuyReturn, OnBuyReturn);
        // Each handle is disposed before the list is cleared, which stops later currency pushes
        // from reaching this item.
        for (int i = m_Subscribe.Count - 1; i >= 0; --i)
        {
            m_Subscribe[i].Dispose();
        }

        m_Subscribe.Clear();
    }

    #endregion

    #region PRIVATE_FIELD

    //UI
    private Text m_TxtGoodName;  //物品名称
    private Image m_ImgGoodIcon;  //物品图标
    private Image m_ImgQualityFrame;  //物品品质框图标
    private Text m_TxtNum;  //领取物品数量
    private Text m_TxtBuyLimit;  //购买限制
    private Image m_ImgCostCurrency;  //消耗货币图标
    private Text m_TxtCostCurrencyNum;  //消耗货币量
    private Image m_ImgItemBg;  //背景图
    private GameObject m_GoHasBuy;  //已购买
    private GameObject m_GoImgNumBg;  //商品数量显示背景图
    private Image imgFree;  //免费
    private Text txtFree;  //免费提示
    private GameObject goSlodOut;  //已出售

    //Other Var
    private List<IDisposable> m_Subscribe = new List<IDisposable>();
    /// <summary>
    /// Null until InitCtrl runs; a click or buy-return message before then would dereference null.
    /// </summary>
    private Good m_BindGood;
    private GeneralShopBiz m_GeneralShopBiz;

    #endregion
}
