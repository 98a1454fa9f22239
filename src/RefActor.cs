using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 角色基础属性
/// </summary>
public class RefActor : CatConfigDataBase<RefActor>
{
	[PrimaryKey]
	public int Id;
	/// <summary>
	/// 角色名
	/// </summary>
	public string Name;
	/// <summary>
	/// 角色头衔id
	/// </summary>
	public string TitleKey;
	/// <summary>
	/// 头像
	/// </summary>
	public string HeadIcon;
	/// <summary>
	/// 战斗头像
	/// </summary>
	public string BattleHeadIcon;
	/// <summary>
	/// 英雄普攻icon
	/// </summary>
	public string CommonAttackIcon;
	/// <summary>
	/// 种类 士兵 召唤物等
	/// </summary>
	public EActorType ActorType;
	/// <summary>
	/// 角色模型资源id
	/// </summary>
	public int ModelId;
	/// <summary>
	/// 模型缩放比
	/// </summary>
	public float ActorScale;
	/// <summary>
	/// 人物信息界面模型缩放比
	/// </summary>
	public float HeroInfoWinActorScale;
	/// <summary>
	/// Buff顶上特效缩放
	/// </summary>
	public float BuffScale;
	/// <summary>
	/// Buff顶上特效偏移（x y z）
	/// </summary>
	public UnityEngine.Vector3 BuffVector;
	/// <summary>
	/// 等级
	/// </summary>
	public int MonstetLevel;
	/// <summary>
	/// 怪物仇恨值系数
	/// </summary>
	public float EnmityCoefficient;
	/// <summary>
	/// 暴击
	/// </summary>
	public int Crit;
	/// <summary>
	/// 抗暴击
	/// </summary>
	public int CritResist;
	/// <summary>
	/// 暴击伤害倍率
	/// </summary>
	public int CritDmg;

    /// <summary>
    /// 霸体条空时恢复间隔
    /// </summary>
    public int SuperArmorEmptyRecoveryInterval;

    /// <summary>
    /// 霸体恢复延迟
    /// </summary>
    public int SuperArmorRecoverDelay;

	/// <summary>
	/// 霸体值
	/// </summary>
	public int SuperArmor; 

	/// <summary>
	/// 霸体值恢复节奏
	/// </summary>
	public  List<int> SuperArmorRecoverRhythm;

	/// <summary>
	/// 霸体条恢复间隔
	/// </summary>
	public int SuperArmorRecoveryInterval;

	/// <summary>
	/// 每秒旋转角度
	/// </summary>
	public float RotateSpeed_f;
	/// <summary>
	/// 每秒奔跑距离
	/// </summary>
	public int RunSpeed_f;
	/// <summary>
	/// 飞行初速度
	/// </summary>
	public int FlySpeed_f;
	/// <summary>
	/// 质量
	/// </summary>
	public int MassFator_f;
	/// <summary>
	/// 普攻
	/// </summary>
	public List<int> normalAttack;  
	/// <summary>
	/// 主动技能ID
	/// </summary>
	public List<int> mobaSkillIds;  
	/// <summary>
	/// 怒气技能II
	/// </summary>
	public List<int> RageSkill_1_Ids;
	/// <summary>
	/// 怒气技能III
	/// </summary>
	public List<int> RageSkill_2_Ids;
	/// <summary>
	/// 抵消技能id
	/// </summary>
	public int OffsettingSkillId;
	/// <summary>
	/// 伙伴技能id
	/// </summary>
	public int TeamSkillId;
	/// <summary>
	/// 警报距离
	/// </summary>
	public int AlertRange_f;
	/// <summary>
	/// 警报距离 3,6,12
	/// </summary>
	public List<int> AlertRanges;
	/// <summary>
	/// 血条数量
	/// </summary>
	public int LifeBarNum;
	/// <summary>
	/// AI id
	/// </summary>
	public string AiKey;     
	/// <summary>
	/// 突进id
	/// </summary>
	public int AssaultId;
	/// <summary>
	/// 冲锋id
	/// </summary>
	public int ChargeId;
	/// <summary> 
	/// 皮肤系数
	/// </summary>
	public int SkinWidth;
	/// <summary>
	/// 推开用时
	/// </summary>
	public int ChargeDuration_f;    
	/// <summary>
	/// 脚印类型
	/// </summary>
	public ActorFootEffectType FootType;
	/// <summary>
	/// 界面展示时移动的时间
	/// </summary>
	public float ShowAnimationMoveTime;
    /// <summary>
    /// 死亡动画时长
    /// </summary>
    public int deadAnimDuration = 2000;

