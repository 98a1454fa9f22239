/// <summary>
/// C_Normal is pinned to 0, and N_3v3 and N_1v1 follow as 1 and 2.
/// </summary>
public enum TeamType	// 3v3队伍类型
{
    C_Normal = 0,// 3人初始
    N_3v3,		// 3v3 普通队
    N_1v1		// 1v1 普通队
};
