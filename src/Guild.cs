/// <summary>
/// Guild job ranks with None at zero, and member operations with explicit ids one to six.
/// </summary>
public enum GuildJob
{
    None = 0,
    President = 1,
    VicePresident = 2,
    Elite = 3,
    Normal = 4,
}

public enum GuildMemberOperation
{
    AddFriend = 1,
    KickOut = 2,
    Demise = 3,
    AppointVicePresident = 4,
    AppointElite = 5,
    AppointNormal = 6,
}
