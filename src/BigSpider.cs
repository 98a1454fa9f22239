/*
 * A monster whose death runs as a coroutine. It waits until no team skill is being cast, then
 * plays a death effect at its mount point and marks its actor data dead. It then hides the body
 * and weapon renderers and, after two seconds, fires the death callbacks and stops the animator.
 * OnReborn shows both renderers again, undoing that hide.
 */
using UnityEngine;
using System.Collections;

public class BigSpider : Mob
{
    public string deadEffect = "Race_209@E_Death_1";
    public override void PreloadResource()
    {
        base.PreloadResource();
    }

    public override void OnReborn()
    {
        base.OnReborn();
        if (BodyRender != null)
        {
            BodyRender.gameObject.SetActive(true);
        }
        if (WeaponRender != null)
        {
            WeaponRender.gameObject.SetActive(true);
        }
    }

    override protected IEnumerator DoDeadProcess()
    {
        // 等待“队员技能终结”完成后再做死亡处理
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }

        Singleton<SFXPlay>.Instance.PlayInPos(MountPoint.position, deadEffect);

        if (ActorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            ActorData.OnDead();
        }

        OnDead();   //死亡，体，血条，关闭开启等

        yield return null;
        if (BodyRender != null)
        {
            BodyRender.gameObject.SetActive(false);
        }
        if (WeaponRender != null)
        {
            WeaponRender.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(2);

        // DeadGroundHeight is true only while the two end callbacks run. The callback holder is
        // cleared after it has been called.
        DeadGroundHeight = true;
        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }
        DeadGroundHeight = false;
        if (OnDeadProcessEndCallBack != null)
            OnDeadProcessEndCallBack.Clear();
        // 死亡状态动画什么状态不停的Update 在这把它Push完
        animator.Play(Idle_StateName);
        // The state is pushed to idle and the hit state is reset before the animator is disabled,
        // so the actor is left frozen in a neutral pose.
        attackedDeal.NextAtkDealState = EActorBodyState.None;
        animator.enabled = false;

    }
}
