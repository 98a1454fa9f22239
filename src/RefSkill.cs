/*
 * Skill config rows: casting costs and cooldown, animation and effects, split and summon settings,
 * damage factors and range display. GetRefData logs a miss and returns a new instance whose
 * numbers are zero and whose lists and strings are null. GetEnumerator exposes every row, and
 * Foreach walks them with a callback that can stop early.
 */
using System;
using System.Collections.Generic;

public class RefSkill : CatConfigDataBase<RefSkill>
{
    [PrimaryKey]
    public int Id;
    public int CasterId; //施法者
    public string Icon;
    public SkillType SkillType; //技能的类型，攻击、治疗？
    public int SkillCD;
    public int CostTeamSkillEnerge; //施放本技能时消耗的team能量
    public int CumulativeTimes; //累积次数，
    public int WarnEffectId;        
    public int WarningDuration;     
    public int Distance_f;          
    public string AnimatorStateName;        //技能执行时的动画
    public int BaseLayerAction;
    public string RedEffectName;    //受击时的特效的资源

    /// <summary>
    /// 需要的怒气值
    /// </summary>
    public int AngerRequirement;
    public EActorBodyState BodyState;   //身体状态
    public int SkillMoveSpeed_f;        //施放技能时的移动速度
    public int SkillRotSpeed_f;
    public float SkillRotConstSpeed_f;
    public List<int> CasterBuff;
    public List<int> CasterDot;
    public List<int> CasterShields;

    //技能裂变参数
    public SplitType SplitType;
    public int SplitNum;
    public int SplitDelay_f;
    public int SplitDuration_f;

    public int SummonId;                //召唤物的actorId，和技能分成几个是同一个概念 不能同时存在
    public int SummonLifeTime;          //召唤物存活的总时间(单位为1000为1秒)
    public float SummonCoefficient;     //召唤物属性系数
    public List<float> SummonPoses;     //召唤物的位置，配合技能SplitNum使用，多个召唤物位置分别为相对位置偏移
    public string SummonEffect;         //召唤特效
    public string SummonDisappearEffect;//召唤物消失特效
    public bool Force;

    public PatternType Pattern;         //朝向类型
    public string SkillDes;          //当前技能描述
    public string SkillEffect;      //技能效果说明
    public string SkillNameKey;         //技能名字
    public int PhyFix;                  //物理伤害base倍数
    public int MagFix;                  //魔法伤害base倍数
    public SkillDmgType SkillDmgType;
    public int castIncrRageValue;       //释放技能增加的怒气值
    public SkillRangeShowType skillRangeShowType;
    public List<string> skillRangeShowVals;
    public float SkillRangeShowOffset;
    public float SkillRangeShowDuration;    //技能施法范围特效持续时间
    public float SkillRangeShowwCCOffset;   //特效前段动画 开始位置的偏移
    public List<float> BaseHatredVal;
    public List<float> HatredValFix;

    /// <summary>
    /// A default instance has null CasterBuff, CasterDot and CasterShields, so code that reads
    /// those lists has to handle null when the id is unknown.
    /// </summary>
    public static RefSkill GetRefData(int _id)
    {
        RefSkill ret = null;
        ret = RefSkill.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSkill doesn't exist key : {0}", _id));
            ret = new RefSkill();
        }

        return ret;
    }

    public static IEnumerator<RefSkill> GetEnumerator()
    {
        return RefSkill.GetEnumeratorT();
    }

    public static void Foreach(Func<RefSkill, bool> _cb)
    {
        var itr = RefSkill.GetEnumerator();
        while (itr.MoveNext())
        {
            RefSkill item = itr.Current;
            // Null entries from the enumerator are skipped without calling the callback.
            if (item==null)
            {
                continue;
            }

            // The callback returns true to stop. For example, to find the first skill with
            // CasterId 7, return true once it is seen and capture it in a closure; every later row
            // is then skipped.
            if(_cb(item))
            {
                break;
            }
        }
    }

}
