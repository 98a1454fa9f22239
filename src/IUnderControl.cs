/*
 * Defines a timed control effect, driven through Enter, Process and Exit, that also reports input
 * limits through IRestrict. It also defines a manager that adds and removes effects by type and
 * filters input handlers.
 */
using UnityEngine;

/// <summary>
/// 受控状态
/// </summary>
public interface IUnderControl : IRestrict
{
    void Enter(float _duration);
    void RefreshDuration(float _duration);
    void Process();
    void Exit();
    float RemainingTime();
    Transform GetHitTransform();

    bool Over { get; }
    UnderControl EffectType { get; }
    Actor Caster { get; }
}

/// <summary>
/// 受控状态管理
/// </summary>
public interface IUnderControlMgr
{
    void Process();
    void AddUnderControl(UnderControl _effectType, float _duration, Actor _caster = null, int _ctrl_effect_id = 0);
    void DelUnderControl(UnderControl _effectType);
    void DellAllUnderControl();
    bool SuportInputHandler(ICatGameInputHandler _input);
}
