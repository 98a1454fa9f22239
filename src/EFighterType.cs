/// <summary>
/// None is 0, and Attacker and Defencer are each one higher than in EDungeonTeamType.
/// </summary>
public enum EFighterType
{
    None = 0,
    Attacker,
    Defencer,
    Thirder,
    // 网络战斗按分组区分：自己这组同攻方，其他组同守方
    FRIEND = Attacker,
    ENEMY = Defencer,
}
