using UnityEngine;

/// <summary>
/// The battle manager of a UGC castle battle: the captain may be switched only once the switch
/// cooldown has passed, and heroes hit bosses for a configured share of their damage.
/// </summary>
public partial class NewUGCBattleManager : BaseBattleManager
{
    public bool isFirstHeroCanSwitchCaptain = true;
    public bool isSecondHeroCanSwitchCaptain = true;
    public bool isThirdHeroCanSwitchCaptain = true;

    private float nextSwitchTime = 0f;

    public bool IsHeroSwitchEnable()
    {
        return Time.time >= nextSwitchTime;
    }

    /// <summary>
    /// Makes _newCaptain the captain in place of _mainHero; _startCD starts the switch cooldown.
    /// </summary>
    public void SwitchHero(Actor _mainHero, Actor _newCaptain, bool _startCD)
    {
        SetCaptainActor(_newCaptain);
        if (_startCD)
        {
            nextSwitchTime = Time.time + RefGeneral.GetFloatValue("UGCSwitchCaptainCD", 0f);
        }
    }

    /// <summary>
    /// Cuts a hero's hit on a boss to UGCHeroHurtBossPercent ten-thousandths; other hits keep
    /// their damage. _hurt is negative for damage.
    /// </summary>
    public static void CalculteHurtPersent(RefActor _caster, RefActor _target, ref int _hurt)
    {
        if (_caster == null || _target == null || _caster.ActorType != EActorType.Player || _target.ActorType != EActorType.Boss)
        {
            return;
        }
        _hurt = (int)(_hurt * RefGeneral.GetIntValue("UGCHeroHurtBossPercent", 10000) / 10000f);
    }
}
