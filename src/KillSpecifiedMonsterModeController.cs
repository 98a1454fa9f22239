/*
 * Tracks kill counts for a stage that requires defeating specified monsters, and reports progress
 * to the UI. Init parses the stage arguments and posts the first progress. The caller then passes
 * each monster death to DealWithMobDeath, whose return value says whether the requirement is now
 * met.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillSpecifiedMonsterModeController : MonoBehaviour
{
    bool __isInitialized = false;

    private bool isOver;
    private StageData StageData;
    private float curTime;//已进行时间

    private bool isAnyActorId = false; //是否击杀actorId列表中任意怪物
    private int needKillTotalNum = 0; //完成挑战需要击杀指定怪物总数
    private int curKillTotalNum = 0; //当前击杀指定怪物总数

    //指定怪物列表
    private List<int> targetMobActorIdList = new List<int>();
    //指定怪物列表对应的数量
    private List<int> targetMobKillNum = new List<int>();

    //当前击杀数（对应列表顺序排列）
    private List<int> curKillNum = new List<int>();
    
    public void Init(StageData _stageData)
    {
        StageData = _stageData;
        __isInitialized = true;

        this.StageData = _stageData;
        isOver = false;

        isAnyActorId = false;
        needKillTotalNum = 0;
        curKillTotalNum = 0;

        targetMobActorIdList.Clear();
        targetMobKillNum.Clear();
        curKillNum.Clear();

        // arguments holds "id,count" pairs separated by ';'; e.g. "101,3;102,2" gives targets 101
        // and 102 needing 3 and 2, a total of 5. An id of 0 switches to counting any kill, with
        // its count as the total, and stops the parsing; pairs before it stay in the lists.
        var idListArguments = this.StageData.arguments.Split(';');
        for (int i = 0; i < idListArguments.Length; i++)
        {
            var idArguments = idListArguments[i].Split(',');
            if (int.Parse(idArguments[0]) == 0)
            {
                isAnyActorId = true;
                needKillTotalNum = int.Parse(idArguments[1]);
                break;
            }

            targetMobActorIdList.Add(int.Parse(idArguments[0]));
            targetMobKillNum.Add(int.Parse(idArguments[1]));
            // Index i matches the entry just added because exactly one entry is appended per loop.
            needKillTotalNum += targetMobKillNum[i];
            curKillNum.Add(0);
        }

        RefreshTaskProgress();
    }

    public bool DealWithMobDeath(int _actorId)
    {
        // Every reported death raises the total, even for ids not in the list; the total decides
        // completion only in any-monster mode.
        curKillTotalNum++;

        if (isAnyActorId)
        {
            RefreshTaskProgress();
            return CheckIsComplete();
        }

        // Only the first matching entry is credited; an unlisted id returns false without
        // refreshing progress.
        for (int i = 0; i < targetMobActorIdList.Count; i++)
        {
            if (_actorId == targetMobActorIdList[i])
            {
                curKillNum[i]++;
                RefreshTaskProgress();
                return CheckIsComplete();
            }
        }

        return false;
    }

    bool CheckIsComplete()
    {
        if (isAnyActorId)
        {
            if (curKillTotalNum >= needKillTotalNum)
            {
                return true;
            }
            return false;
        }

        for (int i = 0; i < targetMobKillNum.Count; i++)
        {
            // Each listed target must reach its own count; extra kills of one target do not make
            // up for another.
            if (targetMobKillNum[i] > curKillNum[i])
            {
                return false;
            }
        }
        return true;
    }

    private void RefreshTaskProgress()
    {
        if (isAnyActorId)
        {
            MsgSender.SendMsg(SendType.PveTaskProgress, 1, GameMessage.GetLang("DefeatEnemy"), curKillTotalNum, needKillTotalNum);
        }
        else if (targetMobKillNum.Count == 1)
        {
            MsgSender.SendMsg(SendType.PveTaskProgress, 1, GameMessage.GetLang(RefActor.GetRefData(targetMobActorIdList[0]).Name), curKillNum[0], targetMobKillNum[0]);
        }
        else if (targetMobKillNum.Count == 2)
        {
            MsgSender.SendMsg(SendType.PveTaskProgress, 1, GameMessage.GetLang(RefActor.GetRefData(targetMobActorIdList[0]).Name), curKillNum[0], targetMobKillNum[0]);
            MsgSender.SendMsg(SendType.PveTaskProgress, 2, GameMessage.GetLang(RefActor.GetRefData(targetMobActorIdList[1]).Name), curKillNum[1], targetMobKillNum[1]);
        }
    }
}
