/// <summary>
/// Equipment class requirement: None at zero, then Attacker, Defenser and Assist.
/// </summary>
public enum EquiptClassRequire
{
    None, 
    Attacker, 
    Defenser, 
    Assist,
}
