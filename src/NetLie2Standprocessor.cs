/*
 * Plays a networked stand-up within the control time the server has left. EnterState takes that
 * time and speeds the animator so the stand-up clip fits inside it. DoAction counts the time down
 * each frame and plays idle when it runs out, unless the actor is dead. DoExit restores normal
 * speed.
 */
using UnityEngine;
/// <summary>
/// 网络起身状态：起身动作的速度按服务器剩下的控制时间缩放，时间到了回到待机。
/// </summary>
public class NetLie2Standprocessor : AttackedDealProcessorBase
{
    float f_controlDuration = 0f;//剩余控制时长
    float f_StandUp_20_speed = 1f;

    public NetLie2Standprocessor()
    {

    }

    #region 继承

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Lie2Stand, true);
        SyncGroundHeight = true;
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.AnimatorSpeed = f_StandUp_20_speed;
        f_controlDuration -= Time.deltaTime;
        // The small threshold treats float leftovers near zero as time up.
        if (f_controlDuration <= 0.00001f)
        {
            if (!ActorCache.IsDead)
                ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1f;
        f_controlDuration = 0f;
        f_StandUp_20_speed = 1f;
    }
    #endregion

    /// <summary>
    /// 倒地状态把剩余的控制时间交过来，起身动作在这段时间里播完。
    /// </summary>
    public void EnterState(float _controlDuration)
    {
        f_controlDuration = _controlDuration;
        f_StandUp_20_speed = 1f;
        float l_StandUp = ActorCache.AttackedAnimInfo.StandUp_20;
        if (_controlDuration > 0.00001f && l_StandUp > 0.00001f)
            f_StandUp_20_speed = l_StandUp / _controlDuration;
        ActorCache.AnimatorSpeed = f_StandUp_20_speed;
    }
}