	/// <summary>
	/// 力量
	/// </summary>
	public int Strength;
	/// <summary>
	/// 智力
	/// </summary>
	public int Intelligence;
	/// <summary>
	/// 敏捷
	/// </summary>
	public int Dexterity;
	/// <summary>
	/// 体质
	/// </summary>
	public int Constitution;
	/// <summary>
	/// 力量成长
	/// </summary>
	public float StrengthGrowth;
	/// <summary>
	/// 智力成长
	/// </summary>
	public float IntelligenceGrowth;
	/// <summary>
	/// 敏捷成长
	/// </summary>
	public float DexterityGrowth;
	/// <summary>
	/// 体质成长
	/// </summary>
	public float ConstitutionGrowth;
	/// <summary>
	/// HP
	/// </summary>
	public int MaxHP;
	/// <summary>
	/// 物理攻击
	/// </summary>
	public int PhysAtk;
	/// <summary>
	/// 魔法攻击
	/// </summary>
	public int MagicAtk;
	/// <summary>
	/// 物理防御
	/// </summary>
	public int PhysDef;
	/// <summary>
	/// 魔法防御
	/// </summary>
	public int MagicDef;
	/// <summary>
	/// 无视物理防御
	/// </summary>
	public int PhysDefIgnore;
	/// <summary>
	/// 无视魔法防御
	/// </summary>
	public int MagicDefIgnore;
	/// <summary>
	/// 攻速加成
	/// </summary>
	public int AtkSpeedBounus;
	/// <summary>
	/// 移动速度加成
	/// </summary>
	public int MovementSpeedBounus;
	/// <summary>
	/// 冷却时间
	/// </summary>
	public int CoolDown;
	/// <summary>
	/// 普攻伤害加成
	/// </summary>
	public int NormalAtkDmgBounus;
	/// <summary>
	/// 技能伤害加成
	/// </summary>
	public int SkillDmgBounus;
	/// <summary>
	/// 物理伤害加成
	/// </summary>
	public int PhysDmgBounus;
	/// <summary>
	/// 魔法伤害加成
	/// </summary>
	public int MagicDmgBounus;
	/// <summary>
	/// 霸体伤害加成
	/// </summary>
	public int SuperArmorDmgBounus;
	/// <summary>
	/// 伙伴技能充能加成
	/// </summary>
	public int TeamSkillEnergeBounus;
	/// <summary>
	/// 普攻吸血
	/// </summary>
	public int NormalAtkLeech;
	/// <summary>
	/// 技能吸血
	/// </summary>
	public int SkillLeech;
	/// <summary>
	/// 怒气加成
	/// </summary>
	public int AngerBounus;
	/// <summary>
	/// 暴击伤害抗性
	/// </summary>
	public int CritDmgResist;
	/// <summary>
	/// 生命恢复加成
	/// </summary>
	public int HPRegen;
	/// <summary>
	/// 治疗加成
	/// </summary>
	public int CureBounus;
    /// <summary>
    /// 固定治疗加成
    /// </summary>
    public int CureFix;
	/// <summary>
	/// 伤害反射
	/// </summary>
	public int DmgRefelect;

    /// <summary>
    /// 普攻伤害减免
    /// </summary>
    public int NormalAtkDmgReduction;
    /// <summary>
    /// 技能伤害减免
    /// </summary>
    public int SkillDmgReduction;
    /// <summary>
    /// 物理伤害减免 
    /// </summary>
    public int PhysDmgReduction;
    /// <summary>
    /// 魔法伤害减免 
    /// </summary>
    public int MagicDmgReduction;
    /// <summary>
    /// 霸体伤害减免
    /// </summary>
    public int SuperArmorDmgReduction;

