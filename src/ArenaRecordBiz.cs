/*
 * Holds the arena record list, read once from the supplied data interface when the object is
 * constructed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaRecordBiz : CatBizBase
{
    private IAsyncArenaData mIAsyncArenaData;
    public List<ArenaRecordData> mArenaRecordList = new List<ArenaRecordData>();
    public ArenaRecordBiz(IAsyncArenaData iAsyncArenaData)
    {
        mIAsyncArenaData = iAsyncArenaData;
        mArenaRecordList = mIAsyncArenaData.GetArenaRecord();
    }
    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
