/*
 * An AI action node for a stationary attacker. Each execution gathers opposing-group actors within
 * Act_AlertRange. If any are found, it fires the skill at Cnd_SkillIndex. The skill must exist,
 * have a skill handler, and pass its cooldown and use-count check, with ExtraSkillCd added. It
 * returns true only when the attack command is queued.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIAction_TurretAttack : AIActionNode
{
    [SerializeField]
    DungeonStage stage;
    public float ExtraSkillCd;
    public int Cnd_SkillIndex;
    private float sqrAlertRange;
    public float Act_AlertRange = 10;
    /// <summary>
    /// Reused across calls; GetActorListByDistance refills it by ref each execution.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    public AIAction_TurretAttack(string _name, float _alertRange, float _extraskillcd = 0.0f, int _skillIndex = 1) : base(_name)
    {
        Act_AlertRange = _alertRange;
        this.ExtraSkillCd = _extraskillcd;
        Cnd_SkillIndex = _skillIndex;
    }

    public AIAction_TurretAttack(float _alertRange, float _extraskillcd, int _skillIndex) : this(" AIAction_TurretAttack", _alertRange, _extraskillcd, _skillIndex)
    {
    }

    public AIAction_TurretAttack() : this(10.0f, 0.0f,1)
    {
    }
    protected override bool DoExecuteEnter()
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }

    protected override bool DoExecuteAction()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The range helper takes a squared range, so the default 10 becomes 100.
        sqrAlertRange = Act_AlertRange * Act_AlertRange;

        List<ActorInfo> otherList = stage.BattleMgr.GetOtherGroupActorList(this.ActorData.GroupID);
        BaseBattleManager.GetActorListByDistance(otherList, this.ActorData.Position, ref actorListwithin, sqrAlertRange);

        if (actorListwithin.Count > 0)
        {
            ActorSkillInfo skillInfo = ActorData.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
            if (skillInfo == null)
            {
                return false;
            }

            //技能逻辑对象不存在(表示该技能没有配置或不能学习)
            if (ActorObj.GetSkillHandler(skillInfo.SkillId) == null)
            {
                return false;
            }

            //检查技能冷却和使用次数
            if (!skillInfo.CheckSkillCanUse(Time.time, ExtraSkillCd))
            {
                return false;
            }
            //可以释放技能
            ActorObj.PushAct(ActionCmd.AuToAttack(ActorObj.transform.forward, skillInfo.SkillId));
            return true;

        }


        return false;
    }
}
