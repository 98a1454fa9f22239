using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// The chapter map's star rewards: the chest for the stars earned over all stages, claimed in the
/// order of the star reward table, and each chapter's normal and elite chests.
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
                CustomPassStarRewardOk msg = new CustomPassStarRewardOk();
                recv.UnPack(msg);
                stageStarRewardFlag = nextStar;
                ShowRewards(msg._rewards);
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
                ChapterStarRewardOk msg = new ChapterStarRewardOk();
                recv.UnPack(msg);
                Model.SetGetChapterReward(_chapterId, _type);
                ShowRewards(msg._rewards);
            }
            _callBack(ok);
        });
    }

    private void ShowRewards(GainItemBatch _rewards)
    {
        Singleton<ItemManager>.Instance.AddEquipList(_rewards._equip_set);
        AwardReceiveBiz awardBiz = new AwardReceiveBiz(_rewards._hero_set, _rewards._equip_set, _rewards._item_set);
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardBiz);
    }
}
