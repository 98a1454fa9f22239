/// <summary>
/// Why an invitation to a boss raid was turned down, as sent back to the inviter.
/// </summary>
public enum EBossInvadeRefuseReason : byte
{
    /// <summary>The player said no.</summary>
    REASON_IS_REFUSED = 0,
    /// <summary>The player was not in the main city to take it.</summary>
    REASON_IS_INVITED_IN_CITY = 1,
    /// <summary>Only friends may invite the player.</summary>
    REASON_IS_NOT_FRIEND = 2,
}
