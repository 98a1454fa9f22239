/*
 * A barrack actor that never moves itself: DoMove rejects every motion and the per-frame hooks are
 * empty. It swaps its body material between a game look and a dead look based on its model id. On
 * death, a coroutine lowers the stage's fight counter, removes the controller, raises the death
 * notifications, and waits two seconds. It then switches to the dead material, fires the end
 * callbacks, and dissolves the body over about two seconds unless it is in free fall.
 */
using UnityEngine;
using System.Collections;

public class BarrackActor : Actor
{
    public BarrackActor()
    {
    }

    protected override void OnInit()
    {
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        BodyCollider = GetComponent<CapsuleCollider>();
        animator = GetComponent<Animator>();
        // Pointing actor at this instance makes the death coroutine's actor.OnDead and
        // actor.ActorData calls act on this barrack.
        actor = this;
    }

    protected override void OnUpdate()
    {
    }

    protected override void LateUpdate()
    {
    }

    protected override bool SyncGroundHeight
    {
        get { return true; }        
    }

    protected override bool DoMove(Vector3 _motion, bool _force = false)
    {
        // Returns false for any motion and ignores _force, so this actor is never moved through
        // DoMove.
        return false;
    }

    public sealed override void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        // Returning early when the type is unchanged avoids reloading the same material.
        if (CurrentMatType == _matType)
        {
            return;
        }

        int _modelid = _refActor.ModelId;
        // Ids 800 and 801 both resolve to 801 and every other id resolves to 851, so model 800 in
        // a dead state loads "Race_801_Dead".
        if (_modelid == 800 || _modelid == 801)
        {
            _modelid = 801;
        }
        else //飞艇模型
        {
            _modelid = 851;
        }
        string _matName = null;

        if (_matType == ActorMatType.UGCDefendDead || _matType == ActorMatType.Dead || _matType == ActorMatType.UGCAttackDead)
        {
            _matName = StringUtil.StringBuild("Race_", _modelid, "_Dead"); ///规则：主控物体的图片名字为： 阵营名字+‘_’ + 数字ID +     "_Dead"
        }
        else
        {
            _matName = StringUtil.StringBuild("Race_", _modelid, "_Game");  ///规则：主控物体的图片名字为： 阵营名字+‘_’ + 数字ID +     "_Game"
        }
        if (BodyRender != null)
        {
            BodyRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(_matName);
        }
        // The type is recorded even when BodyRender is null, so a later call with the same type
        // returns early without loading anything.
        CurrentMatType = _matType;
    }

    protected override IEnumerator DoDeadProcess()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The counter is only decremented while above zero, so it never goes negative here.
        if (stage.FightNum != null && stage.FightNum.Value > 0)
        {
            stage.FightNum.Value--;
        }

        if (Controller != null)
        {
            Destroy(Controller);
        }
        // Unity's Destroy takes effect at the end of the frame, so yielding one frame lets the
        // controller go before Dead runs.
        yield return null;
        Dead();
        actor.OnDead();
        actor.ActorData.OnDead();

        yield return new WaitForSeconds(2);
        ////设置死亡模型
        SwitchMatByType(ActorMatType.Dead, ActorData.Refdata);
        DeadGroundHeight = true; //设置地面同步

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }


        ///插画剥离相关参数
        float  DissRange = 2;
        // The dissolve value starts at 2 and drops by each frame's delta time, so the fade lasts
        // about two seconds. The last value written can be slightly below zero.
        if (!IsFreeFallFromGround)
        {
            while (DissRange > 0)
            {
                DissRange -= Time.deltaTime;
                if (BodyRender != null)
                {
                    BodyRender.material.SetFloat(__dissolvePropertyId, DissRange);
                }
                yield return null;
            }

            // In the free-fall case the fade is skipped and DeadGroundHeight stays true.
            DeadGroundHeight = false;
        }

        // The callback is cleared only after both the call above and the fade, so its listeners
        // run once per death.
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }
    }
}
