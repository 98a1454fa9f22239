/*
 * Runs the duel hub screen. It shows currencies, the player's duel score, rank, title icon and
 * star count, the daily reward and the challenge cost. Its buttons lead to the rank list, shop,
 * reward, rules, purchase and team-edit windows. OnInitGUI finds the controls, OnPreOpen takes the
 * DuelistMainBiz, AddSubscribe binds reactive values into texts and images, and OnAfterOpen adds
 * button listeners that OnPreClose removes. Going back reopens windows chosen by the current main
 * stage area. A challenge must pass backpack, open-time and vigor checks before the team editor
 * opens.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

public class DuelistMainWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// The name this window uses to close itself in OnBtn_Click_Back; it must match the literal
    /// name the challenge handler closes.
    /// </summary>
    public static string WinName = "DuelistMainWin";

    private DuelistMainBiz biz;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button btnBack;
    /// <summary>
    /// 决斗场排行按钮
    /// </summary>
    private Button btnDuelistRank;
    /// <summary>
    /// 决斗场商店按钮
    /// </summary>
    private Button btnDuelistShop;
    /// <summary>
    /// 称号和星星按钮
    /// </summary>
    private Button btnTitleAndStar;
    /// <summary>
    /// 规则按钮
    /// </summary>
    private Button btnRule;
    /// <summary>
    /// 挑战按钮
    /// </summary>
    private Button btnChallenge;
    /// <summary>
    /// 添加钻石
    /// </summary>
    private Button btnAddDiamond;
    /// <summary>
    /// 添加精力
    /// </summary>
    private Button btnAddVigor;
    /// <summary>
    /// 挑战按钮特效
    /// </summary>
    private ImageEffect btnChallengeEffect;
    /// <summary>
    /// 挑战消耗num
    /// </summary>
    private Text txtChallengeCost;
    /// <summary>
    /// 顶部货币钻石数量
    /// </summary>
    private Text txtDiamondNum;
    /// <summary>
    /// 顶部货币决斗场积分数量
    /// </summary>
    private Text txtDuelistIconNum;
    /// <summary>
    /// 顶部货币精力数量
    /// </summary>
    private Text txtVigourNum;
    /// <summary>
    /// 玩家信息积分数量
    /// </summary>
    private Text txtMyScoreNum;
    /// <summary>
    /// 玩家信息排名数量
    /// </summary>
    private Text txtMyRankNum;
    /// <summary>
    /// 每日奖励数量
    /// </summary>
    private Text txtDailyRewardNum;
    /// <summary>
    /// 称号图标
    /// </summary>
    private Image imgTitleIcon;
    /// <summary>
    /// 星星imag
    /// </summary>
    private Image imgStar1;
    /// <summary>
    /// Together with imgStar1, these five images form the star row, and the star subscription
    /// enables the first N of them.
    /// </summary>
    private Image imgStar2;
    private Image imgStar3;
    private Image imgStar4;
    private Image imgStar5;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnBack = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Btn_Back");
        btnDuelistRank = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Go_BtnList/Go_Rank/Btn_Rank");
        btnDuelistShop = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Go_BtnList/Go_Shop/Btn_Shop");
        btnTitleAndStar = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Btn_Title");
        btnRule = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Btn_RuleDescription");
        btnChallenge = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Btn_Attack");
        btnAddDiamond = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Go_Top/Go_Diamond/Img_Base");
        btnAddVigor = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DuelistMain/Go_Top/Go_Vigor/Img_Base");
        // The effect sits on the challenge button's own object, not on a child, so it is read from
        // the button's transform.
        btnChallengeEffect = btnChallenge.transform.GetComponent<ImageEffect>();
        txtChallengeCost = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Btn_Attack/Txt_VigorCost");
        txtDiamondNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_Top/Go_Diamond/Txt_Num");
        txtDuelistIconNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_Top/Go_Reputation/Txt_Num");
        txtVigourNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_Top/Go_Vigor/Txt_Num");
        txtMyScoreNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_MyScore/Txt_Num");
        txtMyRankNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_Num");
        txtDailyRewardNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_DailyReward/Txt_Num");
        // The title icon is the Image on the same object as the title button.
        imgTitleIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Btn_Title");
        // Each star image is nested under a parent with the same name, so each path repeats that
        // segment. The fields count from 1, while the hierarchy names count from 0.
        imgStar1 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star0/Img_Star0");
        imgStar2 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star1/Img_Star1");
        imgStar3 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star2/Img_Star2");
        imgStar4 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star3/Img_Star3");
        imgStar5 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star4/Img_Star4");
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully opened; in any other state the method
        // does nothing and returns false.
        if (this.windowState == WindowState.Opened)
        {
            OnBtn_Click_Back();
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // AddSubscribe reads biz.Model, so it relies on this assignment having run first; a biz of
        // another type yields null here.
        biz = windowBiz as DuelistMainBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and each is removed in OnPreClose. Adding one here
        // without removing it there would make its handler fire more than once after a reopen.
        btnBack.onClick.AddListener(OnBtn_Click_Back);
        btnDuelistRank.onClick.AddListener(OnBtn_Click_DuelistRank);
        btnDuelistShop.onClick.AddListener(OnBtn_Click_DuelistShop);
        btnTitleAndStar.onClick.AddListener(OnBtn_Click_TitleAndStar);
        btnRule.onClick.AddListener(OnBtn_Click_Rule);

        btnChallenge.onClick.AddListener(OnBtn_Click_Challenge);

        btnAddDiamond.onClick.AddListener(OnBtn_Click_AddDiamond);

        btnAddVigor.onClick.AddListener(OnBtn_Click_AddVigor);

        // Reads the configured cost, falling back to 5. The text turns red when current vigor is
        // below the cost, for example cost 5 with vigor 3. This is checked once per open, not on
        // vigor changes.
        int cost = RefGeneral.GetIntValue("VigorDuelistAttackCost", 5);
        txtChallengeCost.text = cost.ToString();

        if (cost > Singleton<CurrencyMgr>.Instance.Vigor.Value)
        {
            txtChallengeCost.color = Color.red;
        }
        else
        {
            txtChallengeCost.color = Color.white;
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Each binding goes into the base window's subscribe list; the lambdas write straight into
        // controls found in OnInitGUI.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe( val =>
        {
            txtDiamondNum.text = val.ToString();
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(val=> 
        {
            // The limit is read on each vigor change, so a change to the limit alone does not
            // refresh the text. For example, 30 vigor with a limit of 120 shows 30/120.
            int limit = Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
            txtVigourNum.text = string.Format("{0}/{1}", val.ToString(), limit.ToString());
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe(val => 
        {
            txtDuelistIconNum.text = val.ToString(); 
        }));
        
        // Score, rank, title icon and stars come from biz.Model's reactive values and update while
        // the subscriptions live.
        subscribe.Add(biz.Model.GetRpDuelistScore().Subscribe(val=> 
        {
            txtMyScoreNum.text = val.ToString();
        }));

        subscribe.Add(biz.Model.GetRpDuelistRank().Subscribe(val=>
        {
            txtMyRankNum.text = val.ToString();
        }));

        subscribe.Add(biz.Model.GetRpDuelistTitleIcon().Subscribe(val=> 
        {
            RefIcon.SetSprite(imgTitleIcon, val);
        }));

        // The daily reward is looked up once, from the title row for the current score rank; with
        // no matching row the text keeps its previous value.
        RefDuelistTitle tileRef = RefDuelistTitle.GetRefdata(biz.Model.GetScoreRank());
        if (tileRef != null)
        {
            txtDailyRewardNum.text = tileRef.DailyRewardCoin.ToString();
        }

        subscribe.Add(biz.Model.GetRpDuelistStar().Subscribe(val => 
        {
            // Enables the first N stars and disables the rest, so 3 lights stars 1 to 3. Values
            // outside 0 to 5 leave the stars as they were.
            switch (val)
            {
                case 0:
                    imgStar1.enabled = false;
                    imgStar2.enabled = false;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 1:
                    imgStar1.enabled = true;
                    imgStar2.enabled = false;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 2:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 3:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 4:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = true;
                    imgStar5.enabled = false;
                    break;
                case 5:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = true;
                    imgStar5.enabled = true;
                    break;
                default:
                    break;
            }
        }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removes exactly the listeners added in OnAfterOpen.
        btnBack.onClick.RemoveListener(OnBtn_Click_Back);
        btnDuelistRank.onClick.RemoveListener(OnBtn_Click_DuelistRank);
        btnDuelistShop.onClick.RemoveListener(OnBtn_Click_DuelistShop);
        btnTitleAndStar.onClick.RemoveListener(OnBtn_Click_TitleAndStar);
        btnRule.onClick.RemoveListener(OnBtn_Click_Rule);
        btnChallenge.onClick.RemoveListener(OnBtn_Click_Challenge);
        btnAddDiamond.onClick.RemoveListener(OnBtn_Click_AddDiamond);
        btnAddVigor.onClick.RemoveListener(OnBtn_Click_AddVigor);

    }
    #region 按钮事件
    public void OnBtn_Click_Back()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(WinName);

        // Reopens the screens for the current main stage area; an area not listed here opens
        // nothing after the close.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
        }

        // Sent after every back, whatever the area.
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint); 
    }

    public void OnBtn_Click_DuelistRank()
    {
        IGeneralRank irm = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
        {
            // The rank window opens only from QueryPeakednessCallBack, once the query reports
            // success.
            irm.QueryPeakedness(QueryPeakednessCallBack);
        }
    }
    public void OnBtn_Click_DuelistShop()
    {
        GeneralShopBiz.OpenGeneraShop(ShopType.DuelistShop, DulistShopOpen, DuelistShopClose);
    }

    private void QueryPeakednessCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Skips opening when the rank window is already open, so repeated successful queries
            // do not open it again.
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin"))
            {
                IGeneralRank irm = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                IAsyncArenaData iaa = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                // Builds the rank biz from the rank interface's own rank and score, using the
                // peakedness ranking type.
                GeneralRankBiz grb = new GeneralRankBiz(irm, iaa, irm.GetmyRank(), irm.GetmyScore(),GeneralRankType.Peakednessrank);
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", grb);
            }
        }
    }

    /// <summary>
    /// Empty callbacks handed to the general shop, so opening and closing it triggers no extra work
    /// here.
    /// </summary>
    private void DulistShopOpen(bool val){}
    private void DuelistShopClose(){}


    public void OnBtn_Click_TitleAndStar()
    {
        // Passes this window's biz on, so the reward window works from the same model.
        Singleton<UIWindowController>.Instance.OpenWindow(DuelistRewardWin.WinName, biz);
    }
    public void OnBtn_Click_Rule()
    {
        // The duel's rules are the general rules window's row 105.
        GameMessage.OpenGeneralRuleWin(105);

    }
    public void OnBtn_Click_Challenge()
    {
        // Stops before any query when the backpack is over its stack limit.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        // The open-time answer arrives through the callback. All remaining checks run there, and
        // the backpack check is repeated so it still holds when the team editor would open.
        biz.QueryInChallengeDur((bool _isOpen) =>
        {
            if (_isOpen)
            {
                if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
                    return;
                }
                int vigourNum = Singleton<CurrencyMgr>.Instance.Vigor.Value;
                // Here a missing cost setting falls back to 0, not the 5 used for the displayed
                // cost.
                if (vigourNum < RefGeneral.GetIntValue("VigorDuelistAttackCost", 0))
                {
                    // If vigor is short yet already at the absolute cap, buying more cannot help,
                    // so an error is logged and nothing opens.
                    if (vigourNum >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
                    {
                        Debug.LogError("配置错误精力不够并且精力满了");
                        return;
                    }
                    IShopData iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                    // Vigor is too low, so the resource purchase window opens with id 4003, the
                    // same one the add-vigor button uses, instead of the challenge.
                    ItemPurchaseBiz ipBiz = new ItemPurchaseBiz(iShopData, 4003);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", ipBiz);
                    return;
                }
                // Closes this window and sets the dungeon type to Duelist before opening the team
                // editor in duel attacker mode.
                Singleton<UIWindowController>.Instance.CloseWindow("DuelistMainWin");
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;
                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist));
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("OpeningTips"), 200, 1);
            }
        });
    }
    public void OnBtn_Click_AddDiamond()
    {
        // Hands the diamond purchase prompt to the item manager with argument 1.
        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
    }

    public void OnBtn_Click_AddVigor()
    {
        // At or above the absolute vigor cap only a tip is shown, and no purchase window opens.
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200, 1);
            return;
        }
        //ResourcePurchaseWin备用，点击打开
        IShopData iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz ipBiz = new ItemPurchaseBiz(iShopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", ipBiz);
    }
    #endregion

}
