/*
 * Runs the castle trap-editing screen. On open it shows the window, sets the view-point arrows
 * from the scene's data and hooks the camera and trap-change callbacks; on close it clears the
 * trap selection and unhooks them. The trap cost is shown against a limit that comes from the
 * float island's level. ugcBiz is null until AddSubscribe casts windowBiz to UGCBiz; the
 * arrangement control, the cost refresh and the save on exit all read it after that. The return
 * button and Escape share one exit path: if the defender formation is dirty it is saved first,
 * then the window closes, castle edit is exited and the main stage is entered.
 */
using Engine.Utility;
using UnityEngine;
using UnityEngine.UI;
using Engine;
using Engine.Singleton;
using System;

/// <summary>
/// Implementing IEscapeClickHandler sends the Escape key into the same exit path as the return
/// button.
/// </summary>
public class UGCPlayerEditWin : UIBaseWindow ,IEscapeClickHandler
{
    #region Window Autogen
    //----------此区域内的代码由工具自动生成，请勿修改----------
    //----------手动属性开始----------
    //----------手动属性结束----------
    //---------- AutoGen Define Begin ----------
    private GameObject goWin;
    private Button btnReturn;
    private Button btnNextViewPoint;
    private Button btnLastViewPoint;
    private Button btnTrapRemove;
    private Text txtTrapCost;
    private UGCTrapArrangementCtrl trapArrangeCtrl;
    private Animator mAnimator;
    //---------- AutoGen Define End ----------
    //----------手动方法开始----------
    private UGCBiz ugcBiz;
    //----------手动方法结束----------

