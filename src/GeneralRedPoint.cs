/// <summary>
/// ArenaDef equals zero; ShardRobbed through FriendRecvEnergy are the bit values 2, 4, 8 and 16.
/// </summary>
public enum GeneralRedPoint
{
    ArenaDef = 0,

    ShardRobbed = 1 << 1,

    ChatPrivate = 1 << 2,

    FriendAddRequest = 1 << 3,

    FriendRecvEnergy = 1 << 4,
}
