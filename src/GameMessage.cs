/*
 * Static entry point for player-facing messages. It resolves language-table keys into text and
 * places floating item-drop and notify widgets on the tips canvas. It opens confirm, cost, network
 * and download dialogs through the window controller and hands their content to
 * ConfirmCancelWinProxy, and it turns stage star-rating conditions into readable text. Tip and
 * combat-power messages go out through two static events, raised at once or from the open callback
 * when their window is not open yet. Press tips and the rule window read static state that
 * OpenPressTips and OpenGeneralRuleWin set before opening them.
 */
using UnityEngine;
using UniRx;
using System;

public static class GameMessage
{
    public delegate void TipsHandler(string _content);

    public delegate void CombatPowerHandler(int _before, int _after, bool _isShowEffect, Vector3 _pos);

    /// <summary>
    /// Pointer position in screen pixels, captured by OpenPressTips just before PressTipsWin opens.
    /// </summary>
    public static Vector3 PressMousePosition;

    /// <summary>
    /// Id of the item whose press tips were last requested; it is assigned through Value so UniRx
    /// subscribers are notified.
    /// </summary>
    public static ReactiveProperty<int> PressItemId = new ReactiveProperty<int>();

    /// <summary>
    /// Raised by TipsMessage with the tip text; with no subscriber the tip goes nowhere.
    /// </summary>
    public static event TipsHandler GeneralTipEvent;

    /// <summary>
    /// Raised by both CombatPowerChangeNotify overloads with old and new power, the effect flag and
    /// a position, which is Vector3.zero from the overload without one.
    /// </summary>
    public static event CombatPowerHandler CombatPowerChangeEvent;

    /// <summary>
    /// A null or empty key returns an empty string without a lookup, and a key missing from the
    /// table is logged as an error and also yields an empty string rather than null.
    /// </summary>
    public static string GetLang(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        RefLanguage lang = RefLanguage.GetLanguage(key);
        if (lang == null)
        {
            CatDebugger.LogError("语言表不存在这个key:" + key);
            return string.Empty;
        }
        return lang.Content;
    }

    /// <summary>
    /// The entry's text is a composite format string filled from objs, e.g. content "{0} of {1}"
    /// with (3, 5) gives "3 of 5"; a placeholder index past the end of objs makes string.Format
    /// throw FormatException.
    /// </summary>
    public static string GetLang(string key, params object[] objs)
    {
        RefLanguage lang = RefLanguage.GetLanguage(key);
        if (lang == null)
        {
            CatDebugger.LogError("语言表不存在这个key:" + key);
            return string.Empty;
        }
        return string.Format(lang.Content, objs);
    }

    /// <summary>
    /// Converts the world position to UGUI space, takes a controller from TipMgr for the stack,
    /// reparents it under the tips canvas and activates it before placing it.
    /// </summary>
    public static void ItemDropMessage(ItemStack _item_stack, Vector3 _startPos, Camera _camera = null)
    {
        Vector3 uiPosition = UI3DWidgetManager.WorldToUgui(_startPos, _camera);
        ItemDropTipController controller = TipMgr.RequireItemDropTipControl(_item_stack);
        controller.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        controller.gameObject.SetActive(true);
        controller.transform.position = uiPosition;
        // World position is set first and local z is zeroed afterwards, so the converted x and y
        // are kept while the widget lies flat on the canvas plane.
        controller.transform.localPosition = new Vector3(controller.transform.localPosition.x, controller.transform.localPosition.y, 0);
    }

