/// <summary>
/// Dungeon modes run in declaration order from None at zero to NewHero at twelve.
/// </summary>
public enum EDungeonType
{
    None,
    LevelChallenge, 
    Duelist,        
    N_3V3,          
    AsyncBattle,    
    N_PVE,          
    UGCMode,        
    BossInvade,     
    Tower,
    Trial,
    Novice,         
    Guild,
    NewHero
}
