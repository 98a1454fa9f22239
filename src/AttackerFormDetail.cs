/// <summary>
/// The attacker's side of a UGC battle, as UgcBattleInfoData carries it beside the defender's
/// OppoDefenderForm.
/// </summary>
public class AttackerFormDetail
{
}
