/// <summary>
/// FRIEND and ENEMY alias Attacker (1) and Defencer (2), so each pair compares equal.
/// </summary>
public enum EFighterType
{
    None = 0,
    Attacker,
    Defencer,
    Thirder,
    // 联机战斗中：己方、敌方
    FRIEND = Attacker,
    ENEMY = Defencer,
}
