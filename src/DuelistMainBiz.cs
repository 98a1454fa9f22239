/// <summary>
/// Wraps the duelist model taken from PersistentMgr in the constructor and forwards its requests.
/// OpenDuelistMainWin builds one instance, fetches duelist info through it, and opens the main
/// window with that instance as its data.
/// </summary>
public class DuelistMainBiz : CatBizBase
{
    public IDuelistModel Model;

    public DuelistMainBiz()
    {
        Model = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistModel>();
    }
    protected override void OnAfterReconnected()
    {

    }

    public static void OpenDuelistMainWin(System.Action _callBack)
    {
        var biz = new DuelistMainBiz();
        // On failure only an error is logged, the caller's callback is not run and no window
        // opens; on success the callback runs before OpenWindow.
        biz.ReqDuelistInfo((success) =>
        {
            if (success)
            {
                if (_callBack != null)
                    _callBack();
                Singleton<UIWindowController>.Instance.OpenWindow(DuelistMainWin.WinName, biz, null);
            }
            else
                CatDebugger.LogError("OpenDuelistMainWin err");
        });
    }

    public void ReqDuelistInfo(System.Action<bool> _callBack)
    {
        Model.ReqDuelistInfo((success) =>
        {
            if (_callBack != null)
            {
                _callBack(success);
            }
        });
    }


    public void QueryInChallengeDur(System.Action<bool> _cb)
    {
        this.Model.QueryInChallengeDur(_cb);
    }
}
