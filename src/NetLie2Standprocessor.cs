using UnityEngine;
/// <summary>
/// Networked stand-up. It keeps the actor on the ground like Lie2Standprocessor, and when the lie
/// state hands over the control time left by the server, the actor returns to idle once that time
/// has run out.
/// </summary>
public class NetLie2Standprocessor : AttackedDealProcessorBase
{
    float f_controlDuration = 0f;//剩余控制时长

    public NetLie2Standprocessor()
    {

    }

    /// <summary>
    /// 倒地结束时调用，传入剩余的控制时长
    /// </summary>
    public void EnterState(float _controlDuration)
    {
        f_controlDuration = _controlDuration;
    }

    #region 继承

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Lie2Stand, true);
        SyncGroundHeight = true;
    }

    public override void DoAction(AnimatorState _state)
    {
        if (f_controlDuration > 0f)
        {
            f_controlDuration -= Time.deltaTime;
            if (f_controlDuration <= 0.00001f)
            {
                ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            }
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        f_controlDuration = 0f;
    }
    #endregion
}
