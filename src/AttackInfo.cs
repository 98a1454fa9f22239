/*
 * Carries one hit from caster to result: who attacked, where and in which direction it landed,
 * which skill and phase, the hit event data and the outcome. Records are pooled through
 * AttackInfoMgr: Spawn takes one and Recover hands it back.
 */
using UnityEngine;

public class AttackInfo
{
    public ActorInfo casterActorInfo;               // 攻击者
    public Actor casterActor;                        // 攻击者
    
    
    public Vector3 hitPos = Vector3.zero;       // 命中点
    public float hitDir;                         // 命中方向
    public Vector3 hitDir_by_sp = Vector3.zero; // 专用技能命中方向

    public RefSkill skillInfo;                      // 攻击技能数据
    public RefSkillPhase skillPhaseInfo;            // 攻击技能阶段数据

    public Transform hitEffectGenerater;            // 命中特效生成节点
    public bool isPlayHitAudio = true;              // 命中音效标记

    public HitData hitData;
    /// <summary>
    /// ControlDuration is reset in Clear, so a reused record starts from zero.
    /// </summary>
    public float ControlDuration = 0;//技能控制时间

    public AttackResultInfo result = new AttackResultInfo();        // 攻击结果

    static public AttackInfo Spawn()
    {
        AttackInfo info = Singleton<AttackInfoMgr>.Instance.SpawnAttackInfo();
        return info;
    }

    public void Recover()
    {
        Singleton<AttackInfoMgr>.Instance.Despawn(this);
    }

    /// <summary>
    /// Returns every field to its declared default and empties the existing result object instead
    /// of replacing it, so the instance can be handed out again.
    /// </summary>
    public void Clear()
    {
        casterActorInfo = null;
        casterActor = null;        
        
        hitPos = Vector3.zero;
        hitDir = 0f;
        hitDir_by_sp = Vector3.zero;        
        
        skillInfo = null;               // 攻击技能数据
        skillPhaseInfo = null;          // 攻击技能阶段数据
        
        hitEffectGenerater = null;
        isPlayHitAudio = true;        
        
        hitData = null;
        ControlDuration = 0;
        
        result.Clear();
    }
}
