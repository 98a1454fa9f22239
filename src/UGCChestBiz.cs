/// <summary>
/// 木箱详情窗口的数据：所选的木箱
/// </summary>
public class UGCChestBiz : CatBizBase
{
    /// <summary>
    /// Set once by the constructor; the chest window reads it to subscribe to the chest and to send
    /// requests.
    /// </summary>
    public UGCChestControl ChestCtrl { get; private set; }

    public UGCChestBiz(UGCChestControl _ctrl)
    {
        ChestCtrl = _ctrl;
    }
}