	/// <summary>
	/// 抗击退
	/// </summary>
	public bool StaggerResist;
	/// <summary>
	/// 抗击飞
	/// </summary>
	public bool KnockBackResist;
	/// <summary>
	/// 抗击倒
	/// </summary>
	public bool KnockDownResist;
	/// <summary>
	/// 抗浮空
	/// </summary>
	public bool KnockFlyResist;
	/// <summary>
	/// 抗击飞落地
	/// </summary>
	public bool KnockJuggledResist;
	/// <summary>
	/// 抗拉拽
	/// </summary>
	public bool BlackHoleResist;

	/// <summary>
	/// 英雄职业等级 0T1(初始) 1T2(二阶) 2T3(三阶)
	/// </summary>
	public int Class;
	/// <summary>
	/// 主属性类型
	/// </summary>
	public PrimaryAttrType PrimaryAttrType;
	/// <summary>
	/// 力量的扩展属性类型
	/// </summary>
	public List<ActorPropertyType> StrConvertType;
	/// <summary>
	/// 力量的扩展属性值
	/// </summary>
	public List<float> StrConvertValue;
	/// <summary>
	/// 敏捷的扩展属性的类型
	/// </summary>
	public List<ActorPropertyType> DexConvertType;
	/// <summary>
	/// 敏捷的扩展属性
	/// </summary>
	public List<float> DexConvertValue;
	/// <summary>
	/// 智力的扩展属性类型
	/// </summary>
	public List<ActorPropertyType> IntConvertType;
	/// <summary>
	/// 智力的扩展属性
	/// </summary>
	public List<float> IntConvertValue;
	/// <summary>
	/// 体质的扩展属性类型
	/// </summary>
	public List<ActorPropertyType> ConConvertType;
	/// <summary>
	/// 体质的扩展属性
	/// </summary>
	public List<float> ConConvertValue;

	/// <summary>
	/// 怪物阶
	/// </summary>
	public int monPhase;
	/// <summary>
	/// 受击音效
	/// </summary>
	public string HitedSound;

	/// <summary>
	/// 变形免疫
	/// </summary>
	public bool morphingRes;
	/// <summary>
	/// 冰冻免疫
	/// </summary>
	public bool frozenRes;
	/// <summary>
	/// 禁锢免疫
	/// </summary>
	public bool imprisonRes;
	/// <summary>
	/// 缠绕免疫
	/// </summary>
	public bool tangledRes;
	/// <summary>
	/// 沉默免疫
	/// </summary>
	public bool silentRes;
	/// <summary>
	/// 恐惧免疫
	/// </summary>
	public bool fearRes;
	/// <summary>
	/// 致盲免疫
	/// </summary>
	public bool blindRes;
	/// <summary>
	/// 眩晕免疫
	/// </summary>
	public bool stunRes;
	/// <summary>
	/// 嘲讽免疫
	/// </summary>
	public bool tauntRes;
	/// <summary>
	/// 变形系数
	/// </summary>
	public int morphingCoef;
	/// <summary>
	/// 冰冻系数
	/// </summary>
	public int frozenCoef;
	/// <summary>
	/// 禁锢系数
	/// </summary>
	public int imprisonCoef;
	/// <summary>
	/// 缠绕系数
	/// </summary>
	public int tangledCoef;
	/// <summary>
	/// 沉默系数
	/// </summary>
	public int silentCoef;
	/// <summary>
	/// 恐惧系数
	/// </summary>
	public int fearCoef;
	/// <summary>
	/// 致盲系数
	/// </summary>
	public int blindCoef;
	/// <summary>
	/// 眩晕系数
	/// </summary>
	public int stunCoef;
	/// <summary>
	/// 嘲讽系数
	/// </summary>
	public int tauntCoef;
	/// <summary>
	/// 说话配置
	/// </summary>
	public List<string> ChatIds;
	/// <summary>
	/// 在UI中展示时大小比
	/// </summary>
	public int ScaleInUI;
	/// <summary>
	/// 多部件拼装的部件ID
	/// </summary>
	public int CombinedPartId;
	/// <summary>
	/// 伙伴技能镜头大小
	/// </summary>
	public float TeamComboCameraDis;

