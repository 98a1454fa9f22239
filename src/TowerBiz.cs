/*
 * Fronts the tower feature over the ITowerModel held by PersistentMgr. It exposes tier infos,
 * progress, reset count, results and reward info, and forwards reset, sweep and star-reward
 * requests with their UI callbacks. It tracks the current tier in a reactive property and a static
 * mirror. The static OpenTowerWin requests tower info, preloads the four floor effects the first
 * time, and on success closes several windows before opening the tower window with a fresh
 * TowerBiz. After a reconnect it clears any pending star claim and requests the info again, and
 * RefreshInfo then moves the current tier to the highest progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TowerBiz:CatBizBase{

	private ITowerModel towerModel;
    //当前选择的层数信息
    private TowerTierInfo currentTowerInfo;
    //进度Id
    public UniRx.ReactiveProperty<ushort> CurrentProgressTowerId;
    /// <summary>
    /// Static mirror of the last accepted SetCurrentTier, shared across every TowerBiz.
    /// </summary>
    public static int CurrentTowerId;
  
    //星星数量，请求领取星星奖励数量
    private int requestPaddingStarNum = 0;

    public TowerBiz()
    {
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        CurrentProgressTowerId = new UniRx.ReactiveProperty<ushort>(0);
        
    }
    //首页最后一个通关的，没有选中
    public static string passEffect = "E_UI_Tower_1";
    //首页最后一个通关的，已经选中
    public static string passEffectSelect = "E_UI_Tower_2";
    //首页第一个，没有通关的,没有选中
    public static string unPassEffect = "E_UI_Tower_3";
    //首页第一个，没有通关的,已经选中
    public static string unPassEffectSelect = "E_UI_Tower_4";


    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        requestPaddingStarNum = 0;

        // RefreshInfo runs as the callback, so the current tier follows the refreshed progress.
        towerModel.RequestTowerInfo(RefreshInfo);
    }

    public TowerTierInfo[] TowerTierInfos
    {
        get { return towerModel.GetTowerTierInfos(); }
    }


    //最新的层
    public int GetMaxTower
    {
        get { return towerModel.GetMaxProgressTier(); }
    }

    public int TowerResetTimes
    {
        get { return towerModel.GetResetCount(); }
    }


    public List<TowerResulInfo> TowerResulInfoList
    {
        get { return towerModel.GetTowerResulInfoList(); }
    }



    public bool IsCanSweep()
    {
        TowerTierInfo[] tti = towerModel.GetTowerTierInfos();
        // Skips the first and last entries, the base and top, and reports true when any floor's
        // best rating beats its current one, such as 3 against 1. The model's sweep flag is
        // updated either way.
        for (int i = 1; i < tti.Length - 1; i++)
        {
            if (tti[i].historystar > tti[i].star)
            {
                towerModel.TowerSweepFlag.Value = true;
                return true;
            }
        }
        towerModel.TowerSweepFlag.Value = false;
        return false;
    }

    public void ResetChallenge(System.Action<bool> _UI_CallBack)
    {
        towerModel.TowerRequireReset(_UI_CallBack);
    }

    public void TowerSweep(System.Action<bool> _UI_CallBack)
    {
        towerModel.TowerRequireSweep(_UI_CallBack);
    }
    
    public void RefreshInfo(bool _ok = true)
    {
        if (_ok)
        {
            int pTier = towerModel.GetMaxProgressTier();
            // SetCurrentTier ignores 0 and ids above RefTower.Tiers, so those progress values
            // leave the current tier unchanged.
            SetCurrentTier(pTier);
        }
    }

    public void GainDailyTowerIcon()
    {
        int diamond = towerModel.GainDailyReward();
        if (diamond > 0)
        {
            string format = GameMessage.GetLang("TowerDailyReward");
            GameMessage.TipsMessage(string.Format(format, diamond), 200f, 1f);
        }
    }

    public TowerTierInfo GetTowerTierInfo(ushort _towerId)
    {
        // A ushort is never negative; ids above RefTower.Tiers or above 255 return null.
        if (_towerId < 0 || _towerId > RefTower.Tiers || _towerId > Byte.MaxValue)
        {
            return null;
        }
        TowerTierInfo tti = null;
        TowerTierInfo[] ttiT = towerModel.GetTowerTierInfos();
        // Returns null when the model has no tier array.
        if (ttiT != null)
        {
            tti = ttiT[_towerId];
        }
        return tti;
    }

    public UInt16 GetTotalStars()
    {
        return towerModel.TotalStars;
    }

    public UInt32 GetTotalPower()
    {
        return 9999;
    }

    public void SetCurrentTier(int _towerId)
    {
        // Ids outside 1 to RefTower.Tiers are ignored, so the base id 0 leaves both the property
        // and the static unchanged.
        if (_towerId > 0 && _towerId <= RefTower.Tiers)
        {
            CurrentProgressTowerId.Value = (ushort)_towerId;
            CurrentTowerId = _towerId;
        }
    }
    
    //进度宝开请求回调界面
    public void TowerQueryStarRewards(System.Action<bool> _UI_CallBack)
    {
        System.Action<bool> action = ResponseStarReward;
        // The delegates run in the order added, so ResponseStarReward runs before the UI callback.
        action += _UI_CallBack;
        towerModel.TowerQueryStarRewards(action);

    }

    void ResponseStarReward(bool _ok)
    {
    }
    //返回进度宝信息
    public StarRewardInfo GetRewardInfoByIndex(int _index)
    {
        return towerModel.GetRewardInfoByIndex(_index);
    }
    //发送获得进度宝的请求
    public void TowerQueryGainStarReward(ushort _starNum, System.Action<bool> _UI_CallBack)
	{
        // Refuses a new claim while one is pending, which keeps a second tap from sending a
        // duplicate request.
        if (requestPaddingStarNum != 0)
        {
            CatDebugger.LogError("正在领取...");
            return;
        }
        requestPaddingStarNum = _starNum;
        ITowerModel towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
		// GainStarReward clears the pending flag before the UI callback runs.
		System.Action<bool> action = GainStarReward;
		action += _UI_CallBack;
		towerModel.TowerQueryGainStarReward (_starNum, action);
	}

    //这时候显示到元素塔界面了
	void GainStarReward(bool _ok)
	{
        if (_ok)
        {
            requestPaddingStarNum = 0;
        }
            
    }

    /// <summary>
    /// Static and never cleared, so the effect preload runs once per process however many times the
    /// window opens.
    /// </summary>
    private static bool flag = false;
    public static void OpenTowerWin()
    {
        ITowerModel towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        towerModel.RequestTowerInfo(RequestTowerInfoOk);
        if (!flag)
        {
            // Preloads the effects on a coroutine host because a static method has no
            // MonoBehaviour of its own.
            SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(PreLoadTowerEffect());
            flag = true;
        }

    }

    /// <summary>
    /// Preloads one effect per frame, with counts of 1, 5, 1 and 1; the unselected passed effect
    /// gets five.
    /// </summary>
    static System.Collections.IEnumerator PreLoadTowerEffect()
    {
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(TowerBiz.unPassEffectSelect, 1);
       

        yield return null;

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(TowerBiz.passEffect, 5);
        

        yield return null;

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(TowerBiz.passEffectSelect, 1);


        yield return null;

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(TowerBiz.unPassEffect, 1);
       

        yield return null;
    }

    private static void RequestTowerInfoOk(bool _ok)
    {
        // On failure nothing is closed and the tower window is not opened.
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin",true);
            Singleton<UIWindowController>.Instance.CloseWindow("RuneOperationWin",true);
            Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin",true); 
            Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin",true);
            Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", true);
            TowerBiz tmb = new TowerBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, tmb, null);
        }
    }

    //Tower主线是否解锁
    public static bool TowerUnlock()
    {
        // Compares the team level with the requirement of function-open entry 35.
        return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(35).TeamLevelNeed;
    }
}

/// <summary>
/// Tower层数信息
/// </summary>
public class TowerTierInfo
{
    /// <summary>
    /// ID
    /// </summary>
    public ushort id = 0;
    /// <summary>
    /// 本次通关评星
    /// </summary>
    public ushort star = 0;
    /// <summary>
    /// 历史通关评星
    /// </summary>
    public ushort historystar = 0;
    /// <summary>
    /// 是否解锁
    /// </summary>
    public bool inLock=false;
    
    /// <summary>
    /// 能进入的推图的表
    /// </summary>
    public RefTower refTower = null;   
    
}
/// <summary>
/// Pairs a tier id and its rating with the items gained, as the model's result list returns them.
/// </summary>
public struct TowerResulInfo
{
    public int id;
    public int star;
    public NetClient.GainItemBatch item;
    public TowerResulInfo(int _id, int _star, NetClient.GainItemBatch _item)
    {
        this.id = _id;
        this.star = _star;
        this.item = _item;
    }
}

/*星星宝箱奖励*/
public class StarRewardInfo
{
    public int starNum;
    /// <summary>
    /// Whether this star threshold's reward has already been claimed.
    /// </summary>
    public bool gained;
    public RefTowerStarReward refTowerStarReward;
}
