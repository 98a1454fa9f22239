/*
 * Drives the black-hole pull. A hit records the pull parameters, and entry lifts the actor to a
 * set height and aims it at the caster or a pull center. Each frame it then accelerates toward
 * that target or, once there, falls under gravity. When duration ends on the ground the actor
 * stands or dies, and horizontal motion that would leave the actor's polygon is dropped.
 */
using UnityEngine;

public class BlackHoleStateProcessor : AttackedDealProcessorBase
{
    private float duration;
    private float velocity;//开始时的速度
    private float acceleratedVelocity;//被吸入过程中的加速度
    private float height;
    private bool attractToCaster;//被吸引向目标还是吸引点
    private float verticalDeltaHeigth;//被吸引到目标后，受到的重力影响所产生的高度改变量
    private Actor caster;//受击黑洞的施放者
    private float verticalVelocity;
    private Vector3 centerPos = Vector3.zero;
    private Vector3 normalizeDir = Vector3.zero;
    private Vector3 tempDir = Vector3.zero;
    private Vector3 motion = Vector3.zero;
    private Vector3 effectPos;

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.BlackHole, true);
        // The pull direction stays fixed for a center target but is recomputed every frame when
        // following the caster.
        if (attractToCaster)
        {
            normalizeDir = Vector3.Normalize(caster.transform.position - ActorCache.transform.position);
        }
        else
        {
            normalizeDir = Vector3.Normalize(centerPos - ActorCache.transform.position);
        }

        ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight + height, ActorCache.transform.position.z);
        SyncGroundHeight = true;
    }

    public override void DoAction(AnimatorState _state)
    {
        duration -= Time.deltaTime;
        if (attractToCaster)
        {
            normalizeDir = Vector3.Normalize(caster.transform.position - ActorCache.transform.position);
            // Pulling continues while the gap exceeds both skin widths plus 0.1; squared distances
            // avoid a square root.
            float distance = caster.SkinWidth + ActorCache.SkinWidth + 0.1f;
            if (Vector3.SqrMagnitude(caster.transform.position - ActorCache.transform.position) > distance * distance)
            {
                motion = normalizeDir * velocity * Time.deltaTime;
                // Speed grows linearly: velocity 2 with acceleration 10 moves 0.2 units in a 0.1 s
                // frame and leaves the speed at 3.
                velocity = velocity + acceleratedVelocity * Time.deltaTime;
            }
            else
            {
                verticalVelocity = verticalVelocity + Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                verticalDeltaHeigth = -verticalVelocity * Time.deltaTime;
                motion = new Vector3(0, verticalDeltaHeigth, 0);
            }
        }
        else
        {
            tempDir = Vector3.Normalize(ActorCache.transform.position - centerPos);
            // tempDir points from the center to the actor and normalizeDir from the start toward
            // the center, so a negative dot means the center isn't passed yet; past it the actor
            // only falls.
            if (Vector3.Dot(tempDir, normalizeDir) < 0)
            {
                motion = normalizeDir * velocity * Time.deltaTime;
                velocity = velocity + acceleratedVelocity * Time.deltaTime;
            }
            else
            {
                verticalVelocity = verticalVelocity + Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                verticalDeltaHeigth = -verticalVelocity * Time.deltaTime;
                motion = new Vector3(0, verticalDeltaHeigth, 0);
            }
        }

        // The state ends only when duration has run out, the actor is grounded and the clip is
        // past 98 percent.
        if (duration < 0.00001f && ActorCache.IsGround())
        {
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.98f)
            {
                if (!ActorCache.IsDead)
                {
                    ActorCache.Stand();
                }
                else
                {
                    ActorCache.Dead();
                }
            }
        }
        processMove(motion);
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoExit(_enter, _exit);
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        if (ActorCache.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            return;
        }

        // Parameters load only on the first hit; further hits while the state is active leave the
        // pull unchanged.
        if (!IsActiveState)
        {
            duration = _attackInfo.hitData.BlackHoleDuration;
            verticalVelocity = 0;
            velocity = _attackInfo.hitData.BlackHoleVelocity;
            acceleratedVelocity = _attackInfo.hitData.BlackHoleAcceleratedVelocity;
            height = _attackInfo.hitData.BlackHoleHeight;
            caster = _attackInfo.casterActor;
            attractToCaster = _attackInfo.hitData.attractToCaster;
            if (!attractToCaster)
            {
                // The center is BlackHoleCenterPos passed through
                // hitEffectGenerater.TransformPoint, with its height set to the actor's current
                // height plus height.
                centerPos = _attackInfo.hitEffectGenerater.TransformPoint(_attackInfo.hitData.BlackHoleCenterPos);
                centerPos = new Vector3(centerPos.x, ActorCache.transform.position.y + height, centerPos.z);
            }
            else
            {
                centerPos = _attackInfo.casterActor.transform.position;
            }

            // If the animator already plays BlackHole_40, the BlackHole transition isn't triggered
            // again.
            if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("BlackHole_40"))
            {
                return;
            }

            ActorCache.BlackHole();
        }
    }

    //update move material physically
    private void processMove(Vector3 motion)
    {
        // With a CharacterController the actor also snaps to ground height when it lands and that
        // height is valid; without one the position is shifted directly.
        Vector3 des = ActorCache.Position + motion;
        if (!ActorCache.InPolygon(des))
        {
            motion.x = 0;
            motion.z = 0;
        }
        if (ActorCache.Controller != null)
        {
            ActorCache.Controller.Move(motion);
            if (IsGround() && ActorCache.GroundHeightValidate)
            {
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
            }
        }
        else
        {
            ActorCache.Position = ActorCache.Position + motion;
        }
    }
}
