/// <summary>
/// Damage categories numbered zero to four, including Both, Cure and SuperAmmor.
/// </summary>
public enum DamageType
{
    PhysDmg,
    MagicDmg,
    Both,
    Cure,
    SuperAmmor
}