    /// <summary>
    /// If TipsMessageWin is not open, it is opened first and GeneralTipEvent fires from the open
    /// callback, and only when that callback receives a window; if it is already open the event
    /// fires at once.
    /// </summary>
    public static void TipsMessage(string _content, float _offset = 200f, float _duration = 1f)
    {
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("TipsMessageWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("TipsMessageWin", null, _basewin =>
            {
                if (GeneralTipEvent != null && _basewin != null)
                {
                    GeneralTipEvent(_content);
                }
            });
        }
        else if (GeneralTipEvent != null)
        {
            GeneralTipEvent(_content);
        }
    }

    /// <summary>
    /// Same placement steps as ItemDropMessage, but the controller is built from text and a style
    /// index, 1 by default.
    /// </summary>
    public static void NotifyMessage(string _content, Vector3 _startPos, int _styleIndex = 1, Camera _camera = null)
    {

        Vector3 uiPosition = UI3DWidgetManager.WorldToUgui(_startPos, _camera);
        NotifyControl controller = TipMgr.RequireNotifyControl(_content, _styleIndex);
        controller.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        controller.gameObject.SetActive(true);
        controller.transform.position = uiPosition;
        controller.transform.localPosition = new Vector3(controller.transform.localPosition.x, controller.transform.localPosition.y, 0);
    }

    /// <summary>
    /// Opens ConfirmCancelWin and then fills it through the proxy; a null or empty title is
    /// replaced by the ConfirmTitle language entry, and the Action callbacks pass through
    /// unchanged.
    /// </summary>
    public static void ConfirmCancelBox(string _content, string _cancel, string _ensure, Action _cancelEvent, Action _ensureEvent, string title = "", bool isPurchase = false)
    {
        if (string.IsNullOrEmpty(title))
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        Singleton<UIWindowController>.Instance.OpenWindow("ConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title, isPurchase);
    }

    /// <summary>
    /// Opens CostConfirmCancelWin and passes the proxy the cost ids and the cost amounts as two
    /// separate lists.
    /// </summary>
    public static void CostConfirmCancelBox(string _content, Action _cancelCallBack, Action _ensureCallBack, System.Collections.Generic.List<int> _costId, System.Collections.Generic.List<int> _costNum)
    {
        Singleton<UIWindowController>.Instance.OpenWindow("CostConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowCostMessageBox(_content, _cancelCallBack, _ensureCallBack, _costId, _costNum);
    }

    /// <summary>
    /// Lua-callable overload: each LuaFunction is wrapped in an Action that calls it only when the
    /// reference is not null, so Lua can pass nil for a button that needs no handler.
    /// </summary>
    public static void ConfirmCancelBox(string _content, string _cancel, string _ensure, LuaInterface.LuaFunction _cancelEvent, LuaInterface.LuaFunction _ensureEvent, string title = "", bool isPurchase = false)
    {
        if (string.IsNullOrEmpty(title))
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        Singleton<UIWindowController>.Instance.OpenWindow("ConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowMessageBox(_content, _cancel, _ensure,
            () => {
                if ((LuaInterface.LuaBaseRef)_cancelEvent != null)
                {
                    _cancelEvent.Call();    
                }
            }, 
            () => {
                if ((LuaInterface.LuaBaseRef)_ensureEvent != null)
                {
                    _ensureEvent.Call();
                }
            }, title, isPurchase);
    }

    /// <summary>
    /// Like the Action ConfirmCancelBox, but it opens NetConfirmCancelWin, uses NetShowMessageBox
    /// and has no purchase flag; RequestQuitGame uses this box.
    /// </summary>
    public static void NetConfirmCancelBox(string _content, string _cancel, string _ensure, Action _cancelEvent, Action _ensureEvent, string title = "")
    {
        if (string.IsNullOrEmpty(title))
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        Singleton<UIWindowController>.Instance.OpenWindow("NetConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.NetShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title);
    }

    /// <summary>
    /// Opens DownloadPromptWin through OpenWindowFromLoading and fills it via
    /// DownloadShowMessageBox; CloseDownloadConfirmCancelBox closes the same window.
    /// </summary>
    public static void DownloadConfirmCancelBox(string _content, string _cancel, string _ensure, Action _cancelEvent, Action _ensureEvent, string title = "")
    {
        if (string.IsNullOrEmpty(title))
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        Singleton<UIWindowController>.Instance.OpenWindowFromLoading("DownloadPromptWin", null, true);
        Singleton<ConfirmCancelWinProxy>.Instance.DownloadShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title);
    }

    public static void CloseDownloadConfirmCancelBox()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("DownloadPromptWin");
    }

    /// <summary>
    /// Maps a name error to its localized message; an enum value with no case returns null, not an
    /// empty string.
    /// </summary>
    public static string ShowNameError(NameErrorType _errorType)
    {
        string str = null;
        switch (_errorType)
        {
            case NameErrorType.Empty:
                str = GameMessage.GetLang("NameIsEmpty");

                break;
            case NameErrorType.OverSize:
                str = GameMessage.GetLang("NameIsTooLong");

                break;
            case NameErrorType.Illegal:
                str = GameMessage.GetLang("NameContainIllegalCharactor");

                break;
            case NameErrorType.Occupied:
                str = GameMessage.GetLang("NameBeOccupied");
                break;

        }
        return str;
    }

    /// <summary>
    /// Same mapping for password errors; a value with no case also returns null.
    /// </summary>
    public static string ShowPasswordError(PassWordErrorType _errorType)
    {
        string str = null;
        switch (_errorType)
        {
            case PassWordErrorType.Empty:
                str = GameMessage.GetLang("PassWordIsEmpty");

                break;
            case PassWordErrorType.OverSize:
                str = GameMessage.GetLang("PassWordIsTooLong");

                break;
            case PassWordErrorType.Illegal:
                str = GameMessage.GetLang("PassWordContainIllegalCharactor");
                break;
            case PassWordErrorType.Inconformity:
                str = GameMessage.GetLang("PassWordInconformity");
                break;

        }
        return str;
    }

    /// <summary>
    /// Stores the pointer position and the item id before PressTipsWin is opened, so both values
    /// are in place when it opens; ClosePressTips closes the same window.
    /// </summary>
    public static void OpenPressTips(int _id)
    {
        PressMousePosition = Input.mousePosition;
        PressItemId.Value = _id;
        Singleton<UIWindowController>.Instance.OpenWindow("PressTipsWin");
    }

    public static void ClosePressTips()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("PressTipsWin");
    }

    /// <summary>
    /// The currency manager, good and pointer event are wrapped in an ItemRecoverBiz, which becomes
    /// the data handed to ItemRecoverTipsWin.
    /// </summary>
    public static void CurrencyRecoverTips(Good good, UnityEngine.EventSystems.PointerEventData eventData)
    {
        ItemRecoverBiz itemRecoverBiz = new ItemRecoverBiz(Singleton<CurrencyMgr>.Instance, good, eventData);
        Singleton<UIWindowController>.Instance.OpenWindow("ItemRecoverTipsWin", itemRecoverBiz);
    }

    public static void CloseCurrencyRecoverTips()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ItemRecoverTipsWin");
    }

    /// <summary>
    /// Same open-then-raise pattern as TipsMessage, for PowerChangeWin and CombatPowerChangeEvent;
    /// the position is forwarded to listeners.
    /// </summary>
    public static void CombatPowerChangeNotify(int _before, int _after, Vector3 _pos, bool _isShowEffect = true)
    {
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("PowerChangeWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("PowerChangeWin", null, _basewin =>
            {
                if (CombatPowerChangeEvent != null && _basewin != null)
                {
                    CombatPowerChangeEvent(_before, _after, _isShowEffect, _pos);
                }
            });
        }
        else if (CombatPowerChangeEvent != null)
        {
            CombatPowerChangeEvent(_before, _after, _isShowEffect, _pos);
        }
    }
    /// <summary>
    /// Overload without a position; listeners receive Vector3.zero.
    /// </summary>
    public static void CombatPowerChangeNotify(int _before, int _after, bool _isShowEffect = true)
    {
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("PowerChangeWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("PowerChangeWin", null, _basewin =>
            {
                if (CombatPowerChangeEvent != null && _basewin != null)
                {
                    CombatPowerChangeEvent(_before, _after, _isShowEffect, Vector3.zero);
                }
            });
        }
        else if (CombatPowerChangeEvent != null)
        {
            CombatPowerChangeEvent(_before, _after, _isShowEffect, Vector3.zero);
        }
    }

    /// <summary>
    /// The raw value is an int, free text or a "first;second" pair split on ';'. Any exception,
    /// such as a bad number, a missing table row or too few parts, is caught and logged, and the
    /// result stays empty; a type with no case also returns empty.
    /// </summary>
    public static string GetConditionString(StageStarRatingType _type, string _value)
    {

        string result = string.Empty;

        try
        {
            switch (_type)
            {
                case StageStarRatingType.KillAll:
                    result = GetLang("StageStarRatingTypeKillAll_OutSide");
                    break;

                case StageStarRatingType.DefendTargetHP:
                    // A value of 0 selects the wording without a number; otherwise the parsed
                    // number fills variant 02, e.g. "30" gives that text with 30.
                    if (int.Parse(_value) == 0)
                    {
                        result = GetLang("StageStarRatingTypeDefendTowerHP_OutSide");
                    }
                    else
                    {
                        result = GetLang("StageStarRatingTypeDefendTowerHP_OutSide02", int.Parse(_value));
                    }
                    break;

                case StageStarRatingType.KillBoss:
                    // The value is an actor id whose Name is itself a language key, so GetLang
                    // runs twice: once for the name, once for the sentence.
                    result = GetLang("StageStarRatingTypeKillBoss_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;

                case StageStarRatingType.LimitTime:
                    // LimitTime and PlayerHP pass the raw string into the text without parsing it.
                    result = GetLang("StageStarRatingTypeLimitTime_OutSide", _value);
                    break;

                case StageStarRatingType.PlayerHP:
                    result = GetLang("StageStarRatingTypePlayerHP_OutSide", _value);
                    break;

                case StageStarRatingType.PlayerSurvive:
                    // 0 selects the variant without a count; any other number is passed on as the
                    // original string.
                    if (int.Parse(_value) == 0)
                    {
                        result = GetLang("StageStarRatingTypePlayerSurvive_OutSide01");
                    }
                    else
                    {
                        result = GetLang("StageStarRatingTypePlayerSurvive_OutSide", _value);
                    }
                    break;

                case StageStarRatingType.SiegeMode:
                    result = GetLang("StageStarRatingTypeSiegeMode_OutSide");
                    break;

                case StageStarRatingType.UseComboKillBoss:
                    result = GetLang("StageStarRatingTypeUseComboKillBoss_OutSide");
                    break;

                case StageStarRatingType.CollectItem:
                    // The value is "itemId;count", e.g. "1001;5": "5" becomes the first format
                    // argument and the item's localized name the second.
                    string[] str = _value.Split(';');
                    result = GetLang("StageStarRatingTypeCollectItem_OutSide", str[1], GetLang(RefUniformItem.GetRefdata(int.Parse(str[0])).Name));
                    break;

                case StageStarRatingType.BreakBox:
                    result = GetLang("StageStarRatingTypeBreakBox_OutSide", int.Parse(_value));
                    break;

                case StageStarRatingType.UseSkillKillBoss:
                    // The value is "actorId;skillId": the boss name comes first, then the skill
                    // name read through the skill's SkillNameKey.
                    string[] skillStr = _value.Split(';');
                    result = GetLang("StageStarRatingTypeUseSkillKillBoss_OutSide",
                                     GetLang(RefActor.GetRefData(int.Parse(skillStr[0])).Name),
                                     GetLang(RefSkill.GetRefData(int.Parse(skillStr[1])).SkillNameKey));
                    break;

                case StageStarRatingType.UseHeroKillBoss:
                    result = GetLang("StageStarRatingTypeUseHeroKillBoss_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;

                case StageStarRatingType.UseHeroPassDungeon:
                    result = GetLang("StageStarRatingTypeUseHeroPassDungeon_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;

                case StageStarRatingType.RescueTargetCount:
                    // The value is "actorId;count": the parsed count is passed first and the actor
                    // name second.
                    string[] ratingStr = _value.Split(';');
                    result = GetLang("StageStarRatingTypeRescueTargetCount_OutSide", int.Parse(ratingStr[1]), GetLang(RefActor.GetRefData(int.Parse(ratingStr[0])).Name));
                    break;

                case StageStarRatingType.ProtectTargetHP:
                    // The value is "actorId;hp": an hp of 0 uses the text with only the name, any
                    // other hp uses the name and the parsed hp.
                    string[] protectStr = _value.Split(';');
                    if (int.Parse(protectStr[1]) == 0)
                    {
                        result = GetLang("StageStarRatingTypeProtectTargetHP_OutSide01", GetLang(RefActor.GetRefData(int.Parse(protectStr[0])).Name));
                    }
                    else
                    {
                        RefActor protectActor = RefActor.GetRefData(int.Parse(protectStr[0]));
                        // With no actor row or a null Name, this branch leaves result empty.
                        if (protectActor != null && protectActor.Name != null)
                        {
                            result = GetLang("StageStarRatingTypeProtectTargetHP_OutSide", GetLang(protectActor.Name), int.Parse(protectStr[1]));
                        }
                    }
                    break;

                case StageStarRatingType.HeroHurtByTrap:
                    result = GetLang("StageStarRatingTypeHeroHurtByTrap_OutSide", int.Parse(_value));
                    break;

                case StageStarRatingType.CompleteStage:
                    result = GetLang("StageStarRatingTypeCompleteStage");
                    break;

                case StageStarRatingType.SaveNPC:
                    result = GetLang("StageStarRatingTypeSaveNPC_OutSide", int.Parse(_value));
                    break;

                case StageStarRatingType.GetSceneBuff:
                    result = GetLang("StageStarRatingTypeGetSceneBuff_OutSide", int.Parse(_value));
                    break;

                case StageStarRatingType.TowerSurvive:
                    result = GetLang("StageStarRatingTypeTowerSurvive");
                    break;

            }
        }
        catch (Exception e)
        {
            // Each case assigns result only after its arguments are built, so after an exception
            // result is still empty.
            CatDebugger.LogError(string.Format("获取副本星级条件失败 Error: {0}", e.Message));
        }


        return result;
    }

    /// <summary>
    /// Sets the static rule id on GeneralRuleDescriptionWin before the window opens, so it is set
    /// by the time the window reads it.
    /// </summary>
    public static void OpenGeneralRuleWin(int _id)
    {
        GeneralRuleDescriptionWin.ruleId = _id;
        Singleton<UIWindowController>.Instance.OpenWindow("GeneralRuleDescriptionWin");
    }
}
