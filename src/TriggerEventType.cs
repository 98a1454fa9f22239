/// <summary>
/// Values run 0 to 16 by position, so add new events only at the end.
/// </summary>
public enum TriggerEventType
{
    OpenDoor,//开门
    CloseDoor,//关门
    ChangeTime,//时间行泪
    PlayAnimation,//播放动画
    MoveCamera,//视角移动
    BossShow,//BOSS出场
    KillMonster,//杀怪
    AddHP, // 加血
    Bonfire, // 篝火
    MovieMode,	//电影模式
    MapTriggerPrompt,	// 地图触发区域提示
    ShowTimeMode,// 扬声器事件提示
    SetBGM,//设置BGM
    ChangePlayerPosition,//设置玩家位置
    ShowSpecialMonster,//Show 三色侯的展示
    UseTpsCamera,//使用俯视视角展示怪物,
    SceneBuff,	// 场景Buffer
}
