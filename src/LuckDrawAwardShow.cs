/*
 * Award-show state of the draw state machine. On entry it locks the home camera and 3D UI and
 * opens the result window. It then flies each award effect, one per Action call, from the
 * machine's object to its result slot, waiting for each flight and any hero pause to end. It
 * completes once LuckDrawBehaviorMgr.CardShowEnd is set.
 */
using fsm;
using UnityEngine;

/// <summary>
/// 奖励展示：打开结果窗口，奖励逐个从建筑飞到结果格子里；英雄展示时暂停，玩家确认或再抽一次后结束
/// </summary>
public class LuckDrawAwardShow : LuckDrawState
{
    int showIndex;
    bool flying;
    bool showEnd;

    public LuckDrawAwardShow(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null)
        : base(_fsm, _index, _name, _parent)
    {
    }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
        LuckDrawBehaviorMgr mgr = Singleton<LuckDrawBehaviorMgr>.Instance;
        mgr.CardShowEnd = false;
        mgr.StateMachineRestart = false;
        mgr.awardShowPause = false;
        showIndex = 0;
        flying = false;
        showEnd = false;

        // 抽卡动画期间锁住主城镜头和3D界面
        if (HomeCameraMgr.IsValid())
        {
            HomeCameraMgr.Instance.enabled = false;
        }
        if (SingletonMonoBehaviour<UIRootThreeD>.IsValid())
        {
            CameraManager.Shut3DUICamera();
            SingletonMonoBehaviour<UIRootThreeD>.Instance.ShutUpRaycaster();
        }
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", false);

        // Passes whether the draw used gold, whether it was a ten-draw (the inverse of IsOnce) and
        // the award list.
        LuckDrawResultBiz biz = new LuckDrawResultBiz(mgr.lucdDrawBiz, luckDrawStateMachine.CurrentType == LuckDrawType.gold,
            !luckDrawStateMachine.IsOnce, mgr.AwardItemList);
        Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawResultWin", biz);
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
        LuckDrawBehaviorMgr mgr = Singleton<LuckDrawBehaviorMgr>.Instance;
        // Only one effect flies at a time; the next one starts on a later Action call after the
        // previous callback clears flying.
        if (showEnd || flying || mgr.awardShowPause || mgr.AwardItemList == null)
        {
            return;
        }

        bool oneShot = luckDrawStateMachine.IsOnce;
        if (showIndex < mgr.AwardItemList.Count)
        {
            // 奖励序号从1开始
            showIndex++;
            // Copied into a local so the callback reports the index this flight started with.
            int awardIndex = showIndex;
            flying = true;
            LuckDrawEffectFlyCtrl fly = LuckDrawEffectFlyCtrlMgr.RequireLuckDrawEffectFly();
            fly.transform.position = luckDrawStateMachine.transform.position;
            fly.StartUp(luckDrawStateMachine.CurrentType, mgr.GetLuckDrawEffectEndPos(awardIndex, oneShot), () =>
            {
                flying = false;
                mgr.SingleAwardLightingEffectEnd(awardIndex, oneShot);
            });
        }
        else
        {
            // showIndex now equals the award count, so ten awards end with AwardShowEnd(10,
            // false). showEnd then stops further work until the state is entered again.
            showEnd = true;
            mgr.AwardShowEnd(showIndex, oneShot);
        }
    }

    public override bool Completed()
    {
        return Singleton<LuckDrawBehaviorMgr>.Instance.CardShowEnd;
    }
}
