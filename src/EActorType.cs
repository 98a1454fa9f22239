/// <summary>
/// Actor kinds with None at zero; Elite comes last at nine, after UGCBuild.
/// </summary>
public enum EActorType
{
    None,
    Player,
    Mob,
    Boss,
    Item,
    Breakable,
    CrystalLight,
    DefendTower,
    UGCBuild,                           //UGC自己创建的建筑物
    Elite
};
