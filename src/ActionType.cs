/// <summary>
/// What an ActionCmd asks the actor to do; the action controller keeps one handler per type.
/// </summary>
public enum ActionType
{
    Stop,
    Stand,
    FaceTo,
    RunForward,
    Tracking,
    TrackingStand,
    Farfrom,
    Attack,
    AuToAttack,
    GainSkill,
    FlashSkill,
    Roll,
    Show,
    Victory,
    Play,
}
