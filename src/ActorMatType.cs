/// <summary>
/// The material set an actor's renderers use. InGame, the default, is the plain battle look.
/// </summary>
public enum ActorMatType
{
    InGame = 0,
    GUI,
    Ice,
    UGCAttack,
    UGCDefend,
    Map,
    UGCAttackDead,
    UGCDefendDead,
    Dead,
    Npc,
    Enemy_1,
    Enemy_2,
}
