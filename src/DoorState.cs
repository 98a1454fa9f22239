/// <summary>
/// DoorLocalState puts None last at two; DoorState has only Closed and Opened.
/// </summary>
public enum DoorLocalState
{
	Close,
	Open,
    None,
}

public enum DoorState
{
	Closed,
	Opened,
}
