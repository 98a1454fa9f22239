/*
 * Adds hurt and death handling on top of the base action object, using the same integer action
 * parameter on the animator. Attacks and death are requested by writing an action id into that
 * parameter, and the animator's own transitions then play the state. Animator parameter and state
 * hashes are computed once in the initialization hook. Destruction clears and destroys the action
 * controller before the base teardown runs.
 */
using UnityEngine;
public class ActionObj : BaseActionObj
{
    public const string AnimationStateTag_Attack = "Attack";
    public delegate void DeadProcessEndHandler();
    protected int deadParamterHash;
    protected int attackCompleteParamterHash;
    protected int specialSkillStateParamterHash;
    protected int baseLayer_HurtHash;
    protected int baseLayer_DeadHash;
    protected int baseLayer_AnyStateToHurt_Hash;
    protected int baseLayer_AnyStateToDead_Hash;
    protected int baseLayer_HurtToIdle_Hash;
    protected int hitDirX_Hash;
    protected int hitDirY_Hash;
    public DeadProcessEndHandler OnDeadProcessEnd;
    public ActionCallBack OnDeadProcessEndCallBack = new ActionCallBack();
    /// <summary>
    /// IdleState is 0 and RunState is 1 in the base class, so HurtState is 2 and DeadState is 3,
    /// continuing the same numbering of the action parameter.
    /// </summary>
    public static int HurtState = RunState + 1;
    public static int DeadState = HurtState + 1;
    public string Hurt_StateName
    {
        get
        {
            return "Hurt_2";
        }
    }
    protected override void InitAnimatorConroller()
    {
        base.InitAnimatorConroller();
        deadParamterHash = Animator.StringToHash("ActorDead");
        attackCompleteParamterHash = Animator.StringToHash("SkillComplete");
        specialSkillStateParamterHash = Animator.StringToHash("SpecialSkillState");
        baseLayer_HurtHash = Animator.StringToHash("Base Layer.Hurt_2");
        baseLayer_DeadHash = Animator.StringToHash("Base Layer.Dead_3");
        baseLayer_HurtToIdle_Hash = Animator.StringToHash("Base Layer.Hurt_2 -> Base Layer.Idle_0");
        baseLayer_AnyStateToHurt_Hash = Animator.StringToHash("Base Layer.AnyState -> Base Layer.Hurt_2");
        baseLayer_AnyStateToDead_Hash = Animator.StringToHash("Base Layer.AnyState -> Base Layer.Dead_3");
        hitDirX_Hash = Animator.StringToHash("HitDirX");
        hitDirY_Hash = Animator.StringToHash("HitDirY");
    }
    protected override void OnAnimatorMove()
    {
        base.OnAnimatorMove();
    }
    protected override void OnInit()
    {
        base.OnInit();
    }
    public virtual int GetCurrentActionId()
    {
        return base.NextBaseLayerAction;
    }
    public override void DestroyObject()
    {
        // Commands are cleared first so none stay queued on a controller that is being destroyed;
        // the base teardown runs only after that.
        if (actionController != null)
        {
            actionController.ClearCommand();
            UnityEngineExtends.Destroy(actionController);
        }
        base.DestroyObject();
    }
    public override bool Stand()
    {
        return base.Stand();
    }
    public override bool Run()
    {
        return base.Run();
    }
    public override bool Run(Vector3 _dstPos, float _speed = 0f)
    {
        // Turns instantly toward the target before the base sets the destination, so movement
        // starts already facing it.
        FaceDirectionImmediately(_dstPos - base.transform.position);
        return base.Run(_dstPos, _speed);
    }
    public virtual bool Attack(int _actionId)
    {
        base.NextBaseLayerAction = _actionId;
        return true;
    }
    public virtual void SetHitDir(float _x)
    {
        // Any positive value becomes 1 and every other value, zero included, becomes -1; for
        // example 0.3 gives 1 and 0 gives -1.
        _x = ((!(_x > 0f)) ? (-1) : 1);
        animator.SetFloat(hitDirX_Hash, _x);
    }
    public virtual bool Dead()
    {
        base.NextBaseLayerAction = DeadState;
        return true;
    }
}
