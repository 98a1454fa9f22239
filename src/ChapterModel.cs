/*
 * Keeps a player's chapter progress on top of static chapter and challenge tables. Init builds one
 * ChapterItemModel per Normal chapter. Server lists then fill star counts, daily challenge counts,
 * daily buy counts and reward flags. Unlock and pass answers come from star data:
 * SetChapterPassChanllenge scans stars to find a chapter's pass index, and CheckChallengeUnlock
 * compares a challenge's position against that cached index. Init must run before any per-chapter
 * call, because chapterDict is filled there and its indexer throws for missing chapters.
 * SetNewChapterId must run before InitChapterStarDict, because it sets the threshold that decides
 * default stars.
 */
using NetClient;
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// Most per-chapter answers are cached in ChapterItemModel flags, and only true results are cached.
/// A chapter that fails a check is checked again on the next call, while one that passes is never
/// checked again until a new model is built.
/// </summary>
public class ChapterModel : IPersistent
{
    /// <summary>
    /// The getters return the property itself rather than its value, so callers can subscribe to
    /// changes of the current chapter.
    /// </summary>
    ReactiveProperty<int> mCurChapterId = new ReactiveProperty<int>();

    ReactiveProperty<int> mCurChallengeId = new ReactiveProperty<int>();

    /// <summary>
    /// Progress threshold read by InitChapterStarDict: challenges in chapters whose id is above it
    /// start with zero stars.
    /// </summary>
    private int mNewChapterId;
    /// <summary>
    /// Holds one entry per Normal chapter, rebuilt by SetChapterRewardInfoList; lookups scan it
    /// linearly by chapter id.
    /// </summary>
    private List<ChapterGetRewardInfo> chapterRewardInfoList              = new List<ChapterGetRewardInfo>(); // 领取信息列表

    /// <summary>
    /// Holds every chapter from the table, including non-Normal ones; each loop over it skips
    /// non-Normal chapters itself.
    /// </summary>
    List<RefChapter> mChapterList = new List<RefChapter>();
    /// <summary>
    /// Values are star counts, where zero or less is treated as not passed by the pass and unlock
    /// checks.
    /// </summary>
    Dictionary<int, int> mChallengeStarDict = new Dictionary<int, int>();               //关卡星级字典，key是challengeId，value是星级
    Dictionary<int, int> mDailyChallengeTimesDict = new Dictionary<int, int>();         //关卡每日的挑战次数，key是challengeId
    Dictionary<int, int> mDailyChallengeBuyTimesDict = new Dictionary<int, int>();           //关卡每日的已购买次数，key是challengeId

    /// <summary>
    /// Only Normal chapters are added here, so indexing it with any other chapter id throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<int, ChapterItemModel> chapterDict = new Dictionary<int, ChapterItemModel>();

    private int starRewardFlag;

    public void Init()
    {
        // Calling Init a second time would throw, because chapterDict.Add rejects a chapter id
        // that is already present.
        mChapterList = RefChapter.GetAllChapter();
        for (int i = 0; i < mChapterList.Count;i++ )
        {
            ChapterItemModel chapterItem = new ChapterItemModel();
            RefChapter refChapter = mChapterList[i];
            if (refChapter.ChapterType != ChapterType.Normal)
                continue;

            chapterItem.chapterId = refChapter.ChapterId;
            chapterDict.Add(chapterItem.chapterId, chapterItem);
        }

        // The star-reward flag getters and setters go through biz, so it has to exist before
        // either is called.
        if (biz == null)
        {
            biz = new StageStarRewardBiz();
        }
    }

    public List<RefChapter> GetChapterList()
    {
        return mChapterList;
    }

    /// <summary>
    /// 开启新章节
    /// </summary>
    /// <param name="chapterId"></param>
    public void SetNewChapterId(int chapterId)
    {
        mNewChapterId = chapterId;
    }

    public int GetNewChapterId()
    {
        return mNewChapterId;
    }

    /// <summary>
    /// 设置当前章节
    /// </summary>
    /// <param name="chapterId"></param>
    public void SetCurChapterId(int chapterId)
    {
        mCurChapterId.Value = chapterId;
    }

    public ReactiveProperty<int> GetCurChapterId()
    {
        return mCurChapterId;
    }

    /// <summary>
    /// If the chapter's story challenge hasn't been read yet, the requested id is replaced by that
    /// story challenge, so the selection lands on the story instead. Example: pass index 1, and the
    /// pass challenge requires a story challenge at index 0; the current id becomes the story id,
    /// and both passIndexBeforBattle and the selected index become 0.
    /// </summary>
    public void SetCurChallengeId(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        // Fetched before any redirect, so it refers to the chapter of the id as passed in.
        ChapterItemModel chapterItem = chapterDict[refChallenge.chapterId];

        // 是否是第一个剧情章节
        bool fristStory = GetFristStoryUnRead(refChallenge.chapterId);
        if (fristStory)
        {
            challengeId = GetCurChallengeIdIfFristStory(refChallenge.chapterId);
        }

        mCurChallengeId.Value = challengeId;

        int challengeIndex = GetChallengeIndexOfChapter(challengeId);
        // In the story case the saved pass index is the story's own index, not the chapter's pass
        // index; the comment below says the reset is needed.
        if(fristStory)
        {
            //通关章节剧情下注意重置之前的选关数，否则会出现bug。
            passIndexBeforBattle = challengeIndex;
        }
        else
        {
            passIndexBeforBattle = chapterItem.passChallengeIndex;
        }

        SetSelChallengeIndex(refChallenge.chapterId, challengeIndex);
    }

