/*
 * Draws one building position's button in camp editing from reactive values. InitCtrl binds the
 * position and CampEditBiz, then subscribes to the position's building data, the active trap
 * position list and the current selection. Awake must have cached the image, button, gray effect
 * and selection marker before those callbacks fire. A click starts editing this position unless it
 * is the HQ, an inactive trap slot, or holds a building that is not editable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

public class CampBtnCtrl : MonoBehaviour
{
    private Image mImg;
    private Button mBtn;
    private GameObject mGoSelected;
    private ImageEffect mImageEffect;
    private CampEditBiz mCampEditBiz;
    private UGCBuildingPositionInfo mPosInfo;
    private bool mIsActive = true;
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();

    public void InitCtrl(UGCBuildingPositionInfo posInfo, CampEditBiz biz)
    {
        mPosInfo = posInfo;
        mCampEditBiz = biz;
        // Earlier subscriptions are disposed so a button rebound to a new position stops reacting
        // to the old one.
        for (int index = subscribe.Count - 1; index >= 0; --index)
        {
            subscribe[index].Dispose();
        }
        subscribe.Clear();
        subscribe.Add(mPosInfo.mUGCBuildingData.Subscribe(x => { OnBuildingDataChange(x); }));
        subscribe.Add(mCampEditBiz.mActiveTrapPosList.Subscribe(x => { OnActiveTrapPosListChange(x); }));
        subscribe.Add(mCampEditBiz.mCurSelectedPosInfo.Subscribe(x => { OnCurPosInfoSelected(x); }));
    }
    void Awake()
    {
        mImg = UGUITool.GetChildControl<Image>(gameObject, "Img_Add");
        mBtn = GetComponent<Button>();
        mImageEffect = UGUITool.GetChildControl<ImageEffect>(gameObject, "Img_Add");
        mGoSelected = transform.Find("Img_Selected").gameObject;
    }
    void OnEnable()
    {
        // The listener is added on enable and every listener is removed on disable, so re-enabling
        // does not stack handlers.
        mBtn.onClick.AddListener(BtnEdit_OnClick);
    }
    void OnDisable()
    {
        mBtn.onClick.RemoveAllListeners();
    }
    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }
    private void OnBuildingDataChange(UGCBuildingData buildingData)
    {
        // An empty position shows its emptyIcon at iconScale. A barrack, HQ or trap shows the icon
        // for its class and level at scale 1, and any other build type keeps the empty icon at
        // scale 1.
        string icon = RefPositionForUGC.GetRefData(mPosInfo.mPosId).emptyIcon;
        float scale = RefPositionForUGC.GetRefData(mPosInfo.mPosId).iconScale;
        if (buildingData != null)
        {
            if (buildingData.mBuildType == BuildType.barrack || buildingData.mBuildType == BuildType.HQ)
            {
                RefBarrackForUGC barrackRef = RefBarrackForUGC.GetRefBarrackForUGCByType(buildingData.mBuildingClass, buildingData.mLevel.Value);
                icon = barrackRef.barrackIcon;
            }
            else if (buildingData.mBuildType == BuildType.trap)
            {
                RefTrapForUGC trapRef = RefTrapForUGC.GetRefTrapForUGCByType(buildingData.mBuildingClass, buildingData.mLevel.Value);
                icon = trapRef.trapIcon;
            }
            mImg.transform.localScale = Vector3.one;
        }
        else
        {
            mImg.transform.localScale = Vector3.one * scale;
        }
        RefIcon.SetSprite(mImg, icon);
    }
    private void BtnEdit_OnClick()
    {
        RefPositionForUGC refPos = RefPositionForUGC.GetRefData(mPosInfo.mPosId);
        if (refPos.buildType == BuildType.HQ)
        {
            return;
        }
        // mIsActive becomes false only in OnActiveTrapPosListChange, for a trap position missing
        // from the active list.
        if (mIsActive == false)
        {
            GameMessage.TipsMessage("请先编辑兵营！");
            return;
        }        
        var data = mPosInfo.mUGCBuildingData.Value;
        if (data != null)
        {
            // An occupied position goes on to editing only if its data is an EditableUGCBuilding;
            // an empty position goes straight to editing.
            if (!(data is EditableUGCBuilding))
            {
                return;
            }
        }
        mCampEditBiz.StartEditCamp(mPosInfo);
    }
    private void OnActiveTrapPosListChange(List<int> activePosList)
    {
        if (mPosInfo.mBuildType != BuildType.trap)
        {
            return;
        }
        // Trap positions missing from the active list are grayed out and blocked from editing;
        // other build types ignore the list.
        if (activePosList.IndexOf(mPosInfo.mPosId) == -1)
        {
            mImageEffect.BeginGray();
            mIsActive = false;
        }
        else
        {
            mImageEffect.EndGray();
            mIsActive = true;
        }
    }
    private void OnCurPosInfoSelected(UGCBuildingPositionInfo posInfo)
    {
        // Only the button whose position equals the current selection shows the selected marker.
        if (mPosInfo.Equals(posInfo))
        {
            mGoSelected.SetActive(true);
        }
        else
        {
            mGoSelected.SetActive(false);
        }
    }
}
