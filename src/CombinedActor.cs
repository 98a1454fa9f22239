/*
 * Models an actor that can carry a second actor, attached under one of its child transforms. While
 * that part is attached, not broken, and the animator is in a CombinedState, attack and facing
 * calls are forwarded to the part; otherwise the base Actor handles them. SetAssembleActor
 * attaches the part. PartActorDead detaches it and zeroes its HP, which turns Assembled false.
 * When the part's death processing ends, a coroutine waits for DeadGroundHeight to clear and then
 * destroys the part's data.
 */
using System.Collections;
using UnityEngine;

public class CombinedActor : Actor {
    private Actor assembleActor;
    /// <summary>
    /// Cleared on each attach and set by PartActorDead, so a broken part stays referenced but stops
    /// receiving forwarded commands.
    /// </summary>
    private bool __is_part_broken=false;
    /// <summary>
    /// Both Attack overloads never forward these two action ids or 0.
    /// </summary>
    public const int S_ACTION = 9001;
    public const int F_ACTION = 9002;

    public Actor AssembleActor
    {
        get { return assembleActor; }
    }

    protected override void AddComponects()
    {
        this.attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache =UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        UGUITool.AddMissingComponent<ControledActorAI>(transform);
        UGUITool.AddMissingComponent<MobActCtrl>(transform);
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
    }

    public void SetAssembleActor(Actor _actor)
    {
        if (_actor != null)
        {
            assembleActor = _actor;
            // Parents the part to the child named "Dummy001", then resets local rotation and
            // position to snap it onto that child's origin.
            _actor.transform.SetParent(transform.FindChild("Dummy001"));
            _actor.transform.localRotation = Quaternion.identity;
            _actor.transform.localPosition = Vector3.zero;
            _actor.MountPoint = this.MountPoint;
            // The part must already have all four components, or GetComponent returns null and
            // these lines throw.
            _actor.GetComponent<ActorAttackedDeal>().enabled = false;
            _actor.GetComponent<ControledActorAI>().enabled = false;
            _actor.GetComponent<TrailEventController>().enabled = false;
            _actor.GetComponent<CharacterController>().enabled = false;
            _actor.ActorData.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            // The lambda captures _actor and starts the coroutine by name on this CombinedActor,
            // not on the part.
            _actor.OnDeadProcessEnd += () =>
            {
                StartCoroutine("CO_DoDestory", _actor.ActorData);
            };
            _actor.IgnoreUnitCollisions(true);
            __is_part_broken = false;
        }
    }

    private IEnumerator CO_DoDestory(ActorInfo _info)
    {
        // Polls once per frame until the flag is false.
        while (_info.Actor.DeadGroundHeight)
        {
            yield return null;
        }
        _info.Destroy();
    }

    public bool Assembled
    {
        get { return assembleActor != null&&!__is_part_broken; }
    }

    public void PartActorDead()
    {
        if (assembleActor != null)
        {
            // The part is unparented, but assembleActor keeps its reference, so AssembleActor
            // still returns it.
            assembleActor.transform.SetParent(null);
            assembleActor.ActorData.Properties.Set(ActorPropertyType.Hp, 0f,0,0);
            __is_part_broken = true;
        }
    }
	
	public override bool Attack(int _skillId)
	{
		int actionId=actor.GetSkillActionId (_skillId);
        // Example: skill 5 with action id 12 becomes skill 105 on the part's controller. If the
        // action id is 9001, the call goes to base.Attack(5) instead.
        if (Assembled && GetCurrentAnimatorState() is CombinedState && actionId != S_ACTION && actionId != F_ACTION && actionId != 0)
			{
				if(TargetActor!=null)
				{
					return (assembleActor.ActionController as ActorActionCtrl).CastSkill(ActionCmd.Attack(TargetActor.Position,_skillId+100));
				}
				else
				{
                    // With no target, the part aims one unit ahead of this actor.
                    return (assembleActor.ActionController as ActorActionCtrl).CastSkill(ActionCmd.Attack(Position + transform.forward, _skillId+100));
				}
			}

			return base.Attack (_skillId); 
	}

    public void Attack(int _skillId, string _animatorStateName, int _baseLayerActionId)
    {
        int actionId = actor.GetSkillActionId(_skillId);
        // This overload checks only the animator state and the action id, not Assembled.
        if (GetCurrentAnimatorState() is CombinedState && actionId != S_ACTION && actionId != F_ACTION && actionId != 0)
        {
            AssembleActor.Play(_animatorStateName, _baseLayerActionId);
        }
        else
        {
            Play(_animatorStateName, _baseLayerActionId);
        }
    }


	
	public override void ProcessMove()
	{
		// When path finding is on, it replaces base movement entirely.
		if (UsePathFinding)
		{
			PathFindingAI.ProcessMove();
		}
        else
            base.ProcessMove();
	}
	
	public override void FaceDirection(Vector3 direction)
	{
        if (Assembled && GetCurrentAnimatorState() is CombinedState)
			assembleActor.FaceDirection (direction);
		else
            base.FaceDirection(direction); ;
	}
	
	public override void FaceDirectionImmediately(Vector3 direction)
	{
        if (Assembled && GetCurrentAnimatorState() is CombinedState)
			assembleActor.FaceDirectionImmediately (direction);
		else
            base.FaceDirectionImmediately(direction);
	}
}