	/// <summary>
	/// 地面单位
	/// </summary>
	public bool ifMap;
	/// <summary>
	/// 空战单位
	/// </summary>
	public bool ifFly;
	/// <summary>
	/// 光环id
	/// </summary>
	public List<int> auras;
	/// <summary>
	/// 中毒减益效果被抵抗的比例
	/// </summary>
	public int poisonReduce;
	/// <summary>
	/// 灼烧减益效果被抵抗的比例
	/// </summary>
	public int burnReduce;
	/// <summary>
	/// 流血减益效果被抵抗的比例
	/// </summary>
	public int bleedReduce;
	/// <summary>
	/// 瘟疫减益效果被抵抗的比例
	/// </summary>
	public int plagueReduce;
	/// <summary>
	/// 中毒免疫
	/// </summary>
	public bool poisonRes;
	/// <summary>
	/// 灼烧免疫
	/// </summary>
	public bool burnRes;
	/// <summary>
	/// 流血免疫
	/// </summary>
	public bool bleedRes;
	/// <summary>
	/// 瘟疫免疫
	/// </summary>
	public bool plagueRes;
	/// <summary>
	/// 巨人
	/// </summary>
	public bool giant;
	/// <summary>
	/// 碰撞反弹动量阈值
	/// </summary>
	public int collideWithOther;
	/// <summary>
	/// 脚印资源
	/// </summary>
	public string ugcshadow;
	/// <summary>
	/// armsType
	/// </summary>
	public ArmsType armsType;
	/// <summary>
	/// 调整此陷阱抗性
	/// </summary>
	public List<int> trapRes;

	/// <summary>
	/// 构造函数
	/// </summary>
	public RefActor()
	{

	}

	/// <summary>
	/// Returns Id as the lookup key used by GetDataByKey.
	/// </summary>
	public override int Key
	{
		get
		{
			return Id;
		}
	}

