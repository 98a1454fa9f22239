/*
 * Shows a building station's random rewards and the point progress toward the next point level.
 * AddSubscribe takes the window biz as BuildingStationRandomRewardBiz and draws the reward cells.
 * Cells are instantiated from a prefab as needed, kept in rewardCtrlList for reuse, and hidden
 * when there are more cells than rewards. The close button and the tooltip press handlers are
 * attached after open and removed before close.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuildingStationRandomRewardWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goRewardContainer;
    private ScrollRect scrollRect;

    private Text txtPoint;

    private GameObject goToolTip;
    private ImageAction imageActionToolTip;
    private Button btnClose;


    private BuildingStationRandomRewardBiz biz;
    /// <summary>
    /// This pool only grows. Cells are reused on later draws and never destroyed here.
    /// </summary>
    private List<BuildingStationRandomRewardCtrl> rewardCtrlList = new List<BuildingStationRandomRewardCtrl>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goRewardContainer = transform.Find("Go_RandomRewardInfo/Panel_RandomReward/Go_Container").gameObject;
        scrollRect = gameObject.GetChildControl<ScrollRect>("Go_RandomRewardInfo/Panel_RandomReward");

        txtPoint = gameObject.GetChildControl<Text>("Go_RandomRewardInfo/Go_Point/Go_Num/Txt_Now");

        goToolTip = transform.Find("Go_RandomRewardInfo/Go_Point/Go_Tooltip").gameObject;
        imageActionToolTip = gameObject.GetChildControl<ImageAction>("Go_RandomRewardInfo/Go_Point/Go_TooltipTrigger");

        btnClose = gameObject.GetChildControl<Button>("Go_RandomRewardInfo/Btn_Close");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The tooltip starts hidden on every open and only shows while the trigger is pressed.
        HidePointToolTip();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as BuildingStationRandomRewardBiz;

        // Drawing happens here because the biz is only available from this point on.
        InitWindowInfo();
    }
    protected override void OnAfterOpen()
    {
        btnClose.onClick.AddListener(BtnClose_OnClick);
        imageActionToolTip.SetPressEvent(0, ShowPointToolTip, HidePointToolTip);

        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        imageActionToolTip.RemovePressEvent();
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {

        base.OnAfterClose();
    }
    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    void InitWindowInfo()
    {
        DrawReward();

        // The attribute row is looked up by the building id together with its current point level.
        RefBuildingAttribute refBuildingAttribute = RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel);
        // Shows points out of the points needed, for example point 30 and pointNeed 100 gives
        // "30/100".
        txtPoint.text = StringUtil.StringBuild(biz.point,"/",refBuildingAttribute.pointNeed);
    }

    void DrawReward()
    {
        // Normalized position (0,1) is the left edge and the top of the content, so each draw
        // starts at the first reward.
        scrollRect.normalizedPosition = new Vector2(0,1);

        List<BuildingStationBiz.RandomRewardStruct> rewardList = biz.GetRewardList();
        // Makes sure there are at least as many cells as rewards before the loop assigns them.
        LoadCtrl(rewardList.Count);
        for (int i = 0; i < rewardCtrlList.Count; i++)
        {
            if (i < rewardList.Count)
            {
                rewardCtrlList[i].gameObject.SetActive(true);
                // Each reward passes its item, count, unlock flag and unlock level to its cell.
                rewardCtrlList[i].Init(rewardList[i].itemId, rewardList[i].itemCount, rewardList[i].unLocked, rewardList[i].unLockLevel);
            }
            else
            {
                rewardCtrlList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the shortfall is instantiated: with 3 existing cells and 5 needed, 2 new ones are made.
    /// If no cells are missing, the prefab is not loaded at all.
    /// </summary>
    void LoadCtrl(int _count)
    {
        int existingCount = rewardCtrlList.Count;
        int missingCount = _count - existingCount;
        if (missingCount > 0)
        {
            GameObject copyItem =
                Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(
                    "Go_BuildingStationRandomReward", false, true);
            GameObject tempGo = null;
            BuildingStationRandomRewardCtrl tempItemCtrl = null;
            for (int i = 0; i < missingCount; i++)
            {
                tempGo = Instantiate(copyItem) as GameObject;
                tempItemCtrl = tempGo.GetComponent<BuildingStationRandomRewardCtrl>();
                if (tempItemCtrl != null)
                {
                    // The cell goes under the container with zero offset, identity rotation and
                    // unit scale.
                    tempItemCtrl.transform.SetParentEx(goRewardContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                    rewardCtrlList.Add(tempItemCtrl);
                }
            }
        }
    }

    void ShowPointToolTip()
    {
        goToolTip.SetActive(true);
    }

    void HidePointToolTip()
    {
        goToolTip.SetActive(false);
    }

    /// <summary>
    /// Escape closes the window only while it is fully opened, and returns true to mark the key as
    /// handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();

            return true;
        }
        return false;
    }
}
