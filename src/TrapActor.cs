/*
 * Defines an Actor for traps. It empties the enable, per-frame update and late update hooks, and
 * on init caches the Animator, all child mesh renderers and itself as the actor. Material
 * switching reduces every material type to one of two assets, a live one and a dead one. Death
 * runs as a coroutine: it waits out any team skill, fires the death hooks and callbacks, and then,
 * unless free fall is set, sinks the trap into the ground.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TrapActor : Actor
{
    protected override sealed void OnEnable()
    {
    }

    protected override sealed void OnInit() 
    {
        animator = GetComponent<Animator>(); 
        UGCBuildingRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();

        actor = this;
    }

    protected override sealed void OnUpdate()
    { 
    }

    protected override sealed void LateUpdate()
    {
    }



    /// <summary>
    /// Returns early when the requested type is already current. The three in-play types share one
    /// material and every other type gets the dead material. CurrentMatType is updated even when
    /// there is no BodyRender.
    /// </summary>
    public override sealed void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (CurrentMatType == _matType)
        {
            return;
        }
        string _matAssetName;
        if (_matType == ActorMatType.UGCDefend || _matType == ActorMatType.InGame || _matType == ActorMatType.UGCAttack)
        {
            _matAssetName = "Race_851_Game";
        }
        else
        {
            _matAssetName = "Race_851_Dead";
        }
        if (BodyRender != null)
        {
            BodyRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(_matAssetName);
        }
        CurrentMatType = _matType;
    }

    protected override sealed bool SyncGroundHeight
    {
        get { return true; }
    }
    
    /// <summary>
    /// Death is held back while a team skill is casting. ActorData.OnDead runs when data exists,
    /// then OnDead runs, followed by a fixed two-second wait.
    /// </summary>
    protected override sealed IEnumerator DoDeadProcess()
    {
        while (NewTeamSkillMgr.Instance.TeamSkillCasting == true)//执行组合技timeline的时候，死亡特效不要播
        {
            yield return null;
        }
        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }
        OnDead();
        yield return new WaitForSeconds(2f);
        if (animation != null)
        {
            // Waits until a Dead-tagged state has played 95% of its normalized time.
            while (AnimatorStateInfo_BaseLayer.IsTag("Dead") && AnimatorStateInfo_BaseLayer.normalizedTime < 0.95f)
                yield return null;
        }
        // Detaches the orbit camera if it was following this trap.
        if(OrbitFollowCameraCtrl.Instance.traceTarget == this.transform)
            OrbitFollowCameraCtrl.Instance.traceTarget = null;
        //判断是否有掉落操作
        float startY = GroundHeight;
        // Records the ground height before DeadGroundHeight is set. That flag stays true while the
        // trap sinks and is cleared when it stops.
        DeadGroundHeight = true;
        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }
        if (OnDeadProcessEndCallBack != null)
        {
            // The callback is called here and cleared at the end of the coroutine, so it runs once
            // per death.
            OnDeadProcessEndCallBack.Call();
        }
        if (IsFreeFallFromGround == false)
        {
            // Each 0.05 s step adds 0.01 to the Lerp factor toward startY - 6, lowering the trap
            // by 0.06. Passing 5 units below startY needs a factor above 5/6, which takes 83
            // steps, about 4.15 seconds.
            float ChaneCoefficient = 0.01f;
            while (CatMathUtil.CompareTo(Position.y, startY - 5f) >= 0)
            {
                ChaneCoefficient += 0.01f;

                float HeightY = Mathf.Lerp(startY, (startY - 6f), ChaneCoefficient);
                Position = new UnityEngine.Vector3(Position.x, HeightY, Position.z);
                yield return new WaitForSeconds(0.05f);
            }
            DeadGroundHeight = false;
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }
    }
}
