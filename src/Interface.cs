using UnityEngine;

#region IInputable

/// <summary>
/// 输入处理接口
/// </summary>
public interface ICatGameInputHandler { }

/// <summary>
/// 移动输入
/// </summary>
public interface IMoveHandler : ICatGameInputHandler
{
    /// <summary>
    /// Returns whether the handler took the input. The enforced flag lets a caller push a move
    /// through regardless of the usual checks, so implementations should treat it as an override
    /// and not as a second vector.
    /// </summary>
    bool OnMove( Vector2 v, bool enforced );
}

/// <summary>
/// 旋转输入
/// </summary>
public interface IRotHandler : ICatGameInputHandler
{
    /// <summary>
    /// Same contract as OnMove, but for facing direction. Returning false tells the caller the
    /// rotation was not applied.
    /// </summary>
    bool OnRot( Vector2 v, bool enforced );
}

/// <summary>
/// 攻击输入
/// </summary>
public interface INormalAtkHandler : ICatGameInputHandler
{
    /// <summary>
    /// The click state lets one handler tell press, hold and release apart. The bool result reports
    /// whether the input was used.
    /// </summary>
    bool OnAtkInput(ClickState state);
    /// <summary>
    /// Lets callers ask whether an attack is in progress without sending more input.
    /// </summary>
    bool IsAttack { get; }
}

/// <summary>
/// 技能输入
/// </summary>
public interface ISkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// The index is a skill slot position, not a skill id.
    /// </summary>
    bool OnSkillInput(int _index);
}

/// <summary>
/// 团队技能输入
/// </summary>
public interface ITeamSkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// Takes no argument because there is a single team skill per team.
    /// </summary>
    bool OnTeamSkillInput();
}

/// <summary>
/// 特殊技能输入
/// </summary>
public interface ISpecialSkillHandler : ICatGameInputHandler
{
    bool OnSpecialSkillInput();
}

#endregion

#region IRestrict

/// <summary>
/// 操作限制
/// </summary>
public interface IRestrict
{
    /// <summary>
    /// 能否接受移动输入
    /// </summary>
    /// <value><c>true</c> if this instance can accept move input; otherwise, <c>false</c>.</value>
    bool CanAcceptMoveInput
    {
        get;
    }

    /// <summary>
    /// 是否可以移动
    /// </summary>
    bool CanMove { get; }

    /// <summary>
    /// 能否接受转向
    /// </summary>
    bool CanAcceptRotInput
    {
        get;

    }
	
    /// <summary>
    /// 能否可以攻击
    /// </summary>
    bool CanNormalAtk { get; }

    /// <summary>
    /// 能否使用技能
    /// </summary>
    bool CanCastSkill { get; }

    /// <summary>
    /// 能否切换主角
    /// </summary>
    bool CanSwitchCaptain { get; }

    /// <summary>
    /// 能否击打特效
    /// </summary>
    bool IsAcceptHitEffect { get; }

    /// <summary>
    /// 停止动画播放
    /// </summary>
    bool IsStopAnimator { get; }
}

#endregion

/// <summary>
/// Values are implicit, so each member's number is its position. Insert new members at the end, or
/// any stored or transmitted number will map to a different source.
/// </summary>
public enum ItemAcquiringType
{
	stage, //关卡
    diaShop, // 钻石商店
    pointShop, // 声望商店
    arenaShop, // 竞技场
    manaShop, // 魔力商店
    summon, // 召唤石
    MysteryShop, // 神秘商店
    ugcShop, // Ugc商店
    towerShop, // 摩天商店
    dueShop, // 决斗商店
    quickBuy, // 快速购买
    /// <summary>
    /// This member and trial are capitalised differently from their neighbours. Keep the names as
    /// they are, since the members are referenced by name.
    /// </summary>
    Boss, // Boss战20161121
    trial, // 历练之旅20161121
    arena, // 竞技场
    synchronize, // 试炼副本
    tower, // 摩天之路
    ugc, // ugc
	worldBoss, // 世界boss
    plunder, // 斗法
    resolve, // 斗法兑换
    guildShop   // 公会商店
}
