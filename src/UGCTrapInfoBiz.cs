/// <summary>
/// 陷阱信息窗口的业务对象：自己的某个陷阱。
/// </summary>
public class UGCTrapInfoBiz : CatBizBase
{
    public UGCItemTrap itemTrap { get; private set; }

    public UGCTrapInfoBiz(int _trapId)
    {
        // Looks up the trap by id in the BoUGCItem of type ME, which comes from the persistent UGC
        // map interface.
        BoUGCItem bo = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
        itemTrap = bo.GetTrapById(_trapId);
    }
}