	/// <summary>
	/// On a missing key this logs an error and returns a blank RefActor, so callers never get null
	/// but may get zero stats and null lists.
	/// </summary>
	public static RefActor GetRefData( int _id )
	{
		
		RefActor data = null;
		data = CatConfigDataBase<RefActor>.GetDataByKey( _id );
		
		if( data == null ){
			CatDebugger.LogError(string.Format("RefActor doesn't exist key : {0}", _id));
			data = new RefActor();
		}
		
		return data;
	}
	/// <summary>
	/// Makes a partial copy. BattleHeadIcon, scales, Buff offsets, normalAttack, rage skills,
	/// immunities, auras and several other fields are not copied and keep their defaults, including
	/// deadAnimDuration 2000.
	/// </summary>
	public RefActor copy()
	{
		RefActor newData = new RefActor();
		newData.Id = Id; 
		newData.Name = Name; 
		newData.TitleKey = TitleKey; 
		newData.HeadIcon = HeadIcon; 
		newData.CommonAttackIcon = CommonAttackIcon; 
		newData.ActorType = ActorType; 
		newData.ModelId = ModelId; 
		newData.ActorScale = ActorScale;
		newData.MonstetLevel = MonstetLevel; 
		newData.EnmityCoefficient = EnmityCoefficient; 
		newData.Crit = Crit; 
		newData.CritResist = CritResist; 
		newData.CritDmg = CritDmg; 
		newData.SuperArmorRecoverDelay = SuperArmorRecoverDelay; 
		newData.SuperArmor = SuperArmor; 
		// The list fields are assigned by reference, so changing a list on the copy also changes
		// the cached table row.
		newData.SuperArmorRecoverRhythm = SuperArmorRecoverRhythm; 
		newData.SuperArmorRecoveryInterval = SuperArmorRecoveryInterval; 
		newData.RotateSpeed_f = RotateSpeed_f; 
		newData.RunSpeed_f = RunSpeed_f; 
		newData.FlySpeed_f = FlySpeed_f; 
		newData.MassFator_f = MassFator_f; 
		newData.mobaSkillIds = mobaSkillIds;  
		newData.OffsettingSkillId = OffsettingSkillId; 
		newData.AlertRange_f = AlertRange_f; 
		newData.LifeBarNum = LifeBarNum; 
		newData.AiKey = AiKey;      
		newData.AssaultId = AssaultId; 
		newData.ChargeId = ChargeId; 
		newData.SkinWidth = SkinWidth; 
		newData.ChargeDuration_f = ChargeDuration_f;     
		newData.FootType = FootType; 

		newData.TeamSkillId = TeamSkillId; 
		newData.ShowAnimationMoveTime = ShowAnimationMoveTime; 
		newData.StrengthGrowth = StrengthGrowth; 
		newData.IntelligenceGrowth = IntelligenceGrowth; 
		newData.ConstitutionGrowth = ConstitutionGrowth; 
		newData.DexterityGrowth = DexterityGrowth; 
		newData.MaxHP = MaxHP; 
		newData.PhysAtk = PhysAtk; 
		newData.MagicAtk = MagicAtk; 
		newData.PhysDef = PhysDef; 
		newData.MagicDef = MagicDef; 

		newData.Strength = Strength; 
		newData.Dexterity = Dexterity; 
		newData.Intelligence = Intelligence; 
		newData.Constitution = Constitution; 

		newData.PhysDefIgnore = PhysDefIgnore; 
		newData.MagicDefIgnore = MagicDefIgnore; 
		newData.AtkSpeedBounus = AtkSpeedBounus; 
		newData.MovementSpeedBounus = MovementSpeedBounus; 
		newData.CoolDown = CoolDown; 
		newData.NormalAtkDmgBounus = NormalAtkDmgBounus; 
		newData.SkillDmgBounus = SkillDmgBounus; 
		newData.PhysDmgBounus = PhysDmgBounus; 
		newData.MagicDmgBounus = MagicDmgBounus; 
		newData.SuperArmorDmgBounus = SuperArmorDmgBounus; 
		newData.TeamSkillEnergeBounus = TeamSkillEnergeBounus; 
		newData.NormalAtkLeech = NormalAtkLeech; 
		newData.SkillLeech = SkillLeech; 
		newData.CritDmgResist = CritDmgResist; 
		newData.HPRegen = HPRegen; 
		newData.CureBounus = CureBounus; 
		newData.DmgRefelect = DmgRefelect; 
		newData.NormalAtkDmgReduction = NormalAtkDmgReduction; 
		newData.SkillDmgReduction = SkillDmgReduction; 
		newData.PhysDmgReduction = PhysDmgReduction; 
		newData.MagicDmgReduction = MagicDmgReduction; 
		newData.SuperArmorDmgReduction = SuperArmorDmgReduction; 
		newData.StaggerResist = StaggerResist; 
		newData.KnockBackResist = KnockBackResist; 
		newData.KnockDownResist = KnockDownResist; 
		newData.KnockFlyResist = KnockFlyResist; 
		newData.KnockJuggledResist = KnockJuggledResist; 
		newData.BlackHoleResist = BlackHoleResist; 
		newData.PrimaryAttrType = this.PrimaryAttrType; 
		newData.StrConvertType = StrConvertType; 
		newData.StrConvertValue = StrConvertValue; 
		newData.DexConvertType = DexConvertType; 
		newData.DexConvertValue = DexConvertValue; 
		newData.IntConvertType = IntConvertType; 
		newData.IntConvertValue = IntConvertValue; 
		newData.ConConvertType = ConConvertType; 
		newData.ConConvertValue = ConConvertValue; 
		newData.AngerBounus = AngerBounus; 

		newData.TeamComboCameraDis = TeamComboCameraDis;
		return newData;
	}

	/// <summary>
	/// Enumerates every RefActor row in the table.
	/// </summary>
	public static IEnumerator<RefActor> GetEnumerator ()
	{
		return CatConfigDataBase<RefActor>.GetEnumeratorT ();
	}
}
