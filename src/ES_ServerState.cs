/// <summary>
/// Plain public-field structs for server address, map unit and state records, plus a five-value
/// server state enum.
/// </summary>
public struct ServerAddressData
{
    public string id;
    public string ip;
    public string po;
}

public struct ServerMapUnitData
{
    public int mX;
    public int mZ;
    public int mId;
}

/// <summary>
/// None is 0, so an unset ServerState reads as None.
/// </summary>
public enum ServerState
{
    None,
    Maintain,
    Hot,
    New,
    Other
}

public struct ServerStateData
{
    public string id;
    public int so;
    public string na;
    public int lo;
}
