/*
 * Extends the building upgrade window with two panels. One shows the point level limits now and
 * after the upgrade, with a tooltip on press; the other shows four station slots marked by state.
 * The nested PointLevel helper binds its own children once in OnInitGUI and hides its tooltip on
 * each open. Each time the base class calls UpdateUpGradeInfo, both panels are redrawn from the
 * biz's current and next rank data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class GeneralBuildingUpgradeWin : BuildingUpGradeWin
{
    public class PointLevel
    {
        GameObject parent;
        Text txtCurrentLevel;
        Text txtNextLevel;

        ImageAction imageAction;
        GameObject goToolTip;

        /// <summary>
        /// Must run before any other PointLevel call, since the other calls use the controls found
        /// here; ShowToolTip and HideToolTip are handed to the trigger's press event.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.txtCurrentLevel = UGUITool.GetChildControl<Text>(parent, "Text_LimitNow");
            this.txtNextLevel = UGUITool.GetChildControl<Text>(parent, "Text_LimitNext");
            this.imageAction = UGUITool.GetChildControl<ImageAction>(parent, "Go_TooltipTrigger");
            this.goToolTip = parent.transform.Find("Go_Tooltip").gameObject;

            imageAction.SetPressEvent(0f, ShowToolTip, HideToolTip);
        }
        /// <summary>
        /// Hides the tooltip so a reopened window starts with it hidden.
        /// </summary>
        public void DoOnPreOpen()
        {
            goToolTip.SetActive(false);
        }
        public void DrawPointLevel(int _currentLevel, int _nextLevel)
        {
            // Both labels use the same localized LvKey template filled with the level number.
            txtCurrentLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _currentLevel);
            txtNextLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _nextLevel);
        }
        void ShowToolTip()
        {
            goToolTip.SetActive(true);
        }
        void HideToolTip()
        {
            goToolTip.SetActive(false);
        }
    }

    BuildingStationInfoCtrl stationInfoCtrl;
    PointLevel pointLevel;
    Image imgProduce;
    Text txtProduceDes;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        stationInfoCtrl = UGUITool.GetChildControl<BuildingStationInfoCtrl>(gameObject, "Go_info/Go_FunctionInfo/BuildingStationInfoCtrl");
        imgProduce = UGUITool.GetChildControl<Image>(gameObject, "Go_info/Go_Resouce/Img_Resouce");
        txtProduceDes = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_Resouce/Text_Des");

        pointLevel = new PointLevel();
        pointLevel.BindController(transform.Find("Go_info/Go_Point").gameObject);
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        pointLevel.DoOnPreOpen();
    }

    GeneralBuildingUpgradeBiz biz;
    protected override void AddSubscribe()
    {
        // biz is assigned before the base call, and the overrides below read it.
        this.biz = windowBiz as GeneralBuildingUpgradeBiz;
        base.AddSubscribe();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void UpdateUpGradeInfo()
    {
        base.UpdateUpGradeInfo();

        RefreshRewardDescription();
        RefreshStationSlot();
    }
    void RefreshRewardDescription()
    {
        int selfLevel = biz.buildingData.point;
        int currentLevel = biz.rankInfo.PointLevelLimit;
        int nextLevel = biz.nextRankInfo.PointLevelLimit;
        pointLevel.DrawPointLevel(currentLevel, nextLevel);

        // IconVisable decides whether the produce icon and its localized earnings text are shown
        // at all.
        if (biz.buildingInfo.IconVisable)
        {
            imgProduce.gameObject.SetActive(true);
            txtProduceDes.gameObject.SetActive(true);

            RefIcon.SetSprite(imgProduce, biz.buildingInfo.CapacityIcon);
            txtProduceDes.text = GameMessage.GetLang(biz.buildingInfo.StationEarningsTip);
        }
        else
        {
            imgProduce.gameObject.SetActive(false);
            txtProduceDes.gameObject.SetActive(false);
        }
    }
    void RefreshStationSlot()
    {
        // Slot i is UnStation below the current housing space, NextLevelUnLock below the next one,
        // and Lock otherwise; current 1 and next 3 give UnStation, NextLevelUnLock,
        // NextLevelUnLock, Lock. Only four slots exist, so larger values change nothing past the
        // fourth.
        BuildingStationInfoCtrl.State[] states = new BuildingStationInfoCtrl.State[4];
        int currentLevel = biz.rankInfo.HousingSpace;
        int nextLevel = biz.nextRankInfo.HousingSpace;
        for (int idx = 0; idx < states.Length; idx++)
        {
            if (idx < currentLevel)
            {
                states[idx] = BuildingStationInfoCtrl.State.UnStation;
            }
            else if (idx < nextLevel)
            {
                states[idx] = BuildingStationInfoCtrl.State.NextLevelUnLock;
            }
            else
            {
                states[idx] = BuildingStationInfoCtrl.State.Lock;
            }
        }
        stationInfoCtrl.SetState(states);
    }
}