    /// <summary>
    /// True only when all of these hold: the chapter's pass index is exactly 1, the pass challenge
    /// has a prerequisite, that prerequisite is a Story challenge, and the locally saved story
    /// record for this chapter is below zero. In every other case, including a prerequisite of 0,
    /// the result is false.
    /// </summary>
    public bool GetFristStoryUnRead(int chapterId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];

        if(chapterItem.passChallengeIndex == 1)
        {
            RefChallenge refChallenge = RefChallenge.GetRefdata(chapterItem.passChallengeId);
            if(refChallenge.reqChallenge != 0)
            {
                RefChallenge preRefChallenge = RefChallenge.GetRefdata(refChallenge.reqChallenge);

                Debug.Log("LocalSave.GetInt(ChapterModel.StoryRecord + chapterId)===" + LocalSave.GetInt(ChapterModel.StoryRecord + chapterId) + "===========" + chapterId + "============" + preRefChallenge.id);

                // The saved-record key is StoryRecord followed by the chapter id, so each chapter
                // keeps its own story record.
                if (preRefChallenge.challengeType == ChapterLevelType.Story && LocalSave.GetInt(ChapterModel.StoryRecord + chapterId) < 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 通关章节剧情下注意重置当前selChallengeId，否则会出现bug。
    /// </summary>
    /// <returns></returns>
    public int GetCurChallengeIdIfFristStory(int chapterId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        RefChallenge refChallenge = RefChallenge.GetRefdata(chapterItem.passChallengeId);
        return refChallenge.reqChallenge;
    }

    public ReactiveProperty<int> GetCurChallengeId()
    {
        return mCurChallengeId;
    }

    /// <summary>
    /// 章节奖励领取信息列表
    /// </summary>
    /// <returns></returns>
    public List<ChapterGetRewardInfo> GetChapterRewardInfoList()
    {
        return chapterRewardInfoList;
    }

    /// <summary>
    /// 初始化章节奖励领取信息
    /// </summary>
    /// <param name="_list"></param>
    public void SetChapterRewardInfoList(List<NetClient.CMsg_Chapter> _list)
    {
        chapterRewardInfoList.Clear();

        ChapterGetRewardInfo info = null;
        for (int i = 0; i < GetChapterList().Count; i++)
        {
            RefChapter refChapter = GetChapterList()[i];

            if (refChapter.ChapterType != ChapterType.Normal)
                continue;

            info = new ChapterGetRewardInfo(refChapter.ChapterId);
            chapterRewardInfoList.Add(info);
        }

        for (int i = 0; i < _list.Count; i++)
        {
            for (int j = 0; j < chapterRewardInfoList.Count; j++)
            {
                if (chapterRewardInfoList[j].chapterId == _list[i]._chapter_id)
                {
                    chapterRewardInfoList[j].Set(_list[i]);
                }
            }
        }
    }


    /// <summary>
    /// 是否已经领取过奖励
    /// </summary>
    /// <param name="_chapterId"></param>
    /// <returns></returns>
    public bool IsGetChapterReward(int _chapterId, ChapterLevelType _type)
    {
        for (int i = 0; i < chapterRewardInfoList.Count; i++)
        {
            if (chapterRewardInfoList[i].chapterId == _chapterId)
            {
                bool result = false;

                switch (_type){
                    case ChapterLevelType.Normal:
                        result = chapterRewardInfoList[i].normal_Flag;
                        break;
                    case ChapterLevelType.Elite:
                        result = chapterRewardInfoList[i].elit_Flag;
                        break;
                    case ChapterLevelType.Nightmare:
                        result = false;
                        break;
                }

                return result;
            }
        }

        return false;
    }


    /// <summary>
    /// 设置已经领取过了此章节奖励
    /// </summary>
    /// <param name="_chapterId"></param>
    public void SetGetChapterReward(int _chapterId,ChapterLevelType _type)
    {
        for (int i = 0; i < chapterRewardInfoList.Count; i++)
        {
            if (chapterRewardInfoList[i].chapterId == _chapterId)
            {
                switch (_type)
                {
                    case ChapterLevelType.Normal:
                        chapterRewardInfoList[i].normal_Flag = true;
                        break;
                    case ChapterLevelType.Elite:
                        chapterRewardInfoList[i].elit_Flag = true;
                        break;
                    case ChapterLevelType.Nightmare:
                        break;
                }
                break;
            }
        }
    }

    public int GetStarRewardFlag()
    {
        return biz.stageStarRewardFlag;
    }

    public void SetStarRewardFlag(int _value)
    {
        biz.stageStarRewardFlag = _value;
    }

    /// <summary>
    /// Rebuilds the star table for the normal and elite challenges of every Normal chapter.
    /// Chapters whose id is above mNewChapterId get 0 stars. Other challenges take the server's
    /// star value when stageInfo1 has one and 3 when it doesn't. Example: with mNewChapterId 3,
    /// every challenge in chapter 4 gets 0, while a chapter-2 challenge missing from stageInfo1
    /// gets 3.
    /// </summary>
    public void InitChapterStarDict(List<CustomPassPart1> stageInfo1)
    {
        mChallengeStarDict.Clear();

        for (int i = 0; i < mChapterList.Count; i++)
        {
            RefChapter chapter = mChapterList[i];
            if (chapter.ChapterType != ChapterType.Normal)
                continue;

            int chapterId = chapter.ChapterId;

            List<int> challengeList = chapter.ChallengeIds;

            for (int j = 0; j < challengeList.Count; j++)
            {
                int challengeId = challengeList[j];

                if (chapterId > mNewChapterId)
                {
                    // If a challenge id appears twice, the first value stays and the repeat is
                    // only logged.
                    if (!mChallengeStarDict.ContainsKey(challengeId))
                    {
                        mChallengeStarDict.Add(challengeId, 0);
                    }
                    else
                    {
                        CatDebugger.Log("重复id:" + challengeId);
                    }
                }
                else
                {
                    // 默认三星
                    int starNum = 3;
                    for (int k = 0; k < stageInfo1.Count; k++)
                    {
                        CustomPassPart1 info = stageInfo1[k];
                        if (info._custom_pass_id == challengeId)
                        {
                            starNum = info._star;
                            break;
                        }
                    }

                    if (!mChallengeStarDict.ContainsKey(challengeId))
                    {
                        mChallengeStarDict.Add(challengeId, starNum);
                    }
                    else
                    {
                        CatDebugger.Log("重复id:" + challengeId);
                    }
                }
            }

            challengeList = chapter.EliteID;

            // Repeats the normal-list logic for the elite list, sharing the same dictionary, so an
            // elite id that matches a normal id is logged as a duplicate.
            for (int k = 0; k < challengeList.Count; k++)
            {
                int challengeId = challengeList[k];

                if (chapterId > mNewChapterId)
                {
                    if (!mChallengeStarDict.ContainsKey(challengeId))
                    {
                        mChallengeStarDict.Add(challengeId, 0);
                    }
                    else
                    {
                        CatDebugger.Log("重复id:" + challengeId);
                    }
                }
                else
                {
                    // 默认三星
                    int starNum = 3;
                    for (int l = 0; l < stageInfo1.Count; l++)
                    {
                        CustomPassPart1 info = stageInfo1[l];
                        if (info._custom_pass_id == challengeId)
                        {
                            starNum = info._star;
                            break;
                        }
                    }

                    if (!mChallengeStarDict.ContainsKey(challengeId))
                    {
                        mChallengeStarDict.Add(challengeId, starNum);
                    }
                    else
                    {
                        CatDebugger.Log("重复id:" + challengeId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills daily counts for every normal and elite challenge of Normal chapters. A challenge not
    /// in stageInfo2 gets 0.
    /// </summary>
    public void InitChallengeDailyTimes(List<CustomPassPart2> stageInfo2)
    {
        mDailyChallengeTimesDict.Clear();

        for (int i = 0; i < mChapterList.Count; i++)
        {
            RefChapter chapter = mChapterList[i];
            if (chapter.ChapterType != ChapterType.Normal)
                continue;
            List<int> challengeList = chapter.ChallengeIds;
            for (int j = 0; j < challengeList.Count; j++)
            {
                int challengeId = challengeList[j];
                // 默认0次
                int times = 0;
                for (int k = 0; k < stageInfo2.Count; k++)
                {
                    CustomPassPart2 info = stageInfo2[k];
                    if (challengeId == info._custom_pass_id)
                    {
                        times = info._today_times;
                        break;
                    }
                }

                // Unlike the star table, this uses Add without a key check, so an id that appears
                // twice across chapters throws ArgumentException.
                mDailyChallengeTimesDict.Add(challengeId, times);
            }

            challengeList = chapter.EliteID;

            for (int j = 0; j < challengeList.Count; j++)
            {
                int challengeId = challengeList[j];
                // 默认0次
                int times = 0;
                for (int k = 0; k < stageInfo2.Count; k++)
                {
                    CustomPassPart2 info = stageInfo2[k];
                    if (challengeId == info._custom_pass_id)
                    {
                        times = info._today_times;
                        break;
                    }
                }

                mDailyChallengeTimesDict.Add(challengeId, times);
            }
        }
    }

    /// <summary>
    /// Only challenges listed by the server get an entry here; GetChallengeDailyBuyTimes adds a 0
    /// entry for the rest when they are first read. A repeated id in stageInfo3 makes Add throw.
    /// </summary>
    public void InitChallengeDailyBuyTimes(List<CustomPassPart3> stageInfo3)
    {
        mDailyChallengeBuyTimesDict.Clear();
        for (int j = 0; j < stageInfo3.Count; j++)
        {
            int challengeId = stageInfo3[j]._custom_pass_id;
            int times = stageInfo3[j]._buy_times;
            mDailyChallengeBuyTimesDict.Add(challengeId, times);
        }
    }

    /// <summary>
    /// 设置关卡每日挑战购买次数
    /// </summary>
    /// <param name="challengeId"></param>
    public void SetChallengeDailyBuyTimes(int challengeId, int times)
    {
        if (!mDailyChallengeBuyTimesDict.ContainsKey(challengeId))
        {
            mDailyChallengeBuyTimesDict.Add(challengeId, times);
        }
        else
        {
            mDailyChallengeBuyTimesDict[challengeId] = times;
        }
    }

    /// <summary>
    /// 获取关卡每日挑战购买次数
    /// </summary>
    /// <param name="challengeId"></param>
    public int GetChallengeDailyBuyTimes(int challengeId)
    {
        if (!mDailyChallengeBuyTimesDict.ContainsKey(challengeId))
        {
            mDailyChallengeBuyTimesDict.Add(challengeId,0);
            return 0;
        }
        else
        {
            return mDailyChallengeBuyTimesDict[challengeId];
        }
    }

    /// <summary>
    /// 设置关卡星级数据
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="starNum"></param>
    public void SetChallengeStarData(int challengeId, int starNum)
    {
        if (!mChallengeStarDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", challengeId, challengeId));
            return;
        }

        mChallengeStarDict[challengeId] = starNum;
    }

    /// <summary>
    /// 获取关卡星级数据
    /// 剧情返回0，普通，精英，恶梦返回实际星级
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetChallengeStarData(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        if(refChallenge.challengeType == ChapterLevelType.Story)
        {
            return 0;
        }

        if (!mChallengeStarDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", challengeId, challengeId));
            return 0;
        }
        return mChallengeStarDict[challengeId];
    }

    /// <summary>
    /// 获取所有关卡的星星总数
    /// </summary>
    /// <returns></returns>
    public int GetAllChallengeStarCount()
    {
        int totalStarCount = 0;
        foreach (int challengeId in mChallengeStarDict.Keys)
        {
            totalStarCount += mChallengeStarDict[challengeId];
        }

        return totalStarCount;
    }

    /// <summary>
    /// 设置当日挑战次数
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="times"></param>
    public void SetDailyChallengeTimes(int challengeId, int times)
    {
        mDailyChallengeTimesDict[challengeId] = times;
    }

    /// <summary>
    /// 获取关当日挑战次数
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetDailyChallengeTimes(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        int chapterId = refChallenge.chapterId;
        if (!mDailyChallengeTimesDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", chapterId, challengeId));
            return 0;
        }
        Debug.Log("================================" + mDailyChallengeTimesDict[challengeId]);
        return mDailyChallengeTimesDict[challengeId];
    }

    /// <summary>
    /// 查询refdata，获取总挑战次数
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetChallengeTimeForRefData(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        if(refChallenge.enterTimes == 0)
        {
            return 10;
        }
        return refChallenge.enterTimes;
    }

    /// <summary>
    /// Clears both daily tables, then writes 0 for every normal and elite challenge of Normal
    /// chapters. Indexer assignment is used here, so repeated ids don't throw. Buy-count entries
    /// that belonged to other challenges are gone after the reset.
    /// </summary>
    public void ResetDailyChallengeTimes()
    {
        mDailyChallengeTimesDict.Clear();
        mDailyChallengeBuyTimesDict.Clear();

        for (int i = 0; i < mChapterList.Count; i++)
        {
            RefChapter chapter = mChapterList[i];
            if (chapter.ChapterType != ChapterType.Normal)
                continue;
            List<int> challengeList = chapter.ChallengeIds;
            for (int j = 0; j < challengeList.Count; j++)
            {
                RefChallenge refChallenge = RefChallenge.GetRefdata(challengeList[j]);
                mDailyChallengeTimesDict[refChallenge.id] = 0;
                mDailyChallengeBuyTimesDict[refChallenge.id] = 0;
            }

            challengeList = chapter.EliteID;

            for (int k = 0; k < challengeList.Count; k++)
            {
                RefChallenge refChallenge = RefChallenge.GetRefdata(challengeList[k]);
                mDailyChallengeTimesDict[refChallenge.id] = 0;
                mDailyChallengeBuyTimesDict[refChallenge.id] = 0;
            }
        }
    }

    /// <summary>
    /// 加载章节关卡列表时，车次检查类型关卡是否可以解锁
    /// </summary>
    /// <param name="type"></param>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public int CheckChallengeUnlockForType(ChapterLevelType type, int chapterId)
    {
        RefChapter refChapter = RefChapter.GetRefData(chapterId);

        List<int> challengeIdList = null;
        if (type == ChapterLevelType.Normal)
        {
            challengeIdList = refChapter.ChallengeIds;
        }
        else if (type == ChapterLevelType.Elite)
        {
            challengeIdList = refChapter.EliteID;
        }

        //理论上不会出现这种情况。
        if (challengeIdList == null || challengeIdList.Count <= 0)
            return 0;

        // The pass index is refreshed before the scan, because CheckChallengeUnlock only reads the
        // cached index. The cast maps by underlying integer value, so Normal and Elite must have
        // the same values in both enums.
        SetChapterPassChanllenge(chapterId, (NormalOrElite)type);

        int selChanllengeIndex = challengeIdList[0];

        for (int i = 0; i < challengeIdList.Count; i++)
        {
            if (CheckChallengeUnlock(challengeIdList[i]))
            {
                selChanllengeIndex = challengeIdList[i];
            }
            else
            {
                break;
            }
        }

        ChapterItemModel chapterItem = chapterDict[chapterId];

        // The selection is reset to the pass index, not to the position of the returned id.
        chapterItem.selChallengeIndex = chapterItem.passChallengeIndex;
        return selChanllengeIndex;
    }

    /// <summary>
    /// 检查关卡是否已经解锁。
    /// 检查章节是否已经解锁，如果章节没有解锁，则不可能解锁子关卡，则直接返回false。
    /// 检查关卡是否已经解锁，需要先初始化章节的解锁情况。
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public bool CheckChallengeUnlockForChallengeId(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        RefChapter refChapter = RefChapter.GetRefData(refChallenge.chapterId);

        List<int> challengeIdList;

        if (refChallenge.challengeType != ChapterLevelType.Elite)
        {
            bool normalUnlock = CheckNormalChapterIsUnlock(refChallenge.chapterId);
            //章节都没有解锁就不需要解锁章节次关卡
            if (normalUnlock == false)
                return false;
            challengeIdList = refChapter.ChallengeIds;
        }
        else
        {
            bool eliteUnlock = CheckEliteChapterUnlock(refChallenge.chapterId);
            //章节都没有解锁就不需要解锁章节次关卡
            if (eliteUnlock == false)
                return false;
            challengeIdList = refChapter.EliteID;
        }
        SetChapterPassChanllenge(refChallenge.chapterId, (NormalOrElite)refChallenge.challengeType);

        ChapterItemModel chapterItem = chapterDict[refChallenge.chapterId];
        // As a side effect, the selected index is reset to the freshly computed pass index.
        chapterItem.selChallengeIndex = chapterItem.passChallengeIndex;

        int challengeIndex = challengeIdList.IndexOf(challengeId);

        if (challengeIndex <= chapterItem.passChallengeIndex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检查关卡是否已经解锁，找不到关卡返回false；
    /// 需要先确保refChapter已经获取。
    /// </summary>
    public bool CheckChallengeUnlock(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);

        RefChapter refChapter = RefChapter.GetRefData(refChallenge.chapterId);

        int challengeIndex = -1;
        if (refChallenge.challengeType != ChapterLevelType.Elite)
        {
            challengeIndex = refChapter.ChallengeIds.IndexOf(challengeId);
        }
        else
        {
            challengeIndex = refChapter.EliteID.IndexOf(challengeId);
        }

        if (challengeIndex < 0)
        {
            CatDebugger.LogError(string.Format("章节配表中找不到{0}关卡,请检查refdata", challengeId));
            return false;
        }
        ChapterItemModel chapterItem = chapterDict[refChallenge.chapterId];
        if (challengeIndex <= chapterItem.passChallengeIndex)
        {
            return true;
        }

        return false;
    }

    //找出当前关卡的前置难度关卡必须过难度3才能解锁当前关卡。
    private int SetElitePassChallenge(RefChapter refChapter)
    {
        int levelIndex = 0;
        for (int i = 0; i < refChapter.EliteID.Count; i++)
        {
            int levelId = refChapter.EliteID[i];
            RefChallenge refChallenge = RefChallenge.GetRefdata(levelId);
            int preStarRequest = GetChallengeStarData(refChallenge.reqChallenge);
            int starData = GetChallengeStarData(levelId);
            //满足上一个关卡3星解锁的条件，但是当前关卡星级小于0
            if (preStarRequest > 0 && starData <= 0)
            {
                levelIndex = i;
                return levelIndex;
            }

            levelIndex = i;
        }

        return levelIndex;
    }

    /// <summary>
    /// Returns the first position whose challenge has 0 or fewer stars and isn't a Story, or the
    /// last position if all are passed. Example: for [story, 2 stars, 0 stars] the story is skipped
    /// and 2 is returned. A fully passed list also returns the last position, so this index alone
    /// can't show that the chapter is complete.
    /// </summary>
    private int SetNormalPassChallenge(RefChapter refChapter)
    {
        int levelIndex = 0;
        for (int i = 0; i < refChapter.ChallengeIds.Count; i++)
        {
            int levelId = refChapter.ChallengeIds[i];
            RefChallenge refChallenge = RefChallenge.GetRefdata(levelId);
            int starData = GetChallengeStarData(levelId);
            levelIndex = i;
            if (starData <= 0 && refChallenge.challengeType != ChapterLevelType.Story)
            {
                return levelIndex;
            }
        }

        return levelIndex;
    }

    /// <summary>
    /// 通过匹配关卡星级查找通关数。
    /// </summary>
    /// <param name="chapterId"></param>
    public void SetChapterPassChanllenge(int chapterId, NormalOrElite type)
    {
        int passChanllengeIndex = -1;
        List<int> challengeIdList = null;

        RefChapter refChapter = RefChapter.GetRefData(chapterId);
        if (type == NormalOrElite.Normal)
        {
            passChanllengeIndex = SetNormalPassChallenge(refChapter);
            challengeIdList = refChapter.ChallengeIds;
        }
        else if (type == NormalOrElite.Elite)
        {
            passChanllengeIndex = SetElitePassChallenge(refChapter);
            challengeIdList = refChapter.EliteID;
        }

        if (passChanllengeIndex < 0)
        {
            CatDebugger.LogError(string.Format("在寻找章节{0}关卡的通过关数出错: ", chapterId));
            return;
        }

        ChapterItemModel chapterItem = chapterDict[chapterId];

        chapterItem.passChallengeIndex = passChanllengeIndex;
        chapterItem.passChallengeId = challengeIdList[passChanllengeIndex];

        // The show flags are set up once per chapter, not once per type, so only the first type
        // computed for a chapter seeds them.
        if (!chapterItem.isShowSeted)
        {
            //比游戏进度小的关卡都直接设置显示。
            RefChallenge refChallengeNormal = RefChallenge.GetRefdata(challengeIdList[passChanllengeIndex]);
            RefChallenge refChallengeStory = null;
            if (refChallengeNormal.reqChallenge != 0)
            {
                refChallengeStory = RefChallenge.GetRefdata(refChallengeNormal.reqChallenge);
            }
            for (int i = 0; i < challengeIdList.Count; i++)
            {
                bool isSet = false;

                // Challenges before the pass index are marked as shown, and so is the pass
                // challenge itself when it is a Story.
                if (i < passChanllengeIndex)
                {
                    isSet = true;
                }
                else if (i == passChanllengeIndex && refChallengeNormal.challengeType == ChapterLevelType.Story)
                {
                    //如果下一个关卡是剧情关，那么设置为已显示动画。
                    isSet = true;
                }

                // Exception: when the pass index is 1 and the pass challenge's prerequisite is a
                // Story, position 0 is left unmarked.
                if (i == 0 && passChanllengeIndex == 1 && refChallengeStory != null && refChallengeStory.challengeType == ChapterLevelType.Story)
                {
                    isSet = false;
                }

                // A false isSet never clears a flag; InitChallengeShow can only turn flags on.
                InitChallengeShow(refChapter.ChapterId, challengeIdList[i], isSet);
            }

            chapterItem.isShowSeted = true;
        }
    }

    /// <summary>
    /// 获取章节的通关关卡Id
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public int GetChapterPassChanllengeId(int chapterId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        return chapterItem.passChallengeId;
    }

    /// <summary>
    /// 获取章节通关的索引值
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public int GetChapterPassChanllengeIndex(int chapterId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        return chapterItem.passChallengeIndex;
    }

    /// <summary>
    /// 设置章节玩家当前选中关卡的索引
    /// 仅在通过关卡后，服务器回复后，刷新页面前调用一次
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="index"></param>
    public void SetSelChallengeIndex(int chapterId, int index)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        chapterItem.selChallengeIndex = index;
    }

    /// <summary>
    /// 获取关卡在章节内的顺序
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetChallengeIndexOfChapter(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        RefChapter refChapter = RefChapter.GetRefData(refChallenge.chapterId);

        int challengeIndex = 0;
        if (refChallenge.challengeType != ChapterLevelType.Elite)
        {
            challengeIndex = refChapter.ChallengeIds.IndexOf(challengeId);
        }
        else
        {
            challengeIndex = refChapter.EliteID.IndexOf(challengeId);
        }

        if (challengeIndex < 0)
        {
            CatDebugger.LogError(string.Format("查询不到{0}关卡:", challengeId));
            return 0;
        }

        return challengeIndex;
    }

    /// <summary>
    /// 获取章节选中的关卡
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public int GetSelChanllengeIndex(int chapterId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        return chapterItem.selChallengeIndex;
    }

    /// <summary>
    /// 检查章节是否已经通关。
    /// </summary>
    public bool CheckChapterIsPass(int chapterId, NormalOrElite type)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];

        if (type == NormalOrElite.Normal && chapterItem.isNorPassChapter)
            return true;

        if (type == NormalOrElite.Elite && chapterItem.isElitePassChapter)
            return true;

        RefChapter refChapter = RefChapter.GetRefData(chapterId);

        List<int> challengeIdList = null;

        if (type == NormalOrElite.Normal)
        {
            challengeIdList = refChapter.ChallengeIds;
        }
        else if (type == NormalOrElite.Elite)
        {
            challengeIdList = refChapter.EliteID;
        }

        if (challengeIdList == null || challengeIdList.Count <= 0)
        {
            return false;
        }

        //检查每一个章节的通关情况。
        for (int i = 0; i < challengeIdList.Count; i++)
        {
            int id = challengeIdList[i];
            RefChallenge refChallenge = RefChallenge.GetRefdata(id);
            int starData = GetChallengeStarData(id);
            if (starData <= 0 && refChallenge.challengeType != ChapterLevelType.Story)
            {
                return false;
            }
        }

        if (type == NormalOrElite.Normal)
        {
            chapterItem.isNorPassChapter = true;
        }
        else if (type == NormalOrElite.Elite)
        {
            chapterItem.isElitePassChapter = true;
        }

        return true;
    }

    /// <summary>
    /// 查询章节是否已经通关。
    /// </summary>
    /// <returns></returns>
    public bool ChapterIsPass(int chapterId, ChapterLevelType levelType)
    {
        bool isPass = false;
        ChapterItemModel chapterItem = chapterDict[chapterId];
        if (levelType != ChapterLevelType.Elite)
        {
            isPass = chapterItem.isNorPassChapter;
        }
        else
        {
            isPass = chapterItem.isElitePassChapter;
        }
        return isPass;
    }

    /// <summary>
    /// 检查章节是否解锁
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public bool CheckNormalChapterIsUnlock(int chapterId)
    {
        RefChapter refChapter = RefChapter.GetRefData(chapterId);

        if (refChapter.ChapterType != ChapterType.Normal)
        {
            return false;
        }

        ChapterItemModel chapterItem = chapterDict[chapterId];
        if (chapterItem.isNorUnLock)
            return chapterItem.isNorUnLock;

        int challeId = refChapter.ChallengeIds[0];
        RefChallenge refChallenge = RefChallenge.GetRefdata(challeId);

        bool isOpen = refChapter.ReqChapterId == 0 && refChallenge.reqChallenge == 0;
        // 首章为开启状态
        if (isOpen)
        {
            chapterItem.isNorUnLock = true;
            return chapterItem.isNorUnLock;
        }

        // 普通章节解锁需要指定前置章节
        if (refChapter.ReqChapterId != 0)
        {
            // A false result is stored too, but the early return above only reacts to true, so a
            // locked chapter is checked again on each call.
            chapterItem.isNorUnLock = CheckChapterIsPass(refChapter.ReqChapterId, NormalOrElite.Normal);
            return chapterItem.isNorUnLock;
        }

        return false;
    }

    /// <summary>
    /// 检查精英章节是否被解锁
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public bool CheckEliteChapterUnlock(int chapterId)
    {
        RefChapter refChapter = RefChapter.GetRefData(chapterId);

        if (refChapter.ChapterType != ChapterType.Normal)
        {
            return false;
        }

        ChapterItemModel chapterItem = chapterDict[chapterId];
        if (chapterItem.isEliteUnLock)
            return chapterItem.isEliteUnLock;

        bool isNormalPass = CheckChapterIsPass(chapterId, NormalOrElite.Normal);

        bool isEliteReCondition = false;
        int eliteCondition = refChapter.ReqChapterId;
        // 精英的开启标准为普通通关
        if (eliteCondition == 0)
        {
            isEliteReCondition = true;
        }
        else
        {
            // 检查精英通关情况。
            isEliteReCondition = CheckChapterIsPass(eliteCondition, NormalOrElite.Elite);
        }


        if (isNormalPass)
        {
            // 检查精英开启条件
            if (isEliteReCondition)
            {
                chapterItem.isEliteUnLock = true;
                return chapterItem.isEliteUnLock;
            }
        }

        return false;
    }

    /// <summary>
    /// 检查关卡是否为章节最后一个
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public bool IsLastChallengeOfChapter(int challengeId)
    {
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        if (refChallenge == null)
        {
            return false;
        }

        int chapterId = refChallenge.chapterId;
        int postPosition = refChallenge.posChallenge;

        // 已经是最后一个关卡了
        if (postPosition == 0)
        {
            return true;
        }

        // 后置关卡属于其他章节，说明当前关卡是本章节最后一个关卡
        RefChallenge postRefChallenge = RefChallenge.GetRefdata(postPosition);
        int postChapterId = postRefChallenge.chapterId;
        if (chapterId != postChapterId)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only ever turns a flag on: challenges already shown, or with isSet false, are left as they
    /// are.
    /// </summary>
    private void InitChallengeShow(int chapterId, int challengeId,bool isSet)
    {
        bool isShow = GetChallengeShow(chapterId, challengeId);
        if (!isShow)
        {
            if (isSet)
            {
                SetChallengeShow(chapterId, challengeId);
            }
        }
    }

    public void SetChallengeShow(int chapterId, int challengeId)
    {
        ChapterItemModel chapterItem = chapterDict[chapterId];
        if (!chapterItem.showActionDict.ContainsKey(challengeId))
        {
            chapterItem.showActionDict.Add(challengeId, false);
        }

        chapterItem.showActionDict[challengeId] = true;
    }

    /// <summary>
    /// 获取关卡是否显示
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public bool GetChallengeShow(int chapterId, int challengeId)
    {
        // Reading an unknown challenge stores false for it, so this getter also adds entries.
        ChapterItemModel chapterItem = chapterDict[chapterId];
        if (!chapterItem.showActionDict.ContainsKey(challengeId))
        {
            chapterItem.showActionDict.Add(challengeId, false);
        }
        return chapterItem.showActionDict[challengeId];
    }

    /// <summary>
    /// Written only by SetCurChallengeId: it holds the chapter's pass index at that moment, or the
    /// story challenge's index when the selection was redirected.
    /// </summary>
    private int passIndexBeforBattle;

    public int GetPassIndexBeforBattle()
    {
        return passIndexBeforBattle;
    }

    /// <summary>
    /// Once any game-play entry has been found open, this stays true and later calls skip the table
    /// scan.
    /// </summary>
    bool isGamePlayChanllenge = false;

    public StageStarRewardBiz biz;

    /// <summary>
    /// Built from the team name and the selected server id when the type's static fields are
    /// initialized. Later changes to either are not reflected in the key.
    /// </summary>
    public static string StoryRecord = CharacterMgr.Instance.TeamName + LoginMgr.Instance.selectedServer.id + "StoryRecord";

    public static string ChapterFristPass = CharacterMgr.Instance.TeamName + LoginMgr.Instance.selectedServer.id + "ChapterFristPass";

    /// <summary>
    /// Open as soon as any game-play entry's function needs a team level at or below the current
    /// one. Example: if the current team level is 12 and one entry needs 10, the result is true.
    /// </summary>
    public bool GetGamePlayChanllgeIsOpen()
    {
        if(isGamePlayChanllenge)
        {
            return true;
        }

        IEnumerator<RefGamePlay> enumerator = RefGamePlay.GetEnumerator();
        while(enumerator.MoveNext())
        {
            RefGamePlay refGamePlay = enumerator.Current;
            RefFunctionOpen refFunctionOpen = RefFunctionOpen.GetRefData(refGamePlay.functionID);
            if(CharacterMgr.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
            {
                isGamePlayChanllenge = true;
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Per-chapter state owned by ChapterModel. Its pass fields describe either the normal or the elite
/// list, depending on which was computed last.
/// </summary>
public class ChapterItemModel
{
    public int chapterId;
    /// <summary>
    /// The challenge id at passChallengeIndex in the list computed last.
    /// </summary>
    public int passChallengeId = 0;     //当前已经通过的最大关卡。
    public int selChallengeIndex = 0;           //选中了哪个关卡
    /// <summary>
    /// A position in either ChallengeIds or EliteID, and the unlock checks compare positions
    /// against it.
    /// </summary>
    public int passChallengeIndex = 0;           //当前已经通过的最大关卡。
    public bool isNorPassChapter = false;
    public bool isElitePassChapter = false;
    public bool isNorUnLock = false;
    public bool isEliteUnLock = false;
    /// <summary>
    /// Set true after the first SetChapterPassChanllenge call for the chapter, so show flags are
    /// seeded only once.
    /// </summary>
    public bool isShowSeted = false;        //标记章节的已经显示ChanllageId的已经通过的标记。
    /// <summary>
    /// Keyed by challenge id; a true value marks a challenge as already shown.
    /// </summary>
    public Dictionary<int, bool> showActionDict = new Dictionary<int, bool>();

}

/// <summary>
/// 领奖信息  (普通 精英 各一次)
/// </summary>
public class ChapterGetRewardInfo
{
    public int                          chapterId;
    public bool                         normal_Flag;            // 领取标记
    public bool                         elit_Flag;              // 领取标记

    public ChapterGetRewardInfo(int _chapterId)
    {
        this.chapterId = _chapterId;
        normal_Flag = false;
        elit_Flag  = false;
    }


    /// <summary>
    /// 服务器领取标记
    /// byte 1位 普通
    /// byte 2位 精英
    /// </summary>
    /// <param name="_data"></param>
    public void Set(CMsg_Chapter _data)
    {
        chapterId = _data._chapter_id;
        normal_Flag = (_data._reward & 0x01) > 0;
        elit_Flag  = (_data._reward & 0x02) > 0;
    }
}