    /// <summary>
    /// 在界面开始初始化时触发
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //---------- AutoGenCode Begin ----------
        goWin = transform.Find("Go_Win").gameObject;
        btnReturn = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        trapArrangeCtrl = UGUITool.GetChildControl<UGCTrapArrangementCtrl>(goWin, "Go_Arrangement");
        btnNextViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_R");
        btnLastViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_L");
        btnTrapRemove = UGUITool.GetChildControl<Button>(goWin, "Btn_TrapRemove");
        txtTrapCost = UGUITool.GetChildControl<Text>(gameObject, "Go_Tip/Txt_Limit");
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        mAnimator = GetComponent<Animator>();
        // The arrangement control is initialised once here, but it only gets its biz later, in
        // AddSubscribe; its UnInitGUI counterpart runs in OnPreClose.
        trapArrangeCtrl.OnInitGUI();
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程发生之前触发
    /// </summary>
    protected override void OnPreOpen()
    {
        // After the base step, goWin is scaled to zero so it stays hidden until OnStartEdit,
        // called from OnAfterOpen, sets it back to one.
        base.OnPreOpen();
        //----------手动代码开始----------
        //窗口的缩放略过动画过渡。
        goWin.transform.localScale = Vector3.zero;
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程完成后触发
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        //---------- AutoGenCode Begin ----------
        btnReturn.onClick.AddListener(BtnBack_OnClick);
        btnLastViewPoint.onClick.AddListener(BtnLastViewPoint_OnClick);
        btnNextViewPoint.onClick.AddListener(BtnNextViewPoint_OnClick);
        btnTrapRemove.onClick.AddListener(BtnTrapRemove_OnClick);
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        OnStartEdit();

        // The camera manager reports first/last flags through ChangeViewPointCallBack; the
        // registration takes no handle and UnRegCameraMoveCallBack in OnPreClose removes it.
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.RegCameraMoveCallBack(ChangeViewPointCallBack);
        // Placing a trap and tearing one down both go to OnTrapChange, so the cost text follows
        // every edit.
        Singleton<UGCCastleEditMgr>.Instance.TileTrapEvent += OnTrapChange;
        Singleton<UGCCastleEditMgr>.Instance.TearDownTrapEvent += OnTrapChange;


        // While guide step UGCguide108 is unfinished, the guide opens instead and the WindowOpen
        // animation is not played.
        if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide108))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide108, 0, true);
        }
        else
        {
            mAnimator.Play("WindowOpen");
        }
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Close过程发生之前触发
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // -1 is the same no-selection value used in AddSubscribe and when leaving tear-down mode.
        ugcBiz.SetCurSelectedTrap(-1);
        //---------- AutoGenCode Begin ----------
        btnLastViewPoint.onClick.RemoveAllListeners();
        btnNextViewPoint.onClick.RemoveAllListeners();
        btnTrapRemove.onClick.RemoveAllListeners();
        btnReturn.onClick.RemoveAllListeners();
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        trapArrangeCtrl.UnInitGUI();

        // The events are removed with -= to match the += in OnAfterOpen; otherwise the singleton
        // would keep holding and calling this closed window's handler.
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.UnRegCameraMoveCallBack();
        Singleton<UGCCastleEditMgr>.Instance.TileTrapEvent -= OnTrapChange;
        Singleton<UGCCastleEditMgr>.Instance.TearDownTrapEvent -= OnTrapChange;
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Close过程完成后触发
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    #endregion

    private void BtnNextViewPoint_OnClick()
    {
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToNextViewPoint();
    }

    private void BtnLastViewPoint_OnClick()
    {
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToLastViewPoint();
    }

    /// <summary>
    /// Arrows hide at the ends of the view-point list: on the first point only Next shows, on the
    /// last only Last shows, and in the middle both show.
    /// </summary>
    private void ChangeViewPointCallBack(bool _isFirst, bool _isLast)
    {
        btnNextViewPoint.gameObject.SetActive(!_isLast);
        btnLastViewPoint.gameObject.SetActive(!_isFirst);
    }

    /// <summary>
    /// When the formation is dirty, close, exit and main-stage entry run only inside the callback
    /// given to SaveDefenderFormToServer. Otherwise they run at once. Both branches use the same
    /// order.
    /// </summary>
    private void BtnBack_OnClick()
    {
        // 将阵型配置数据发送给服务器
        if (ugcBiz.IsDefFormDirty())
        {
            ugcBiz.SaveDefenderFormToServer(() => {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                Singleton<UGCCastleEditMgr>.Instance.ExitUGCCastleEdit();
                SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage();
            });
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            Singleton<UGCCastleEditMgr>.Instance.ExitUGCCastleEdit();
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage();
        }
    }

    /// <summary>
    /// Toggles tear-down mode. When already in it, the button exits it, clears the selection and
    /// plays WindowOpen. Otherwise it first leaves tile mode if that is active, then enters
    /// tear-down and plays Windowbackup.
    /// </summary>
    private void BtnTrapRemove_OnClick()
    {
        if (Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.TearDown)
        {
            Singleton<UGCCastleEditMgr>.Instance.ExitTearDownMode();
            ugcBiz.SetCurSelectedTrap(-1);
            mAnimator.Play("WindowOpen");
        }
        else
        {
            if (Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.Tile)
            {
                Singleton<UGCCastleEditMgr>.Instance.ExitTrapTileMode();
            }
            Singleton<UGCCastleEditMgr>.Instance.EnterTearDownMode();
            mAnimator.Play("Windowbackup");

        }
    }

    /// <summary>
    /// 开始编辑
    /// </summary>
    private void OnStartEdit()
    {
        goWin.transform.localScale = Vector3.one;
        int mapId = Singleton<UGCCastleEditMgr>.Instance.MapId;
        int mapLevel = Singleton<UGCCastleEditMgr>.Instance.MapLevel;
        var refData = RefUGCSceneData.GetRefData(mapId, mapLevel);
        // Only indexes present in all three coordinate lists count. For example, counts 3, 3 and 2
        // give 2, so Next shows and Last hides; a count of 1 or 0 hides both arrows.
        int minViewAngle = Mathf.Min(refData.ViewPointX.Count, refData.ViewPointY.Count, refData.ViewPointZ.Count);
        if (minViewAngle > 1)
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

    private void OnTrapChange()
    {
        RefreshTrapCost();
    }

    /// <summary>
    /// Cost comes from the biz, and the limit is the trapCostLimit of the RefFloatIslandRank row
    /// for the FloatIsland building's level. For example, cost 12 with limit 20 reads "12/20".
    /// </summary>
    private void RefreshTrapCost()
    {
        int cost = 0;
        int limit = 0;

        cost = ugcBiz.GetCurrentTrapCost();
        int islandlvl = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).level.Value;
        limit = RefFloatIslandRank.GetRefData(islandlvl).trapCostLimit;

        txtTrapCost.text = StringUtil.StringBuild(cost, "/", limit);
    }

    #region 重载
    /// <summary>
    /// 当Window被打开时触发
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The as-cast gives null when windowBiz is not a UGCBiz; every later use of ugcBiz depends
        // on this assignment.
        ugcBiz = windowBiz as UGCBiz;
        trapArrangeCtrl.InitCtrl(ugcBiz);
        ugcBiz.SetCurSelectedTrap(-1);
        // The text is filled once here because OnTrapChange only runs when a trap event fires.
        RefreshTrapCost();
    }

    public bool OnEscapeClick()
    {
        // The press is handled only when the window is fully Opened; otherwise it returns false,
        // reporting it as not handled.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
