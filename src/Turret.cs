/*
 * Defence-tower actor with an intact model (boxA) and a broken model (boxB). On death it swaps the
 * models and, after three seconds, makes child rigidbodies kinematic. Unless it is falling freely,
 * it then dissolves the broken renderers and finally restores broken-part positions and idle
 * state. OnReborn reverses the swap, the collider and physics state, and the dissolve value.
 * Turning only rotates rotationBone, never the whole body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Turret : Actor
{
    public Transform boxA;
    public Transform boxB;

    public MeshRenderer[] brokenRenderers;
    public Transform[] shakeParts;

    //箭塔霸主模型旋转
    public Transform rotationBone;

    private GameObject m_GoCollider;

    /// <summary>
    /// Local positions of boxB's children captured in OnInit; the dead process uses them to put
    /// scattered parts back by child index.
    /// </summary>
    List<Vector3> brokenPartsPos = new List<Vector3>();

    protected override void OnInit()
    {
        base.OnInit();
        // Passing true includes inactive children, so hidden parts such as boxB are collected too.
        UGCBuildingRenderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);

        ActorType = EActorType.DefendTower;

        brokenPartsPos.Clear();
        // Capture assumes boxB's child count does not change later, since the restore indexes this
        // list by child index.
        if (boxB != null)
        {
            for (int i = 0; i < boxB.childCount; i++)
            {
                brokenPartsPos.Add(boxB.GetChild(i).localPosition);
            }
        }

        // Optional child object toggled as the tower's collider: hidden on death, shown on reborn.
        Transform child = transform.Find("NewEmpty");
        if (child)
        {
            m_GoCollider = child.gameObject;
        }
    }

    protected override void AddComponects()
    {
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        ControledActorAI controledActorAI = UGUITool.AddMissingComponent<ControledActorAI>(transform);

        //MobActCtrl
        UGUITool.AddMissingComponent<MobActCtrl>(transform);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected sealed override void SwitchMat(string _part1, string _part2, bool _needInstantiate, RefActor _refData = null)
    {
        base.SwitchMat(_part1, _part2, _needInstantiate, _refData);
        // Dead material name comes from the same __actorMat format, with "Dead" as the second
        // part.
        string sDeadMatName = string.Format(__actorMat, _part1, "Dead");
        if (brokenRenderers != null)
        {
            for (int i = 0; i < brokenRenderers.Length; ++i)
            {
                brokenRenderers[i].material = Singleton<MaterialFactory>.Instance.Get(sDeadMatName);
            }
        }
    }

    //播放沉没到地下的动画
    private void Sink(bool sink = true)
    {
        // Despite the name, this only sets isKinematic on every child rigidbody. Sink() freezes
        // them and Sink(false) returns them to physics.
        Rigidbody[] rigidbodys = transform.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rigidbody in rigidbodys)
        {
            rigidbody.isKinematic = sink;
        }
    }

    //覆盖Actor的FacedDirection方法，使其不转身体
    public override void FaceDirection(Vector3 direction)
    {
        // The body's transform is left unchanged; with no rotationBone the call does nothing.
        if (rotationBone != null)
        {
            rotationBone.forward = direction;
        }
    }

    public override void OnReborn()
    {
        base.OnReborn();
        if(boxA != null)
        boxA.gameObject.SetActive(true);

        if (m_GoCollider)
        {
            m_GoCollider.SetActive(true);
        }

        // Re-enables physics on the parts frozen at the end of the dead process.
        Sink(false);
        if(brokenRenderers!=null)
        {
            for (int i = 0; i < brokenRenderers.Length; i++)
            {
                if (brokenRenderers[i] != null)
                {
                       // Resets dissolve to 3.0, above the 2.0 the dead process counts down from.
                       brokenRenderers[i].material.SetFloat(__dissolvePropertyId,3.0f);
                }
            }
        }
    }

    //炮台顶部的箱子振动使用
    public void RandomShake()
    {
        // Stopping first keeps only one shake coroutine running when calls overlap.
        StopCoroutine("StartShake");
        StartCoroutine("StartShake", 0.3f);
    }

    IEnumerator StartShake(float _duration)
    {
        if (shakeParts == null)
            yield break;
        float timer = 0f;
        while (timer <= _duration)
        {
            for (int i = 0; i < shakeParts.Length; i++)
            {
                // Offsets x and z by 0 to 0.2 each frame for roughly 0.3 seconds.
                shakeParts[i].localPosition = new Vector3(Random.value / 5, 0, Random.value / 5);
            }
            timer += Time.deltaTime;
            yield return null;
        }

        // Afterwards each part returns to local origin, not to its earlier position.
        for (int i = 0; i < shakeParts.Length; i++)
        {
            shakeParts[i].localPosition = Vector3.zero;
        }
    }

    //新增加两个转身方法，第一个直接转成判断角度，另一个转成判断角度的位置
    public override void FaceDirectionImmediately(float rot)
    {
        if (rotationBone != null)
        {
            rotationBone.rotation = Quaternion.Euler(0, rot, 0);
        }
    }

    public override void FaceDirectionImmediately(Vector3 direction)
    {
        if (rotationBone != null)
        {
            rotationBone.forward=direction;
        }
    }
    // 死亡动作 
    protected override IEnumerator DoDeadProcess()
    {
        //一条路减一次计数
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // Each tower death lowers the stage's FightNum by one, never below zero.
        if (stage.FightNum != null && stage.FightNum.Value > 0)
        {
            stage.FightNum.Value--;
        }

        if (null != Controller)
        {
            Controller.enabled = false;
        }
        // The collider is hidden one frame after the controller is disabled.
        yield return null;
        if (m_GoCollider)
        {
            m_GoCollider.SetActive(false);
        }
       

        //烟的旋转停止
        RotateXYZ effRotate = transform.GetComponent<RotateXYZ>();
        if (effRotate != null)
        {
            effRotate.enabled = false;
        }

        //隐藏塔和显示被炸掉的模块
        if (boxA != null)
        {
            boxA.gameObject.SetActive(false);
        }
        if (boxB != null)
        {
            boxB.gameObject.SetActive(true);
        }
        // Death is reported only after the intact model is hidden and the broken model is shown.
        actor.OnDead();
        actor.ActorData.OnDead();

        //等待时间
        yield return new WaitForSeconds(3);
        // Three seconds after death, the parts are frozen in place by making their rigidbodies
        // kinematic.
        Sink();
        DeadGroundHeight = true;
        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }
        // Dissolve counts from 2 down to 0 by frame time, taking about two seconds; with no broken
        // renderers the loop exits at once.
        float dissolveValue = 2f;
        if (!IsFreeFallFromGround)
        {
            //开始消融
            while (dissolveValue > 0)
            {
                dissolveValue -= Time.deltaTime;
                if (brokenRenderers != null)
                {
                    for (int i = 0; i < brokenRenderers.Length; i++)
                    {
                        if (brokenRenderers[i] != null)
                        {
                            brokenRenderers[i].material.SetFloat(__dissolvePropertyId, dissolveValue);
                        }
                   }
                }
                else
                {
                    break;
                }

                yield return null;
            }
            // Cleared only on the dissolve path; a free-falling tower keeps DeadGroundHeight true.
            DeadGroundHeight = false;
        }

        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }

        if (boxB != null)
        {
            boxB.gameObject.SetActive(false);
            // Restores each broken part's captured position, ready for a later reborn.
            for (int i = 0; i < boxB.childCount; i++)
            {
                boxB.GetChild(i).localPosition = brokenPartsPos[i];
            }
        }

        // Returns the animator and body state to idle and normal so a reborn starts clean.
        NextBaseLayerAction = BaseActionObj.IdleState;
        animator.Play(Idle_StateName);
        SetActorState(EActorBodyState.Normal, true);
        attackedDeal.NextAtkDealState = EActorBodyState.None;
    }
}
