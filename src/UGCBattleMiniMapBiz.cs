/// <summary>
/// UGC战斗小地图窗口的业务对象。
/// </summary>
public class UGCBattleMiniMapBiz : CatBizBase
{
}
