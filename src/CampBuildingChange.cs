/*
 * Shows a popup for the camp position being edited, with unload, change and, for barracks, hero
 * station actions that are passed to CampEditBiz. OnInitGUI must find the buttons before the
 * object is enabled, because OnEnable attaches click handlers to them and OnDisable removes all
 * listeners. InitCtrl binds the biz and position and chooses which station buttons appear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampBuildingChange : MonoBehaviour
{
    private Button mBtnMask;
    private Button mBtnUnload;
    private Button mBtnChange;
    private Button mBtnStation;
    private Button mBtnDemount;
    private CampEditBiz mCampEditBiz;
    private UGCBuildingPositionInfo mBindPosInfo;
    public void OnInitGUI()
    {
        mBtnMask = UGUITool.GetChildControl<Button>(gameObject, "Img_mask");
        mBtnUnload = UGUITool.GetChildControl<Button>(gameObject, "Btn_UnLoad");
        mBtnChange = UGUITool.GetChildControl<Button>(gameObject, "Btn_Change");
        mBtnStation = UGUITool.GetChildControl<Button>(gameObject, "Btn_Station");
        mBtnDemount = UGUITool.GetChildControl<Button>(gameObject, "Btn_Demount");
    }
    public void InitCtrl(CampEditBiz campEditBiz, UGCBuildingPositionInfo posInfo)
    {
        mCampEditBiz = campEditBiz;
        mBindPosInfo = posInfo;
        mBtnStation.gameObject.SetActive(false);
        mBtnDemount.gameObject.SetActive(false);
        // Both station buttons start hidden, so only barracks show them. The station button
        // appears for every barrack, and the demount button appears only when a hero id other than
        // 0 is stationed.
        if (mBindPosInfo.mBuildType == BuildType.barrack)
        {
            UGCBarrackItem bInfo = posInfo as UGCBarrackItem;
            if (bInfo.mStationHeroId.Value == 0)
            {
                mBtnStation.gameObject.SetActive(true);
            }
            else
            {
                mBtnStation.gameObject.SetActive(true);
                mBtnDemount.gameObject.SetActive(true);
            }
        }
    }
    void OnEnable()
    {
        mBtnMask.onClick.AddListener(BtnMask_OnClick);
        mBtnUnload.onClick.AddListener(BtnUnload_OnClick);
        mBtnChange.onClick.AddListener(BtnChange_OnClick);
        mBtnStation.onClick.AddListener(BtnStation_OnClick);
        mBtnDemount.onClick.AddListener(BtnCancelStation_OnClick);
    }
    void OnDisable()
    {
        mBtnMask.onClick.RemoveAllListeners();
        mBtnUnload.onClick.RemoveAllListeners();
        mBtnChange.onClick.RemoveAllListeners();
        mBtnStation.onClick.RemoveAllListeners();
        mBtnDemount.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Tapping the mask ends editing without changing anything.
    /// </summary>
    void BtnMask_OnClick()
    {
        mCampEditBiz.EndEditCamp();
    }
    void BtnUnload_OnClick()
    {
        // Unload removes the building and then ends editing, whereas change switches the frame and
        // keeps editing open.
        mCampEditBiz.UnEquipBuilding();
        mCampEditBiz.EndEditCamp();
    }
    void BtnChange_OnClick()
    {
        mCampEditBiz.SwitchFrame();
    }
    void BtnStation_OnClick()
    {
        // The candidate window receives the biz as its open argument.
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCandidateWin", mCampEditBiz);
    }
    void BtnCancelStation_OnClick()
    {
        mCampEditBiz.CancelStationHero();
    }
}
