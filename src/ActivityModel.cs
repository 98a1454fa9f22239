/*
 * Requests the open-service activity list from the server and handles the reply. An
 * ActivityQueryResult whose JSON names the OpenService activity with result OpOk is handed to a
 * new ActivityGiftWeekBiz. Other results and OpNg replies are logged, and any other reply code is
 * ignored. The classes below are JSON shapes mapped by LitJson, which matches fields by name.
 */
using System.Collections.Generic;
using NetClient;
public class ActivityModel : IActivityModel , IPersistent
{
    public ActivityModel()
    {

    }
    public void Init()
    { 
    
    }

    public void RequestOpenServiceActivity()
    {
        // The reply arrives later through OnResp_OpenServiceActivity.
        ProtoSender.Send_OpenServiceActivity("OpenService", "List", OnResp_OpenServiceActivity);
    }
    private void OnResp_OpenServiceActivity(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            //查询自己活动
            case InCodes.ActivityQueryResult:
                {
                    ActivityQueryResult msg = new ActivityQueryResult();
                    _protoRecv.UnPack(msg);
                    // An empty or missing JSON payload is skipped without logging.
                    if (!string.IsNullOrEmpty(msg._jdata))
                    {
                        OpenServiceActivityJsonData jdata = LitJson.JsonMapper.ToObject<OpenServiceActivityJsonData>(msg._jdata);
                        if (jdata._activity == "OpenService" && jdata._result == "OpOk")
                        {
                            ActivityGiftWeekBiz bizOpenService = new ActivityGiftWeekBiz(jdata);
                        }
                        else
                        {
                            CatDebugger.LogError("RequestOpenServiceActivity OpNg         result : " + jdata._result);
                        }
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.LogError("RequestOpenServiceActivity OpNg");
                break;
        }
    }
}


public class OpenServiceActivityJsonData
{
    #region protocol
    public string _activity;
    public string _action;
    public string _result;
    /// <summary>
    /// Nested list of activity entries, each holding an id and a flag.
    /// </summary>
    public List<List<OpenServiceActivityIdJsonData> > _a = new List<List<OpenServiceActivityIdJsonData>>();
    public int _f;
    public int _t;
    public int _d;
    public int _h;
    #endregion
}


public class OpenServiceActivityIdJsonData
{
    #region protocol
    public int id;
    public bool f;
    #endregion
}

public class OpenServiceActivityJsonData2
{
    #region protocol
    public string _activity;
    public string _action;
    public string _result;
    /// <summary>
    /// Alternate reply shape carrying task configuration entries.
    /// </summary>
    public List<OpenServerTaskData> _cfg = new List<OpenServerTaskData>();
    #endregion
}
