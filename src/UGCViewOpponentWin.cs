/*
 * Drives the screen shown while looking over an opponent's UGC castle. From it the player can step
 * the close-up camera between viewpoints, open the attack card setup, go back to the main stage,
 * or start a raid. OnInitGUI caches the buttons and OnPreOpen shrinks the panel to zero scale.
 * OnAfterOpen then wires the click handlers, restores scale and arrow state through OnStartEdit,
 * and registers with the camera manager; OnPreClose undoes the handlers and the registration.
 * AddSubscribe stores the window's biz in mUGCBiz, which the card setup button and CheckRob both
 * read.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

public class UGCViewOpponentWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Parent of the card, attack and arrow buttons; its scale is set to zero in OnPreOpen and back
    /// to one in OnStartEdit.
    /// </summary>
    private GameObject goWin;

    private Button btnBack;
    private Button btnCardSetting;
    private Button btnAttack;
    private Button btnNextViewPoint;
    private Button btnLastViewPoint;

    /// <summary>
    /// Set from windowBiz in AddSubscribe; the as cast leaves it null when the window's biz is not
    /// a UGCBiz.
    /// </summary>
    private UGCBiz mUGCBiz;

    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goWin = transform.Find("Go_Win").gameObject;

        // The back button is found from the window root under Go_Return, not under goWin, so
        // goWin's zero scale does not hide it.
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        btnCardSetting = UGUITool.GetChildControl<Button>(goWin, "Go_BtnList/Btn_CardSetting");
        btnAttack = UGUITool.GetChildControl<Button>(goWin, "Go_BtnList/Btn_Attack");
        btnNextViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_R");
        btnLastViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_L");

    }

    //在要播放进入动画的时候需要将GO的localscale设置成非正常大小，否则前几帧会一闪而过
    //在OnPreOpen中设置
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        goWin.transform.localScale = Vector3.zero;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Handlers are added on every open and cleared in OnPreClose, so a reopened window holds
        // one handler per button.
        btnLastViewPoint.onClick.AddListener(BtnLastViewPoint_OnClick);
        btnNextViewPoint.onClick.AddListener(BtnNextViewPoint_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnCardSetting.onClick.AddListener(BtnCardSetting_OnClick);
        btnAttack.onClick.AddListener(BtnAttack_OnClick);

        // Runs after the handlers are attached; it restores goWin's scale and decides which arrows
        // show.
        OnStartEdit();

        // Until OnPreClose, the camera manager reports each viewpoint change through
        // ChangeViewPointCallBack.
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.RegCameraMoveCallBack(ChangeViewPointCallBack);

        // The guide step opens only until it is recorded as finished.
        if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide106))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide106);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();


        // Removes what OnAfterOpen added, so a closed window gets no clicks and no viewpoint
        // updates.
        btnLastViewPoint.onClick.RemoveAllListeners();
        btnNextViewPoint.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnCardSetting.onClick.RemoveAllListeners();
        btnAttack.onClick.RemoveAllListeners();

        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.UnRegCameraMoveCallBack();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion

    #region 订阅
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        mUGCBiz = windowBiz as UGCBiz;
    }


    #endregion


    #region 按钮回调函数

    private void BtnNextViewPoint_OnClick()
    {
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToNextViewPoint();
    }

    private void BtnLastViewPoint_OnClick()
    {
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToLastViewPoint();
    }

    /// <summary>
    /// At the first viewpoint only the next arrow shows, at the last only the previous one, and in
    /// between both; flags (true, false) hide previous and keep next.
    /// </summary>
    private void ChangeViewPointCallBack(bool _isFirst, bool _isLast)
    {
        btnNextViewPoint.gameObject.SetActive(!_isLast);
        btnLastViewPoint.gameObject.SetActive(!_isFirst);
    }

    /// <summary>
    /// Closes this window first, then leaves castle edit and switches to the main stage; escape
    /// takes the same path through OnEscapeClick.
    /// </summary>
    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        Singleton<UGCCastleEditMgr>.Instance.ExitUGCCastleEdit();
        CatGame.Instance.EnterMainStage();
    }

    private void BtnCardSetting_OnClick()
    {
        // The deploy window gets the camp attributes held by the castle edit manager together with
        // the opponent info from mUGCBiz.
        UGCBattlePrepareBiz biz = new UGCBattlePrepareBiz(Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr,false,mUGCBiz, mUGCBiz.GetCurUGCSceneOppInfo());
        
        Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
    }

    private void BtnAttack_OnClick()
    {
        // resultId and tips keep these values when CheckRob passes; on failure CheckRob sets 1 to
        // 3 for an empty unlocked card row, or 4 for too little vigour.
        int resultId = 0;
        string tips = string.Empty;

        if (!CheckRob(out resultId))
        {
            // Short of vigour. If vigour is already at or above the absolute limit, only a tip is
            // shown; otherwise the resource purchase window opens in place of the raid.
            if (resultId == 4)
            {
                if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200f, 1f);
                }
                else
                {
                    IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

                    ItemPurchaseBiz biz = new ItemPurchaseBiz(shopData, 4003);

                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
                }
            }
            else
            {
                // Codes 1 to 3 pick the row name inserted into the CardSlotNull text; an empty
                // second row, for example, builds it from $Win_UGCDefenseDeploy_02.
                switch (resultId)
                {
                    case 1:
                        tips = GameMessage.GetLang("CardSlotNull",GameMessage.GetLang("$Win_UGCDefenseDeploy_01"));
                        break;
                    case 2:
                        tips = GameMessage.GetLang("CardSlotNull",GameMessage.GetLang("$Win_UGCDefenseDeploy_02"));
                        break;
                    case 3:
                        tips = GameMessage.GetLang("CardSlotNull",GameMessage.GetLang("$Win_UGCDefenseDeploy_03"));
                        break;
                }
                // An empty row only warns. The first callback does nothing, and the second closes
                // this window and opens team edit just as the passing branch does.
                GameMessage.ConfirmCancelBox(tips,
                    GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                    () =>
                    {
                        return;
                    },
                    () =>
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
                        // The dungeon type must be set to UGC mode before the team edit window
                        // opens, and the map is loaded again for the raid.
                        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
                        NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.Rob;
                        TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
                        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
                    }
                );
            }
        }
        else
        {
            // All checks passed, so the dungeon type and rob mode are set before TeamEditWin opens
            // with an attacker team in UGC mode.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
            NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.Rob;
            TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz);
        }
    }

    #endregion

    private void OnStartEdit()
    {
        // Undoes the zero scale set in OnPreOpen.
        goWin.transform.localScale = Vector3.one;

        int mapId = Singleton<UGCCastleEditMgr>.Instance.MapId;
        int mapLevel = Singleton<UGCCastleEditMgr>.Instance.MapLevel;
        RefUGCSceneData refData = RefUGCSceneData.GetRefData(mapId, mapLevel);
        // A viewpoint needs an X, Y and Z value, so the usable count is the shortest of the three
        // lists; lists of 4, 4 and 3 give 3.
        int pointMinCount = Mathf.Min(refData.ViewPointX.Count, refData.ViewPointY.Count, refData.ViewPointZ.Count);
        // With two or more viewpoints the next arrow shows and previous starts hidden; with one or
        // none both stay hidden.
        if (pointMinCount > 1)
        {
            btnLastViewPoint.gameObject.SetActive(false);
            btnNextViewPoint.gameObject.SetActive(true);
        }
        else
        {
            btnLastViewPoint.gameObject.SetActive(false);
            btnNextViewPoint.gameObject.SetActive(false);
        }
    }

    //检测是否都生成了可防守的卡牌
    public bool CheckRob(out int _errorId)
    {
        // Stays true only when every check below passes, with _errorId left at 0.
        var resultBool = true;
        _errorId = 0;

        // The float island building level decides which card rows are unlocked.
        int floatIslandLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().
            GetBuildingData(BuildingType.FloatIsland).level.Value;

        bool row3Empty = false;
        bool row2Empty = false;
        bool row1Empty = false;

        // Rows start at slots 0, 4 and 8 and hold four slots each, so defs is read up to index 11
        // and needs at least twelve entries.
        const int index1 = 0;
        const int index2 = 4;
        const int index3 = 8;

        // Unlock levels are looked up by the one-based slot number of each row's first slot.
        int limit1 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(index1 + 1);
        int limit2 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(index2 + 1);
        int limit3 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(index3 + 1);

        var defs = mUGCBiz.GetAtkInUsedCardIds();

        // A row is empty only when it is unlocked and all four ids are zero or less, so a locked
        // row is never reported. With island level 5 and limits 1, 3 and 8, row 3 is skipped. If
        // slots 4 to 7 are all 0 while row 1 has a card, the result is error 2.
        row1Empty = floatIslandLevel >= limit1 && defs[index1 + 0] <= 0 && defs[index1 + 1] <= 0 && defs[index1 + 2] <= 0 && defs[index1 + 3] <= 0;
        row2Empty = floatIslandLevel >= limit2 && defs[index2 + 0] <= 0 && defs[index2 + 1] <= 0 && defs[index2 + 2] <= 0 && defs[index2 + 3] <= 0;
        row3Empty = floatIslandLevel >= limit3 && defs[index3 + 0] <= 0 && defs[index3 + 1] <= 0 && defs[index3 + 2] <= 0 && defs[index3 + 3] <= 0;     

        // Vigour is checked first, so a shortage reports 4 even when rows are empty; after that
        // the first empty row from the top wins.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < RefGeneral.GetIntValue("UGCVigorCost",0))
        {
            resultBool = false;
            _errorId = 4;
        }
        else if (row1Empty)
        {
            resultBool = false;
            _errorId = 1;
        }
        else if(row2Empty)
        {
            resultBool = false;
            _errorId = 2;
        }
        else if(row3Empty)
        {
            resultBool = false;
            _errorId = 3;
        }

        return resultBool;
    }

    public bool OnEscapeClick()
    {
        // Escape acts as the back button only while the window is fully open, returning true to
        // mark the key handled; in any other state it returns false.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }

        return false;
    }
}
