/*
 * Drives a split copy of an actor that replays its caster's commands after a delay. Init binds the
 * caster, the Actor on this object, an index and the timings. Each forwarding method starts a
 * coroutine that waits delay * index seconds and then applies the same move, facing, attack or
 * animation step to the copy, so copies with higher indexes lag further behind. Update destroys
 * the copy, and clears the caster's split flag and its entry in the caster's split list, once
 * duration has passed or the caster dies. Init must run before Update, because Update reads
 * caster.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BodySplitController : MonoBehaviour
{
    private bool started = false;

    private Actor caster;        //效怔舵【
    private Actor self;             //误セ蛤蛤

    private float duration;     //计四 3.5 铺
    private float start_time;

    private float delay = 0.2f;
    /// <summary>
    /// Multiplies delay. With delay 0.2 and index 2, every forwarded action starts 0.4 seconds
    /// after the caster's.
    /// </summary>
    private int index = 1;
    public List<SyncStruct> SyncList = new List<SyncStruct>();

    /// <summary>
    /// Reset to true by Init, so the first DoRageSkill call after each Init is dropped instead of
    /// forwarded.
    /// </summary>
    private bool __first_skill = true;

    void OnEnable()
    {
        // The started flag keeps this manual Start call from repeating on later enables.
        if (!started)
        {
            Start();
        }
    }

    // Use this for initialization
    void Start()
    {
        started = true;
    }

    //螗乓畿舵【
    public void Init(Actor _caster, int _index,float _delay, float _duration)
    {
        caster = _caster;
        self = GetComponent<Actor>();
        index = _index;
        // Duration is measured from this moment.
        start_time = Time.time;
        delay = _delay;
        duration = _duration;

        __first_skill = true;
    }

    void Update()
    {
        // For example, with Init at time 10 and duration 3.5, the copy is removed on the first
        // frame after time 13.5, or sooner if the caster dies.
        if (Time.time - start_time > duration || caster.ActorData.IsDead())
        {
            // The caster is unregistered before the object is destroyed, so its split list never
            // keeps a destroyed copy.
            caster.isUnderSplit = false;
            caster.Splits.Remove(self);
            Destroy(gameObject);
        }
    }

    public void PushAct(ActionCmd _cmd)
    {
        StartCoroutine(SplitPushAct(_cmd));
    }

    IEnumerator SplitPushAct(ActionCmd _cmd)
    {
        yield return new WaitForSeconds(delay * index);

        self.PushAct(_cmd);
    }

    public void OnMoveInput(Vector3 movement, float speedfactor)
    {
        StartCoroutine(SplitMove(movement,speedfactor));
    }

    IEnumerator SplitMove(Vector3 movement, float speedfactor)
    {
        yield return new WaitForSeconds(delay * index);

        // The caster's tangled state is read after the wait, not when the input was sent.
        if (!caster.UnderControlMgr.HasUnderControl(UnderControl.Tangled))
        {
            self.ProcessInputMove(movement, speedfactor);
        }
        else
        {
            // While the caster is tangled, the copy does not move and only turns to the caster's
            // current facing.
            self.FaceDirection(caster.transform.forward);    //券炒厩だ
        }
    }

    public void FaceDirection(Vector3 _dir)
    {
        // Starting the coroutine by name passes a single argument and allows it to be stopped by
        // name.
        StartCoroutine("SplitFaceDirection",_dir);
    }

    IEnumerator SplitFaceDirection(Vector3 _dir)
    {
        yield return new WaitForSeconds(delay * index);
        self.FaceDirection(_dir);
    }

    public void FaceDirectionImmediately(Vector3 _dir)
    {
        StartCoroutine("SplitFaceDirectionImmediately", _dir);
    }

    IEnumerator SplitFaceDirectionImmediately(Vector3 _dir)
    {
        yield return new WaitForSeconds(delay * index);
        self.FaceDirectionImmediately(_dir);
    }
    public void OnStopMoveInput()
    {
        StartCoroutine("SplitStop");
    }

    IEnumerator SplitStop()
    {
        yield return new WaitForSeconds(delay * index);

        self.StopMove();
    }

    public void DoCommonAttack()
    {
        StartCoroutine("SplitCommonAttack");
    }
    IEnumerator SplitCommonAttack()
    {
        yield return new WaitForSeconds(delay * index);

        // The target is read from caster after the wait, so the copy attacks whatever the caster
        // targets at that moment. With no target, it attacks the point at its own position plus
        // its own direction.
        if(caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, 0));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, 0));
        }
        self.RefreshAct();
    }

    public void CastMobaSkill(int _mobaSkillId)
    {
        StartCoroutine("SplitCastMoboSkill", _mobaSkillId);
    }
    IEnumerator SplitCastMoboSkill(int _mobaSkillId)
    {
        yield return new WaitForSeconds(delay * index);

        // A Stop command is queued ahead of the skill attack.
        self.PushAct(ActionCmd.Stop());
        if (caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, _mobaSkillId));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, _mobaSkillId));
        }
        self.RefreshAct();
    }

    public void DoRageSkill(int _index)
    {
        if (__first_skill)
        {
            __first_skill = false;
            return;
        }
        // Goes through the same coroutine as CastMobaSkill and treats _index as the skill id.
        StartCoroutine("SplitCastMoboSkill", _index);
    }
    IEnumerator SplitRageSkill(int _index)
    {
        yield return new WaitForSeconds(delay * index);

        self.PushAct(ActionCmd.Stop());
        if (caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, _index));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, _index));
        }
        self.RefreshAct();
    }

    public void DoCastSpecialSkill()
    {
    }

    public void ProcessMove()
    {
    }
    IEnumerator SplitProcessMove()
    {
        yield return new WaitForSeconds(delay * index);

        self.ProcessMove();
    }

    public void AnimationBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        StartCoroutine(SplitAnimationBegin(_layer, _stateInfo));
    }

    IEnumerator SplitAnimationBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        yield return new WaitForSeconds(delay * index);

        // Clears the copy's end flag and makes its queued base-layer action current before
        // notifying listeners.
        self.IsTrrigerAnimationEnd = false;
        self.currentAction = self.NextBaseLayerAction;

        // Listeners are called only when at least one is registered.
        if (self.OnAnimationBegin.Count > 0)
            self.OnAnimationBegin.Call(_layer, _stateInfo);
    }

    public void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        StartCoroutine(SplitAnimationStateChange(_layer, _oldStateInfo, _newStateInfo));
    }

    IEnumerator SplitAnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        yield return new WaitForSeconds(delay * index);
        if (self.OnAnimationStateChange.Count > 0)
            self.OnAnimationStateChange.Call(_layer, _oldStateInfo, _newStateInfo);
    }

    public void OnAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        StartCoroutine(SplitAnimationEnd(_layer, _stateInfo));
    }

    IEnumerator SplitAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        yield return new WaitForSeconds(delay * index);

        // When an Idle-tagged state ends, the copy snaps to the caster's position and direction,
        // which resyncs it with the caster.
        if (_stateInfo.IsTag("Idle"))
        {
            self.Position = caster.Position;
            self.Direction = caster.Direction;
        }
    }
}
