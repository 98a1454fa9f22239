using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// The chapter map's star rewards: the chest for the stars earned over all stages, claimed in the
/// order of the star reward table, and each chapter's normal and elite chests. The server sends the
/// claimed items as its own item messages.
/// </summary>
public class StageStarRewardBiz : CatBizBase
{
    /// <summary>
    /// The star reward table row last claimed; its nextStar row is the chest on offer.
    /// </summary>
    public int stageStarRewardFlag;

    private ChapterModel Model
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>(); }
    }

    public int totalStar
    {
        get { return Model.GetAllChallengeStarCount(); }
    }

    /// <summary>
    /// Each chapter's chest claims, by chapter id.
    /// </summary>
    public Dictionary<int, ChapterGetRewardInfo> stageStarRewardDataList
    {
        get
        {
            Dictionary<int, ChapterGetRewardInfo> dict = new Dictionary<int, ChapterGetRewardInfo>();
            foreach (ChapterGetRewardInfo info in Model.GetChapterRewardInfoList())
            {
                dict[info.chapterId] = info;
            }
            return dict;
        }
    }

    public void SendGetStarReward(Action<bool> _callBack)
    {
        int nextStar = RefchallengeStarReward.GetRefData(stageStarRewardFlag).nextStar;
        Stage_ProtoSender.Send_CustomPassStarReward(nextStar, (send, recv) =>
        {
            bool ok = recv.InCode == InCodes.CustomPassStarRewardOk;
            if (ok)
            {
                stageStarRewardFlag = nextStar;
            }
            _callBack(ok);
        });
    }

    public void SendGetChapterStarReward(int _chapterId, ChapterLevelType _type, Action<bool> _callBack)
    {
        Stage_ProtoSender.Send_ChapterStarReward(_chapterId, _type, (send, recv) =>
        {
            bool ok = recv.InCode == InCodes.ChapterStarRewardOk;
            if (ok)
            {
                Model.SetGetChapterReward(_chapterId, _type);
            }
            _callBack(ok);
        });
    }
}
