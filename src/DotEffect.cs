/*
 * Computes the per-tick amount of a damage-over-time or heal effect from the caster's and the
 * target's current stats. A raw value is chosen by damage type and scaled by the config's DmgPer
 * in ten-thousandths. It is then reduced by the target's resistance matching the dot type.
 */
using UnityEngine;

public class DotEffect
{
    private ActorInfo dotCaster;
    private ActorInfo dotHitBy;
    private RefDotInfo refData;
    public DotEffect(RefDotInfo _dotInfo, ActorInfo _caster, ActorInfo _hitBy)
    {
        refData = _dotInfo;
        dotCaster = _caster;
        dotHitBy = _hitBy;
    }
    public ActorInfo DotCaster { get { return dotCaster; } }
    public ActorInfo DotHitBy { get { return dotHitBy; } }
    public RefDotInfo RefData { get { return refData; } }
    public int DotId { get { return RefData.Id; } }
    public static DotEffect CreateDot(RefDotInfo _dotInfo, ActorInfo _caster, ActorInfo _hitBy)
    {
        if (_dotInfo == null)
        {
            return null;
        }
        return new DotEffect(_dotInfo, _caster, _hitBy);
    }
    public int CalculateHarmValue(DamageType _dmgType)
    {
        // Damage types not listed leave the result at 0; both caster and target are dereferenced,
        // so neither may be null.
        int dotValue = 0;
        int dValue = 0;
        int dotStandardValue = 0;
        switch (_dmgType)
        {
            case DamageType.PhysDmg:
                // Attack minus half of defence, but never below 30% of attack: PhysAtk 1000 and
                // PhysDef 600 give max(700, 300) = 700, and DmgPer 2000 turns it into 140.
                dValue = dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.PhysDef).Value * 0.5f);
                dotStandardValue = (int)(dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.3f);
                dotValue = (int)(Mathf.Max(dValue, dotStandardValue) * refData.DmgPer * 0.0001f);
                break;
            case DamageType.MagicDmg:
                dValue = dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.MagicDef).Value * 0.5f);
                dotStandardValue = (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.3f);
                dotValue = (int)(Mathf.Max(dValue, dotStandardValue) * refData.DmgPer * 0.0001f);
                break;
            case DamageType.Both:
                // Both channels are summed on each side before the max is taken, and the result is
                // halved.
                dValue = dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.PhysDef).Value * 0.5f) +
                   dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.MagicDef).Value * 0.5f);
                dotStandardValue = (int)(dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.3f) +
                    (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.3f);
                dotValue = (int)(Mathf.Max(dValue, dotStandardValue) * refData.DmgPer * 0.0001f * 0.5f);
                break;
            case DamageType.Cure:
                // Heals scale only with MagicAtk and DmgPer, boosted by the caster's CureFix and
                // the target's CureBounus in ten-thousandths: 1000, 2000, 500 and 500 give 1000 *
                // 0.2 * 1.1 = 220.
                dotValue = (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * refData.DmgPer * 0.0001f *
                    (1f + dotCaster.Refdata.CureFix * 0.0001f + dotHitBy.Refdata.CureBounus * 0.0001f));
                break;
        }
        switch (refData.Type)
        {
            case DotType.Poison:
                // Resistances are in ten-thousandths: PoisonReduce 2500 turns 140 into 105.
                dotValue = (int)((1 - dotHitBy.Properties.Get(ActorPropertyType.PoisonReduce).Value * 0.0001f) * dotValue);
                break;
            case DotType.Burn:
                dotValue = (int)((1 - dotHitBy.Properties.Get(ActorPropertyType.BurnReduce).Value * 0.0001f) * dotValue);
                break;
            case DotType.Bleed:
                dotValue = (int)((1 - dotHitBy.Properties.Get(ActorPropertyType.BleedReduce).Value * 0.0001f) * dotValue);
                break;
            case DotType.Plague:
                dotValue = (int)((1 - dotHitBy.Properties.Get(ActorPropertyType.PlagueReduce).Value * 0.0001f) * dotValue);
                break;
            // Heal and any other dot type keep the value unreduced.
            case DotType.Heal:
                break;
            default:
                break;
        }
        return dotValue;
    }
}
