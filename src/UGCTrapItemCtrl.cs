/*
 * Drives one trap card in the edit-mode trap bar. InitCtrl binds a trap item and the shared
 * UGCBiz, shows the icon, level and round cost, and subscribes to the selected trap ID. Through
 * that subscription the card rises and shows its frame and info button only while it is the
 * selected one. Clicking toggles the castle editor's tile mode for this trap. Pressing and then
 * dragging upward out of the card instead spawns a building under the pointer and hands it to
 * UGCEditTrapMove. Camera input is switched off while a press lasts and is restored when the
 * gesture ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

public class UGCTrapItemCtrl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
#region Member
    //载入界面的element控制逻辑

    private GameObject mGoSelected;
    private Image mImgTrap;
    private Text mTxtLevel;
    private UGCBiz mUGCBiz;
    private UGCItemTrap mTrapItem;
    /// <summary>
    /// True while the card is raised; PopUp and Reset check it so a spring starts only when the
    /// state really changes.
    /// </summary>
    private bool mUp;
    // 提示按钮
    private Button btnInfo;
    // 信息按钮容器
    private GameObject goButtonInfo;
    // 消耗回合
    private GameObject goCost;
    // 消耗回合数值
    private Text txtCost;
    /// <summary>
    /// Set by OnPointerDown and cleared 0.1 seconds after pointer up; OnPointerExit acts only while
    /// it is set, so moving over the card without pressing does nothing.
    /// </summary>
    private bool isPointerDown;

    /// <summary>
    /// Local Y values the card springs between: -116 at rest and -80 when selected.
    /// </summary>
    private float mOriginalPosY = -116f;
    private float mPopUpPosY = -80f;

    /// <summary>
    /// Disposed on disable, on destroy and at the start of each InitCtrl, so at most one selection
    /// subscription is live.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    #endregion

    #region GUI生命周期
    private void Awake()
    {
        mGoSelected = transform.Find("Go_Selected").gameObject;
        mImgTrap = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        mTxtLevel = UGUITool.GetChildControl<Text>(gameObject, "Img_Levelbase/Txt_Level");
        goButtonInfo = transform.Find("Go_Info").gameObject;
        goCost = transform.Find("Img_RoundNumbase").gameObject;
        txtCost = UGUITool.GetChildControl<Text>(gameObject, "Img_RoundNumbase/Txt_RoundNum");
        btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Info/Btn_Info");
        btnInfo.onClick.AddListener(BtnInfo_OnClick);
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// After this the card no longer follows the selection, and the empty OnEnable does not restore
    /// it, so InitCtrl must run again after re-enabling.
    /// </summary>
    private void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        // Stops any spring still moving the card from an earlier pop-up or reset.
        SpringPosition tempSpring = gameObject.GetComponent<SpringPosition>();
        if (tempSpring != null)
        {
            tempSpring.enabled = false;
        }
    }

    private void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }
    #endregion

    #region 
    public void InitCtrl(UGCItemTrap trapItem, UGCBiz biz)
    {
        mUGCBiz = biz;
        mTrapItem = trapItem;

        ShowTrapInfo();
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(ObservableExtensions.Subscribe<int>(mUGCBiz.mCurSelectedTrap, x => {OnCurSelectedTrapIdChange(x);}));
    }
    #endregion
    public UGCItemTrap GetBindTrapItem()
    {
        return mTrapItem;
    }

    #region private
    private void ShowTrapInfo()
    {
        RefUGCTrap refData = mTrapItem.GetRefData();
        RefIcon.SetSprite(mImgTrap, refData.trapIcon);
        mTxtLevel.text = GameMessage.GetLang("LvKey") + refData.trapLvl.ToString();

        goCost.SetActive(true);
        txtCost.text = refData.trapRound.ToString();
    }

    private void OnCurSelectedTrapIdChange(int id)
    {
        // Every card receives each change; only the card whose item ID matches rises and all
        // others sink, so -1 lowers every card.
        if (id == mTrapItem.GetItemId())
        {
            PopUp();
            mGoSelected.SetActive(true);
            goButtonInfo.SetActive(true);
        }
        else
        {
            Reset();
            mGoSelected.SetActive(false);
            goButtonInfo.SetActive(false);
        }
    }

    private void PopUp()
    {
        // While a guide step is active the card neither moves nor changes mUp, although the frame
        // and info button still switch.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        if (!mUp)
        {
            Vector3 pos = transform.GetComponent<RectTransform>().localPosition;
            SpringPosition.Begin(gameObject, pos.SetY(mPopUpPosY), 0.1f);
            mUp = true;
        }
    }

    private void Reset()
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        if (mUp)
        {
            Vector3 pos = transform.GetComponent<RectTransform>().localPosition;
            SpringPosition.Begin(gameObject, pos.SetY(mOriginalPosY), 0.1f);
            mUp = false;
        }
    }
    #endregion

    #region public

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        // The start point is kept in screen pixels so OnPointerExit can measure the drag
        // direction.
        pointerStartPoint = Input.mousePosition;
        isPointerDown = true;
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
    }

    private Vector3 pointerStartPoint = Vector3.zero;
    private Vector3 pointerEndPoint = Vector3.zero;

    // 鼠标退出按钮
    public void OnPointerExit(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }

        if (!isPointerDown)
        {
            return;
        }

        RefUGCTrap refData = mTrapItem.GetRefData();
        pointerEndPoint = Input.mousePosition;
        Vector3 moveDir = pointerEndPoint - pointerStartPoint;
        // Angle between the drag and screen up, from 0 to 180 degrees. With a threshold of 45, a
        // straight upward drag (0) or one at 30 degrees spawns a trap, while a sideways drag (90)
        // hands control back to the camera. If the key is missing, the default of 0 lets only an
        // exactly vertical drag through.
        float angle = Vector3.Angle(moveDir, Vector3.up);
        if (Mathf.Abs(angle) > RefGeneral.GetFloatValue("UGCEditTrapDragResponseAngle", 0f))
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
            return;
        }

        // Tile mode must be entered first; if the editor refuses, the camera gets its input back
        // and nothing is spawned.
        bool enterTileMode = Singleton<UGCCastleEditMgr>.Instance.EnterTrapTileMode(mTrapItem.GetItemId());
        if (!enterTileMode)
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
            return;
        }

        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
        // Setting -1 deselects and lowers every card while the trap is being dragged.
        mUGCBiz.SetCurSelectedTrap(-1);

        UGCBuilding building = Singleton<UGCCastleEditMgr>.Instance.GetUGCEditBuilding(-1,
                                                refData.tileType, mTrapItem.GetItemId());

        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        Ray ray = CameraManager.UGCCloseUpCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The ray reaches up to 200 units against the ground layers. If nothing is hit, hit.point
        // stays zero and the building is placed at local position (0, 0.3, 0).
        Physics.Raycast(ray, out hit, 200, Layer.GroundMask);
        if (hit.collider != null)
        {
            // The hit point is turned into terrain-local space before it is used as the building's
            // localPosition.
            hit.point = terrain.transform.InverseTransformPoint(hit.point);
        }
        building.transform.localPosition = hit.point + new Vector3(0, 0.3f, 0);

        UGCEditTrapMove bcom = building.AddMissingComponent<UGCEditTrapMove>();
        // UGCEditTrapMove gets a callback that gives camera input back when it is invoked.
        bcom.Init(building, refData.tileType, mTrapItem.GetItemId(), delegate ()
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        }
        );
    }

    // 指针抬起事件
    public void OnPointerUp(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        // The reset runs in a coroutine, so it happens later instead of during this event.
        StartCoroutine(Co_WaitForFrameEnd());
    }

    IEnumerator Co_WaitForFrameEnd()
    {
        // Waits 0.1 seconds. If the editor is in Tile state by then, for example after a drag
        // spawned a trap, camera input stays off and UGCEditTrapMove's callback restores it later.
        yield return new WaitForSeconds(0.1f);
        if (Singleton<UGCCastleEditMgr>.Instance.EditState != UGCEditState.Tile)
        {
                SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        }
        // Because the flag is cleared only here, an exit within 0.1 seconds after release can
        // still count as a drag.
        isPointerDown = false;
    }
    
    // 点击时
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking a card that is not selected tries to enter tile mode and selects the card only
        // if that succeeds. Clicking the selected card exits tile mode instead. The selection
        // sound plays in both cases.
        UGCItemTrap curSelectedTrap = mUGCBiz.GetCurSelectedTrap();
        if (curSelectedTrap == null || curSelectedTrap.GetItemId() != mTrapItem.GetItemId())
        {
            bool enterTileMode = Singleton<UGCCastleEditMgr>.Instance.EnterTrapTileMode(mTrapItem.GetItemId());
            if (enterTileMode)
            {
                mUGCBiz.SetCurSelectedTrap(mTrapItem.GetItemId());
            }
        }
        else
        {
            Singleton<UGCCastleEditMgr>.Instance.ExitTrapTileMode();
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_selectcard");
    }

    private void BtnInfo_OnClick()
    {
        // Opens the info window for this trap's item ID.
        UGCTrapInfoBiz binder = null;
        binder = new UGCTrapInfoBiz(mTrapItem.GetItemId());
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTrapInfoWin", binder);
    }

    #endregion
}
