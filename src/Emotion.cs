/// <summary>
/// Emote ids with explicit values, from None at zero to Idle at twelve.
/// </summary>
public enum Emotion
{
    None = 0,
    Laugh = 1,
    Sad = 2,
    Thank = 3,
    Threaten = 4,
    Yes = 5,
    No = 6,
    Query = 7,
    Wave = 8,
    Cheer = 9,
    Think = 10,
    Victory = 11,
    Idle = 12,
}
