/// <summary>
/// Skill enums that mostly count up implicitly, so inserting a member renumbers every member after
/// it, while some blocks pin explicit values.
/// </summary>
public enum SKILL_CONDITION
{
    SC_NORMAL = 0,
    SC_ONGROUND,			
    SC_HIGHATTACKABLE,
    SC_DOWNHITABLE,
    SC_SLIDE,              
    SC_LIGHTTOHEAVY,
    SC_DODGE,
    SC_SUPERARMOR,
    /// <summary>
    /// SC_RECIEVEDAMAGE is 8, the last implicit value of the first block.
    /// </summary>
    SC_RECIEVEDAMAGE,    
    /// <summary>
    /// Fixing BUFF_SKILL at 100 restarts the count there, so SC_BUFF is 101 and SC_MULTIANYDEBUFF
    /// is 105, and 9 to 99 stay unused.
    /// </summary>
    BUFF_SKILL=100,
    SC_BUFF,         
    SC_DEBUFF,		
    SC_MULTIBUFF,	
    SC_MULTIDEBUFF,	
    SC_MULTIANYDEBUFF, 
}

public enum SkillCategory
{
    None = 0,
    MobaSkill01,
    MobaSkill02,
    RageSkill01,
    RageSkill02,
    RageSkill03,
	SpecialSkill,
	TeamSkill
}

    public enum SkillDataType
    {
        None = 0,
        Melee,  /*近战攻击*/
        Distance,/*远程射弹*/
        Range	/*攻击箭头*/
    }

    public enum SkillDmgType
    {
        PhysDmg = 0,
        MagicDmg = 1,
        Cure = 2,
        Both = 3
    }
    /// <summary>
    /// Shares its first three names and values with SkillDataType but is a separate type, so moving
    /// a value between the two needs a cast.
    /// </summary>
    public enum SkillPhaseType
    {
        None = 0,
        Melee,  /*近战攻击*/
        Distance,/*远程射弹*/
        Area,/*区域范围*/
        Displacement,/*位移类型*/
    }

    public enum SkillRangeShowType
    {
        None = 0,
        Rect = 1,
        Circle = 2,
        Effect = 3,
        EffectId = 4,
		/// <summary>
		/// The three sector entries hold 5, 6 and 7, each tied to one fixed angle rather than
		/// taking it as a parameter.
		/// </summary>
		Sector_90 = 5, //形状为扇形，角度为90度显示的技能范围特效
		Sector_120 = 6,//形状为扇形，角度为120度显示的技能范围特效
		Sector_180 = 7,//形状为扇形，角度为180度显示的技能范围特效
    }

    public enum SkillUse
    {
        Attack = 0,
        Defend,
        Control,
        Heal,
        Assist
    }

    public enum UnderControl
    {
        None = 0,
        Morphing, // 变形
        Frozen, // 冻结
        Imprison, // 禁锢
        Tangled, // 缠绕
        Silent, // 沉默
        Fear, // 恐惧
        Blind, // 致盲
        Stun, // 晕眩
        Taunted, // 嘲讽
        Hold, // 僵直
        SpecailSkill, // 必杀
        Betray, // 背叛
        ReturnHome, // 回城
        /// <summary>
        /// Control_Count is 14, equal to the number of members before it, None included.
        /// </summary>
        Control_Count,
    }

	public enum SkillType
	{
		Normal = 0,			//普通技能
        Ground = 1,		    //地面技能
        NoumenonChg2assist = 2, //主身变辅
        AssistChg2noumenon = 3, //辅身变主 
        CombinePartSkill = 4,//连环分身技能
    }


	// 技能是否对 辅助时变身有效， 0 无效 ，1 有效。 enum
	public enum AssistEffect
	{
		NoEffective = 0,
		Effective,
	}


    /// <summary>
    /// None is 0 and so the default; Self, Target and Ground are 1 to 3.
    /// </summary>
    public enum MultiPointTarg
    {
        None = 0,
        Self,
        Target,
        Ground
	}
