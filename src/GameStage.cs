/// <summary>
/// 游戏阶段
/// </summary>
public enum GameStage
{
	/// <summary>
	/// Launch is 1, so an unset stage field (0) matches no member.
	/// </summary>
	Launch = 1,
	Login,
	MainCity,
	LevelSelect,
	Dungeon,
    Novice,     // 新手引导
    Test,
}
