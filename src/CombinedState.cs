/*
 * Body state for a combined form. Entering it stops the actor and, outside online play, hands the
 * actor to AI. Every skill, input and animation callback it implements does nothing or returns
 * false.
 */
using UnityEngine;
using fsm;
using System;

/// <summary>
/// 合体技状态
/// </summary>
public class CombinedState : AnimatorState,ICatGameInputHandler, INormalAttackHandler, ISkillHandler, IRageSkillHandler, ITeamSkillHandler,ISpecialSkillHandler, ISkillInputHandler, IAnimationEventHandler
{
    public CombinedState(EActorBodyState _bodyState,Actor _actor, fsm.State _parent,System.Func<bool> _onCheck) : base(_bodyState, _actor, _parent, _onCheck) { }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);

        // AI is turned on only in non-online play and only when it is off. Online play leaves
        // control as it is.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && !actorCache.AI.enabled)
        {
            actorCache.EnableAIControl(true);
        }
        // A stop command is queued on every entry, after the AI check, so the actor halts as the
        // state begins.
        actorCache.PushAct(ActionCmd.Stop());
        CatDebugger.Log("进入螃蟹的炮塔状态");
		
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
    }

    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);
        CatDebugger.Log("退出螃蟹的炮塔状态");
    }

    #region myRegion
    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {

    }

    public void OnSkillEnd()
    {

    }

    public void StartRecordingPlay()
    {

    }

    public void EndRecordingPlay()
    {
        
    }
    #endregion


    public bool OnNormalAttackInput()
    {
        return false;
    }

    public bool OnSkillInput(int _index)
    {
        return false;
    }

    public bool OnRageSkillInput(int _index)
    {
        return false;
    }

    public bool OnTeamSkillInput()
    {
        return false;
    }

    public bool OnSpecialSkillInput()
    {
        return false;
    }

}
