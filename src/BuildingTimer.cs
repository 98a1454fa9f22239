/*
 * Advances building upgrade and station countdowns, plus the two free-draw countdowns, about once
 * per second. Init caches the city and draw data interfaces and hooks UpdateCallBack into
 * GameTimer, and UnInit unhooks it. Init must run before the first update, because the handlers
 * read the cached interfaces. Frame deltas only decide when a tick happens. The time subtracted is
 * wall-clock time since the previous tick, and the same value feeds the building pass and then the
 * draw pass.
 */
using System;
using System.Collections.Generic;

public class BuildingTimer : Singleton<BuildingTimer>
{
    private const float CLOCK_INTERVAL = 1f;

    private List<BuildingData> buildingDataList = new List<BuildingData>();
    /// <summary>
    /// Wall-clock time of the previous tick, set in Init and then on every tick.
    /// </summary>
    private DateTime lastTime;//上一次计时时间


    private float deltaTime; // 经过的秒数
    private IMainCityData iMainCityData;
    private ILuckDrawData iLuckDrawData;
    /// <summary>
    /// Frame time accumulated since the last tick; it only gates ticks.
    /// </summary>
    private float timer = 0f;

    public BuildingTimer()
    {
    }

    public void Init()
    {
        lastTime = DateTime.Now;
        iMainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        iLuckDrawData = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);

    }

    public void UnInit()
    {
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
    }

    private void UpdateCallBack(float _deltaTime)
    {
        // The tick waits until at least CLOCK_INTERVAL of frame time has built up. Resetting to 0
        // drops any overshoot, but no time is lost, since the elapsed value comes from the clock.
        timer += _deltaTime;
        if (timer < CLOCK_INTERVAL)
            return;

        timer = 0;
        // Using the real clock means that when updates stall, say 2.5 s between ticks, all 2.5 s
        // are subtracted at once.
        deltaTime = (float)(DateTime.Now - lastTime).TotalSeconds;
        lastTime = DateTime.Now;

        BuildingBaseFunctionTimer(deltaTime);
        LuckDrawTimer(deltaTime);
    }

    // 处理建筑相关逻辑
    private void BuildingBaseFunctionTimer(float _deltime)
    {
        BuildingData tmpBuildingData = null;
        // The list is fetched again on every tick, so buildings added since the last tick are
        // included.
        buildingDataList = iMainCityData.GetAllBuildingData();

        float remaintime = 0;
        for (int i = 0; i < buildingDataList.Count; i++)
        {
            tmpBuildingData = buildingDataList[i];
            if (tmpBuildingData.upGradeRemainTime.Value > 0)
            {
                remaintime = tmpBuildingData.upGradeRemainTime.Value;
                // The stored value is an int, so the new time is rounded: 10 - 1.4 = 8.6 becomes
                // 9. A value already at or below zero skips this branch, so completion fires once.
                tmpBuildingData.upGradeRemainTime.Value = UnityEngine.Mathf.RoundToInt(remaintime - _deltime);
                if (tmpBuildingData.upGradeRemainTime.Value <= 0)
                {
                    // When the timer reaches zero, the level goes up by one and the
                    // upgrade-complete message is broadcast with the building id.
                    tmpBuildingData.level.Value++;
                    MsgSender.SendMsg(SendType.BuildingUpgradeComplete, tmpBuildingData.buildingId);
                }
            }

            if (tmpBuildingData.stationReduceTime > 0)
            {
                remaintime = tmpBuildingData.stationReduceTime;
                tmpBuildingData.stationReduceTime = UnityEngine.Mathf.RoundToInt(remaintime - _deltime);
                if (tmpBuildingData.stationReduceTime <= 0)
                {
                    // The station becomes ready to collect once its countdown runs out.
                    tmpBuildingData.stationState = BuildingStationState.Award;
                }
            }
        }
    }

    //处理抽卡相关逻辑
    private void LuckDrawTimer(float _deltime)
    {
        LuckDrawData luckdrawData = iLuckDrawData.GetLuckDrawData();
        if (luckdrawData.GoldDrawFreeRemainTime > 0)
        {
            // Only positive times are reduced, so the value can end slightly below zero and then
            // stays there.
            luckdrawData.GoldDrawFreeRemainTime -= _deltime;
        }

        if (luckdrawData.DiaDrawFreeRemainTime > 0)
        {
            luckdrawData.DiaDrawFreeRemainTime -= _deltime;
        }

    }

}
