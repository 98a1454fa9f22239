/// <summary>
/// The two castles of a UGC battle: the attacker's headquarters and the defender's, with its
/// barracks and turrets.
/// </summary>
public partial class NewUGCBattleManager
{
    public NewUGCAttackHq attackHq;
    public NewUGCDefendHq defendHq;
}
