/*
 * Shows one opponent row in the async arena list and handles its buttons. InitCtrl binds an
 * OpponentInfo and the shared AsyncArenaBiz, then fills the row. The rank comparison decides
 * whether the row offers Challenge, Swipe, or neither for the player's own row. Both buttons check
 * vigor against the configured cost and open the purchase window when it is short. Awake must
 * resolve the child controls before InitCtrl runs, and listeners are attached in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewArenaPrepareItem : MonoBehaviour
{
    private Text mTxtName;
    private Image mImgIcon;
    private Text mTxtRank;
    private Text mTxtCombatPower;
    private Button mBtnChallenge;
    private Button mBtnSwipe;
    private Text mTxtTeamLevel;
    private Text mTxtRankName;
    private Image mImgTeamFrame;

    private GameObject mGoMyBg;
    private GameObject mGoOppBg;

    private UIEventListener listener;

    /// <summary>
    /// The opponent this row shows; both button handlers and the icon click read it.
    /// </summary>
    private OpponentInfo mBindOpponent;

    private AsyncArenaBiz mAsyncArenaBiz;
    /// <summary>
    /// Can be called again to rebind a reused row, because ShowOpponentInfo resets every button,
    /// colour and background it sets.
    /// </summary>
    public void InitCtrl(OpponentInfo info,AsyncArenaBiz asyncArenaBiz)
    {
        mBindOpponent = info;
        mAsyncArenaBiz = asyncArenaBiz;
        ShowOpponentInfo();
    }
    void Awake()
    {
        mTxtName = gameObject.GetChildControl<Text>("Txt_Name");
        mImgIcon = gameObject.GetChildControl<Image>("Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        mImgTeamFrame = gameObject.GetChildControl<Image>("Go_TeamIcon/Img_TeamFrame");
        mTxtRank = gameObject.GetChildControl<Text>("Go_Rank/Txt_Rank");
        mTxtRankName = gameObject.GetChildControl<Text>("Go_Rank/Txt_Static");
        mTxtCombatPower = gameObject.GetChildControl<Text>("Go_Power/Txt_Power");
        mBtnChallenge = gameObject.GetChildControl<Button>("Btn_Fight");
        mBtnSwipe = gameObject.GetChildControl<Button>("Btn_Swipe");
        mTxtTeamLevel = gameObject.GetChildControl<Text>("Go_TeamIcon/Txt_TeamLevel");
        mGoMyBg = transform.Find("Img_bg_Player").gameObject;
        mGoOppBg = transform.Find("Img_bg_list").gameObject;
    }
    void OnEnable()
    {
        // Listeners are added on every enable and cleared on disable, so repeated enable/disable
        // cycles never stack handlers.
        mBtnChallenge.onClick.AddListener(BtnChallenge_OnClick);
        mBtnSwipe.onClick.AddListener(BtnSwipe_OnClick);
        // The listener component is added once and reused. Only this row's OnIconClick handler is
        // unsubscribed later.
        listener = mImgTeamFrame.gameObject.AddMissingComponent<UIEventListener>();
        listener.onClick+=OnIconClick;
    }
    void OnDisable()
    {
        mBtnChallenge.onClick.RemoveAllListeners();
        mBtnSwipe.onClick.RemoveAllListeners();
        // RemoveAllListeners on the buttons clears only listeners added by script, which are the
        // ones OnEnable adds.
        listener.onClick -= OnIconClick;
    }
    /// <summary>
    /// 显示对手信息
    /// </summary>
    private void ShowOpponentInfo()
    {
        mTxtName.text = mBindOpponent.name;
        mTxtName.color = Color.white;
        // If the captain's static data is missing, an error is logged and the icon keeps whatever
        // sprite it already had.
        int iCaptainRefAID = mBindOpponent.captainId;
        RefActor refActor = RefActor.GetRefData(iCaptainRefAID);
        if (null == refActor)
        {
            CatDebugger.LogError(string.Format("无法获取竞争对手队长静态信息, Id:{0} 导致获取头像失败", iCaptainRefAID));
        }
        else
        {
            mImgIcon.SetSprite(refActor.HeadIcon);
        }

        // 积分排名
        mTxtRank.text = mBindOpponent.rank.ToString();
        // 战斗力
        mTxtCombatPower.text = mBindOpponent.combatPower.ToString();

        // 自己当前积分排行
        int iCurrentRank = mAsyncArenaBiz.mMyRank.Value;
        // Both buttons are hidden first, so a reused row keeps no button from its previous
        // opponent.
        mBtnSwipe.gameObject.SetActive(false);
        mBtnChallenge.gameObject.SetActive(false);
        mTxtRankName.text = RefLanguage.GetLanguage("Rank").Content;
        // A larger rank number is a lower placing. With the player at rank 50, an opponent at 120
        // gets Swipe, one at 10 gets Challenge, and rank 50 itself is the player's own row with
        // neither button.
        if (mBindOpponent.rank > iCurrentRank)
        {
            //是自己的排行比对手排名低，不可挑战
            mBtnSwipe.gameObject.SetActive(true);
        }
        else if (mBindOpponent.rank < iCurrentRank)
        {
            mBtnChallenge.gameObject.SetActive(true);
        }
        // The player's own row gets the MyRank label, a green name and the player background
        // instead of the opponent background.
        if (mBindOpponent.rank == iCurrentRank)
        {
            mTxtRankName.text = RefLanguage.GetLanguage("MyRank").Content;
            mTxtName.color = Color.green;
            mGoOppBg.SetActive(false);
            mGoMyBg.SetActive(true);
        }
        else
        {
            mGoOppBg.SetActive(true);
            mGoMyBg.SetActive(false);
        }
        // Team Level
        mTxtTeamLevel.text = mBindOpponent.teamLevel.ToString();
    }
    private void BtnChallenge_OnClick()
    {
        // This guards the own row, whose Challenge button is hidden anyway, with a tip message.
        if(mAsyncArenaBiz.mMyRank.Value == mBindOpponent.rank)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("CannotChallengeYourself").Content, 200, 1.0f);
            return ;
        }
        // The cost comes from the general config and defaults to 0 if the key is missing.
        int iPayVigor = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0);
        // 不足体力则弹出购买界面
        if (mAsyncArenaBiz.mVigorCount.Value < iPayVigor)
        {
            var iBiz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz vItemPurchaseBiz = new ItemPurchaseBiz(iBiz, ItemModule.BoPurchase.GameStamina);
            Singleton<UIWindowController>.Instance.OpenWindow("PurchaseWin", vItemPurchaseBiz);
            return;
        }
        //执行挑战操作
        TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Attacker, TeamEditType.AsyncArena, 0);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
    }
    private void BtnSwipe_OnClick()
    {
        int iPayVigor = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0);
        int iHaveVigor = mAsyncArenaBiz.mVigorCount.Value;
        // 不足体力则弹出购买界面
        if (iHaveVigor < iPayVigor)
        {
            var iBiz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz vItemPurchaseBiz = new ItemPurchaseBiz(iBiz, ItemModule.BoPurchase.GameStamina);
            Singleton<UIWindowController>.Instance.OpenWindow("PurchaseWin", vItemPurchaseBiz);
            return;
        }

        //根据剩余体力 计算扫荡次数
        int iMopupTime = 0;
        if (iHaveVigor < iPayVigor*5)
        {
            iMopupTime = iHaveVigor / iPayVigor;
        }
        else
        {
            iMopupTime = 5;
        }
        // The sweep is started on the shared biz first, then the mopup window opens with that same
        // biz.
        mAsyncArenaBiz.DoAsyncArenaSwipe(mBindOpponent.rank, iMopupTime);
        Singleton<UIWindowController>.Instance.OpenWindow("ArenaMopupWin", mAsyncArenaBiz);

    }
    /// <summary>
    /// Clicking the team frame opens the opponent's team info, built from the bound OpponentInfo.
    /// </summary>
    private void OnIconClick()
    {
        AsyncArenaTeamInfoBiz biz = new AsyncArenaTeamInfoBiz(mBindOpponent);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaTeamInfoWin", biz);
    }
}
