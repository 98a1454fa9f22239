/// <summary>
/// Starts at 1, so zero is not a StationType member.
/// </summary>
public enum StationType
{
	Short = 1,
	Medium = 2,
	Long = 3,
	Repair = 4
}

public enum SpaceTimeType
{
	PAST,//过去
	PRESENT,//现在
	FUTURE,//未来
}
