/*
 * Lets the player hold down an experience-book icon to feed books to the current hero, with the
 * book count growing faster the longer the press lasts. Pointer down arms the press. Update times
 * it, picks a count for its time band and previews the gain on the parent window's progress bar
 * through RefreshEXPBook. Pointer up, or disabling the object mid-press, sends the final count to
 * HeroUpgradeLevel. Counts are capped by the books owned and by how many books the hero can use
 * before the level cap set by team level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExpBookLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Text Txt_Num;
    private RefExpBook expBookData;
    private HeroAttributeWin Parents;
    private Button Btn_Add;
    private ImageEffect IE_icon;
    private GameObject effect;
    private int expBookID = -1;
    /// <summary>
    /// Set only by OnPointerDown once its checks pass; while it is false, Update resets every press
    /// counter each frame.
    /// </summary>
    private bool isPressing = false;
    private float pressTime = 0;
    private int EXPBookUseNum = 0;//发生作用的团队经验书识数量
    private int EXPBookNum = 0;//团队经验书识数量
    /// <summary>
    /// Set when the level limit or the stock is reached; Update then stops raising the count until
    /// the next press clears the flag.
    /// </summary>
    private bool isStopUse = false;
    /// <summary>
    /// Seconds between effect plays while pressing; Update resets it to 1 when idle and lowers it
    /// to 0.4, 0.3 and 0.2 as the press grows longer.
    /// </summary>
    private float effectSpeed = 0.5f;
    private float effectinterval = 0;
    /// <summary>
    /// Count already shown on the progress bar, so RefreshEXPBook sends only the difference.
    /// </summary>
    private int oldEXPBookUseNum = 0;

    public void Init(int _id, HeroAttributeWin _parents)
    {
        expBookID = _id;
        expBookData = RefExpBook.GetRefData(expBookID);
        EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(_id);
        Parents = _parents;
        
        // Init skips the count text if it runs before Awake has found Txt_Num.
        if (Txt_Num != null)
        {
            Txt_Num.text = EXPBookNum.ToString();
            Txt_Num.gameObject.SetActive(EXPBookNum != 0);
        }
        // These registrations are removed only in UnInit, so each Init needs a matching UnInit.
        MsgSender.RegisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.RegisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);
        Btn_Add = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Add");
        // The buy button shows only when no books are left and the team has reached BuyLevel; with
        // BuyLevel 20 it stays hidden at team level 19.
        Btn_Add.gameObject.SetActive(EXPBookNum == 0 && !(expBookData.BuyLevel > Singleton<CharacterMgr>.Instance.TeamLevel.Value));
        Btn_Add.onClick.RemoveAllListeners();
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        IE_icon = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Img_ItemIcon").gameObject);
        if (EXPBookNum == 0)
        {
            IE_icon.BeginGray();
        }
        else
        {
            IE_icon.EndGray();
        }
    }

    public void UnInit()
    {
        if (effect != null)
        {
            for (int i = 0; i < effect.transform.childCount; i++)
            {
                if (effect.transform.GetChild(i).name == "E_UI_ExperienceBook_1")
                {
                    effect.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        MsgSender.UnregisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.UnregisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);
        Btn_Add.onClick.RemoveAllListeners();
    }

    private void OnHeroExpChange(params object[] _objs)
    {
        EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(expBookID);
        Txt_Num.text = EXPBookNum.ToString();
        Txt_Num.gameObject.SetActive(EXPBookNum != 0);

        Btn_Add.gameObject.SetActive(EXPBookNum == 0 && !(expBookData.BuyLevel > Singleton<CharacterMgr>.Instance.TeamLevel.Value));
        if (EXPBookNum == 0)
        {
            IE_icon.BeginGray();
        }
        else
        {
            IE_icon.EndGray();
        }
    }
    private void OnBuyExpBookSuccess(params object[] _objs)
    {
        // Only purchases of this book's id, passed as the first message argument, refresh this
        // icon.
        if (_objs.Length >= 1 && (int)_objs[0] == expBookID)
        {
            EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(expBookID);
            Txt_Num.text = EXPBookNum.ToString();
            if (EXPBookNum == 0)
            {
                IE_icon.BeginGray();
                // Because && binds tighter than ?:, this reads (BuyLevel > team level) ? false :
                // true, which is the same rule as in Init.
                Btn_Add.gameObject.SetActive(true && (expBookData.BuyLevel > Singleton<CharacterMgr>.Instance.TeamLevel.Value) ? false : true);
                Txt_Num.gameObject.SetActive(false);
            }
            else
            {
                IE_icon.EndGray();
                Btn_Add.gameObject.SetActive(false);
                Txt_Num.gameObject.SetActive(true);
            }
        }
    }
    private void Awake()
    {
        Txt_Num = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Num");
        Txt_Num.text = EXPBookNum.ToString();
        Txt_Num.gameObject.SetActive(EXPBookNum != 0);

        effect = gameObject.transform.Find("Img_ItemIcon").gameObject;
        // Preloads the book effect that Update and the release handlers play.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_ExperienceBook_1", 1);
        Btn_Add = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Add");
    }

    void Update()
    {
        if (isPressing)
        {
            pressTime += Time.deltaTime;
            effectinterval += Time.deltaTime;
            // Subtracting instead of zeroing keeps the leftover time, so plays stay evenly spaced
            // at the current effectSpeed.
            if (effectinterval > effectSpeed)
            {
                effectinterval -= effectSpeed;
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
        }
        else
        {
            // The reset to 1 means a new press plays no effect before it reaches the 0.3-second
            // band.
            effectSpeed = 1f;
            effectinterval = 0;
            EXPBookUseNum = 0;
            pressTime = 0;
            oldEXPBookUseNum = 0;
        }

        if (isStopUse)
            return;
        //使用EXPBook

        //0.3秒内
        if (pressTime < 0.3f && pressTime != 0)
        {
            // A short tap only marks one book; the book is previewed and applied on release.
            EXPBookUseNum = 1;

            if (GetUseExpBookLimitNum() < 1)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 0.3f && pressTime < 2f)
        {
            effectSpeed = 0.4f;
            // From 0.3 s the wanted count grows by ten per second starting at 1: at 1.0 s it is 1
            // + 7 = 8, and it reaches 17 just before 2 s. Each later band starts one above this
            // maximum.
            EXPBookUseNum = Mathf.Min(EXPBookNum, 1 + (int)((pressTime - 0.3f) * 10), GetUseExpBookLimitNum());
            RefreshEXPBook(0.1f);
            // The uncapped wanted count is compared with the limit, so the tip shows once the
            // press would pass the level cap; running out of stock is handled in RefreshEXPBook.
            if (GetUseExpBookLimitNum() < 1 + (int)((pressTime - 0.3f) * 10))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 2f && pressTime < 3f)
        {
            effectSpeed = 0.3f;
            // Fifty per second from 18: at 2.5 s the count is 18 + 25 = 43, and it nears 67 by 3
            // s.
            EXPBookUseNum = Mathf.Min(EXPBookNum, 18 + (int)((pressTime - 2f) * 50), GetUseExpBookLimitNum());
            RefreshEXPBook(0.02f);
            if (GetUseExpBookLimitNum() < 18 + (int)((pressTime - 2f) * 50))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 3f && pressTime < 4f)
        {
            effectSpeed = 0.2f;
            // A hundred per second from 68: at 3.5 s the count is 118.
            EXPBookUseNum = Mathf.Min(EXPBookNum, 68 + (int)((pressTime - 3f) * 100), GetUseExpBookLimitNum());
            RefreshEXPBook(0.01f);
            if (GetUseExpBookLimitNum() < 68 + (int)((pressTime - 3f) * 100))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 4f)
        {
            // Two hundred per second from 168, with no band above: at 5 s the count is 368. A
            // frame that lands exactly on 0.3, 2, 3 or 4 seconds matches no band and leaves the
            // count unchanged.
            EXPBookUseNum = Mathf.Min(EXPBookNum, 168 + (int)((pressTime - 4f) * 200), GetUseExpBookLimitNum());
            RefreshEXPBook(0.005f);
            if (GetUseExpBookLimitNum() < 168 + (int)((pressTime - 4f) * 200))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
                isStopUse = true;
                return;
            }
        }
    }

    private void OnDisable()
    {
        // Mirrors OnPointerUp so that a press cut off by disabling the object still applies its
        // books; here the count is also capped by the level limit before the upgrade call.
        if (pressTime < 0.3f && pressTime != 0)
        {
            if (GetUseExpBookLimitNum() >= 1 && EXPBookNum > 0)
            {
                EXPBookUseNum = 1;
                RefreshEXPBook(0.3f);
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
            }
        }

        if (EXPBookUseNum != 0)
        {
            Parents.SetFightingAttributes();
            EXPBookUseNum = Mathf.Min(EXPBookNum, EXPBookUseNum, GetUseExpBookLimitNum());
            HeroModule.BizHero.HeroUpgradeLevel(HeroModule.BizHero.GetCurrentHero(), expBookID, Mathf.Min(EXPBookNum, EXPBookUseNum));
        }
        // Only the icon that set the shared flag in OnPointerDown clears it.
        if (isPressing)
            Parents.isHaveExpBookOnClick = false;
        isStopUse = false;
        isPressing = false;
        if (Parents != null)
            Parents.HideLvSliderMoveEffect();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Another icon on the same parent window is already being pressed.
        if (Parents.isHaveExpBookOnClick)
            return;
        if (HeroAttributeWin.isInquiringExpBook)
            return;
        // With no stock, a press starts the purchase flow instead. It shows a tip naming the
        // required team level, or a diamond tip if diamonds fall short of CostDiamond, or else the
        // purchase window, whose static ExpBookId must be set before it opens.
        if (EXPBookNum <= 0)
        {
            //打开购买界面
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < expBookData.BuyLevel)
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuyBookTips"), expBookData.BuyLevel), 200f, 1f);
            else if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < expBookData.CostDiamond)
            {
                Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
            }
            else
            {
                HeroAttributeExpbookPurchaseWin.ExpBookId = expBookID;
                Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeExpbookPurchaseWin", null, null);
            }
            return;
        }
        if (GetUseExpBookLimitNum() < 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
            return;
        }
        isStopUse = false;
        isPressing = true;
        Parents.isHaveExpBookOnClick = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release before 0.3 s counts as a tap and uses one book, provided the hero can take it
        // and one is owned.
        if (pressTime < 0.3f && pressTime != 0)
        {
            if (GetUseExpBookLimitNum() >= 1 && EXPBookNum > 0)
            {
                EXPBookUseNum = 1;
                RefreshEXPBook(0.3f);
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
            }
        }
        if (EXPBookUseNum != 0)
        {
            Parents.SetFightingAttributes();
            // The level limit was already applied to the count by Update and RefreshEXPBook, so
            // here the count is capped only by stock.
            HeroModule.BizHero.HeroUpgradeLevel(HeroModule.BizHero.GetCurrentHero(), expBookID, Mathf.Min(EXPBookNum, EXPBookUseNum));
            EXPBookUseNum = Mathf.Min(EXPBookNum, EXPBookUseNum);
        }
        if (isPressing)
            Parents.isHaveExpBookOnClick = false;
        isStopUse = false;

        isPressing = false;
        Parents.HideLvSliderMoveEffect();
    }

    private void Btn_Add_OnClick()
    {
        // The buy button acts only while no books are counted in the current press.
        if (EXPBookUseNum == 0)
        {
            //打开购买界面
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < expBookData.BuyLevel)
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuyBookTips"), expBookData.BuyLevel), 200f, 1f);
            else if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < expBookData.CostDiamond)
            {
                Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
            }
            else
            {
                HeroAttributeExpbookPurchaseWin.ExpBookId = expBookID;
                Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeExpbookPurchaseWin", null, null);
            }
        }
    }
    private void RefreshEXPBook(float _refreshTime)
    {
        // Runs only when the count has changed since the last preview, so repeated frames at the
        // same count send no progress.
        if (oldEXPBookUseNum != EXPBookUseNum)
        {
            Txt_Num.text = (EXPBookNum - EXPBookUseNum).ToString();
            Txt_Num.gameObject.SetActive(!(EXPBookNum - EXPBookUseNum == 0));//等于0隐藏
            // Past the hero's exp limit, the count is clamped to the limit, and the bar gets only
            // the exp left between the previewed amount and the limit. With a limit of 219, 50-exp
            // books and 3 previewed, it sends 219 − 150 = 69, starting from hero exp + 150.
            if (expBookData.Exp * EXPBookUseNum > GetHeroLevelLimitExp())//当不能使用那么多经验书的时候
            {
                EXPBookUseNum = GetUseExpBookLimitNum();
                Parents.RefreshPgb_Shards_levelup(GetHeroLevelLimitExp() - oldEXPBookUseNum * expBookData.Exp, HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetCurrentHero(), true).exp.Value + oldEXPBookUseNum * expBookData.Exp, _refreshTime);

            }
            else
            {
                // Sends only the new books' exp, starting after what is already shown: 50-exp
                // books going from 3 to 5 send 100, starting from hero exp + 150.
                Parents.RefreshPgb_Shards_levelup(expBookData.Exp * (EXPBookUseNum - oldEXPBookUseNum), HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetCurrentHero(), true).exp.Value + expBookData.Exp * oldEXPBookUseNum, _refreshTime);
            }
            //剩余经验书为0 则停止
            if (EXPBookNum - EXPBookUseNum <= 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ExpbookLack"), 200f, 1f);
                isStopUse = true;
                return;
            }
            oldEXPBookUseNum = EXPBookUseNum;
        }
    }

    /// <summary>
    /// 计算可用的EXPBook限制数
    /// </summary>
    /// <returns></returns>
    private int GetUseExpBookLimitNum()
    {
        int limit = 0;
        // Rounds up, so the last book may pass the limit: 219 exp with 50-exp books gives 4.38, so
        // 5 books. With no hero, the limit exp is −1, which rounds to 0 books.
        limit = Mathf.CeilToInt((float)GetHeroLevelLimitExp() / (float)expBookData.Exp);
        return limit;
    }

    /// <summary>
    /// 获取英雄可用的exp界限
    /// </summary>
    /// <returns></returns>
    private int GetHeroLevelLimitExp()
    {
        HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetCurrentHero(), true);
        if (boHero == null)
            return -1;
        int curLevel = boHero.level.Value;
        // The hero level cap comes from the RefPlayerExp row for the team level.
        int heroLevelLimit = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv;
        // Starts from minus the exp already earned, then adds ActorExp for each level from the
        // current one through the cap: at level 5 with 30 exp, cap 6, and 100 and 150 per level,
        // the result is −30 + 100 + 150 − 1 = 219.
        int levelLimitExp = -boHero.exp.Value;
        for (int i = curLevel; i <= heroLevelLimit; i++)
        {
            levelLimitExp += RefExp.GetRefData(i).ActorExp;
        }
        return levelLimitExp - 1;
    }
}
