/*
 * Scene controller for the hero hall. Init finds the summon effect mount point and subscribes to
 * the gold and diamond free-draw flags. A lucky-draw bubble is shown while either draw is free and
 * removed when neither is. View plays an activity cloud effect when MainStage reports a new hero,
 * StopView and OnDestroy stop that effect, and OnDestroy also disposes the flag subscriptions.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class HeroHallController : BuildingController
{
    //属性

    private Transform activityHeroEffectMountPoint = null;

    LuckDrawData luckDrawData;

    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    //方法
    public override void Init(BuildingBase _buildingBiz)
    {
        base.Init(_buildingBiz);
        // The ?? keeps a mount point found by an earlier Init. Transform.Find returns null when
        // the path is missing, which is why every later use checks for null.
        activityHeroEffectMountPoint = activityHeroEffectMountPoint ?? transform.Find("SummonPool/MountPoint");
        var data = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        luckDrawData = data.GetLuckDrawData();
        // UniRx pushes each flag's current value on subscribe, so the bubble is set correctly
        // during Init. Each Init call adds two more subscriptions to the list.
        subscribe.Add(luckDrawData.IsGoldFree.Subscribe(x => OnGoldLuckDrawFreeChange(x)));
        subscribe.Add(luckDrawData.IsDiaFree.Subscribe(x => OnDiamondLuckDrawFreeChange(x)));
    }
    public override void View(System.Action _callBack)
    {
        base.View(_callBack);
        if (activityHeroEffectMountPoint != null && MainStage.IsNotifyNewHero)
            Singleton<SFXPlay>.Instance.Play(activityHeroEffectMountPoint.gameObject, "E_Chouka_ActivityStatue_Cloud_01");
    }
    public override void StopView(System.Action _callBack)
    {
        base.StopView(_callBack);
        if (activityHeroEffectMountPoint != null)
            Singleton<SFXPlay>.Instance.Stop(activityHeroEffectMountPoint.gameObject);
    }

    protected override void OnDestroy()
    {
        if (activityHeroEffectMountPoint != null)
            Singleton<SFXPlay>.Instance.Stop(activityHeroEffectMountPoint.gameObject);
        // The subscriptions are disposed before base.OnDestroy, so no flag change reaches this
        // controller during teardown.
        UGUITool.DisposeSubscribeList(subscribe);
        base.OnDestroy();
    }

    private void ShowLuckDrawBubble()
    {
        CreatBubble(BuildingBubble.LuckDraw);
    }

    private void StopLuckDrawBubble()
    {
        DestroyBubble(BuildingBubble.LuckDraw);
    }

    private void OnGoldLuckDrawFreeChange(bool _value)
    {
        // The bubble stays while either flag is true: gold false with diamond true still shows it.
        // The diamond handler below applies the same rule the other way round.
        if (_value == false && luckDrawData.IsDiaFree.Value == false)
        {
            StopLuckDrawBubble();
        }
        else
        {
            ShowLuckDrawBubble();
        }
    }

    private void OnDiamondLuckDrawFreeChange(bool _value)
    {
        if (_value == false && luckDrawData.IsGoldFree.Value == false)
        {
            StopLuckDrawBubble();
        }
        else
        {
            ShowLuckDrawBubble();
        }
    }
}
