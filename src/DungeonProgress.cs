/*
 * Runs one step of a dungeon's progress. It spawns the units, or waves of units, that a trigger
 * row lists, and tracks which spawned monsters are alive or dead. It decides when the step is
 * passed. The stage enables it by running SetEnable, or TimingRefreshPhaseMonster for timed
 * triggers, and reports each spawned instance through AddMobId. OnActorDead then updates the alive
 * and dead lists, may start the next wave, and calls CheckIsCanPass. When that passes,
 * PassThisProgress runs the completion events. The isRefreshMonster flag is shared between these
 * paths and holds off both wave advancing and kill-based passing while a delayed or timed spawn is
 * still pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本推进控制类
/// </summary>
public class DungeonProgress
{
    public int dungeonProgressId { get; private set;} //副本进程id

    /// <summary>
    /// Set during a delayed wave spawn and for the whole run of the timed-wave coroutine; while
    /// true, OnActorDead starts no new wave, and KillAllMonster and KillSpecifiedMonster checks
    /// return false.
    /// </summary>
    public bool isRefreshMonster; //判断是否可开启新的怪物波次

    //构造
    public DungeonProgress(int _dungeonProgressId, DungeonStage _dungeonStage, TriggerData _triggerData, int[] _prevDungeonProgressIds)
    {
        dungeonProgressId = _dungeonProgressId;
        currentDungeonStage = _dungeonStage;
        triggerData = _triggerData;
        PrevDungeonProgressIds = _prevDungeonProgressIds;
        // Plot and conveyor triggers spawn nothing to kill, so they count as passed from the
        // moment they are built.
        if (triggerData.TriggerType == MapTriggerType.PlotTrigger || triggerData.TriggerType == MapTriggerType.Conveyor)
        {
            Passed = true;
        }
        else
        {
            Passed = false;
        }
    }

    public int[] PrevDungeonProgressIds { get; protected set; }

    public bool Passed { get; protected  set; }

    //怪物实例id表
    protected List<long> monsterInstIdList = new List<long>();
    //死亡怪物实例id表
    protected List<long> deadMonsterInstIdList = new List<long>(); 

    //怪物对应id表的缓存，用于判断防守特定怪物结束该阶段
    protected Dictionary<long, int> instId2MonsterId = new Dictionary<long, int>();

    //死亡怪物id表
    protected List<int> deadMonsterActorIdList = new List<int>(); 

    private DungeonStage currentDungeonStage; //当前副本类

    /// <summary>
    /// Kept from construction and read by every method except CheckIsCanPass, which looks the row
    /// up again by dungeonProgressId.
    /// </summary>
    public TriggerData triggerData;

    public int PhaseAmount; //防守怪物总波次
    public int MonsterMinValue; //怪物剩余值
    /// <summary>
    /// One-based wave counter; every wave lookup indexes the wave strings with curPhase - 1, so the
    /// first wave is entry 0.
    /// </summary>
    public int curPhase = 1; //当前怪物波次

    /// <summary>
    /// Seconds left before isRefreshMonster is cleared after a delayed wave; counted down by
    /// DelayRefreshMoster.
    /// </summary>
    private float delayTime; //延迟刷怪时间计时

    #region 设置开关
    public IEnumerator SetEnable()
    {
        yield return new WaitForSeconds(triggerData.WaitTime);

        // With no wave strings, every unit in the trigger is spawned at once; TimingRefresh
        // triggers spawn nothing here because their coroutine does the spawning.
        if (string.IsNullOrEmpty(triggerData.RefreshMonsterDate) && string.IsNullOrEmpty(triggerData.RefreshMonsterDate1))
        {
            if (triggerData.TriggerType != MapTriggerType.TimingRefresh)
            {
                //刷Unit怪物
                for (int i = 0; i < triggerData.Units.Count; i++)
                {
                    UnitData refGenerate = UnitData.GetRefData(triggerData.Units[i]);
                    RefActor info = RefActor.GetRefData(refGenerate.ActorId);
                    // Units whose actor row is missing are skipped rather than spawned.
                    if (info == null)
                    {
                        continue;
                    }
                    // Breakable props are loaded through their own path, not as fighting monsters.
                    if (info.ActorType == EActorType.Breakable)
                    {
                        currentDungeonStage.LoadBreakable(triggerData.Units[i]);
                    }
                    else
                    {
                        if (!triggerData.IsDelayRefreshMonster)
                        {
                            currentDungeonStage.RefreshMonster(triggerData.Units[i], EFighterType.Defencer, true, false, false);
                        }
                        else//延迟刷怪
                        {
                            currentDungeonStage.DelayRefreshMonster(triggerData.Units[i], dungeonProgressId, false);
                        }
                    }
                }
            }
        }
        else
        {
            // Wave mode: only the first wave is spawned now, and later waves come from
            // OnActorDead. RefreshMonsterDate1, the group-based format, wins when it is set.
            PhaseAmount = triggerData.PhaseAmount;
            if (string.IsNullOrEmpty(triggerData.RefreshMonsterDate1))
            {
                RefreshPhaseMonster(curPhase - 1);
            }
            else
            {
                RefreshPhaseMonster1(curPhase - 1);
            }
        }
        
        //刷事件
        for (int i = 0; i < triggerData.EnterEventIDs.Count; i++)
        {
            // Enter events fire after the spawning above, in both the plain and the wave branch.
            currentDungeonStage.ExecuteTriggerEvent(triggerData.EnterEventIDs[i]);
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// Resets the tracking lists and the pass flag; curPhase, PhaseAmount and isRefreshMonster keep
    /// their values.
    /// </summary>
    public void Clear()
    {
        monsterInstIdList.Clear();
        deadMonsterInstIdList.Clear();
        instId2MonsterId.Clear();
        deadMonsterActorIdList.Clear();
        Passed = false;
    }
    /// <summary>
    /// Dictionary.Add throws if the same instance id is registered twice.
    /// </summary>
    public void AddMobId(long _mobInstId, int _generateId)
    {
        monsterInstIdList.Add(_mobInstId);
        instId2MonsterId.Add(_mobInstId, _generateId);
    }

    private void DelayRefreshMoster(float _deltaTimie)
    {
        // Registered as a per-frame update callback; once the countdown reaches zero it clears the
        // flag and unregisters itself, so it runs only while a delay is active.
        delayTime -= Time.deltaTime;
        if (delayTime <= 0)
        {
            isRefreshMonster = false;
            GameTimer.Instance.UpdateCallBack.Del(DelayRefreshMoster);
            delayTime = 0;
        }
    }
    
    #region 怪物死亡,继续刷怪
    /// <summary>
    /// Expects UserData to be a UnitData, since the cast below fails otherwise; the actor id is
    /// stored so KillSpecifiedMonster can count deaths per actor type.
    /// </summary>
    public void OnActorDead(ActorInfo _info)
    {
        monsterInstIdList.Remove(_info.InstId);
        deadMonsterInstIdList.Add(_info.InstId);
        UnitData refGenerate = (UnitData)_info.UserData;
        deadMonsterActorIdList.Add(refGenerate.ActorId);
        if (_info.ActorType == EActorType.Boss)
        {
            MsgSender.SendMsg(SendType.BossDead, _info);
        }
        // The next wave starts once the live count drops to the current wave's MonsterMinValue.
        // For example, with MonsterMinValue 2 and three alive, one death leaves two and advances
        // curPhase from 1 to 2, provided PhaseAmount is larger. Timed triggers advance through
        // their coroutine instead.
        if (!isRefreshMonster && triggerData.TriggerType != MapTriggerType.TimingRefresh && curPhase < PhaseAmount
           && monsterInstIdList.Count <= MonsterMinValue)
        {
            curPhase++;
            // The flag is raised before spawning so that, during the delay, neither another wave
            // nor a kill-based pass can happen.
            if (triggerData.IsDelayRefreshMonster)
            {
                isRefreshMonster = true;
                delayTime = triggerData.DelayTime;
                GameTimer.Instance.UpdateCallBack.Add(DelayRefreshMoster, false);
            }
            if (string.IsNullOrEmpty(triggerData.RefreshMonsterDate1))
            {
                RefreshPhaseMonster(curPhase - 1);
            }
            else
            {
                RefreshPhaseMonster1(curPhase - 1);
            }
        }
        //每次死亡都要判断这个当前进程是否已经结束			

        if (CheckIsCanPass())
        {
            // Checked on every death, so the step passes on the first kill that satisfies its
            // completion type; the flag is then cleared.
            PassThisProgress(); //改变该怪物刷出进程状态，通知DungeonStage处理关闭防线
            isRefreshMonster = false;
        }
    }
    #endregion

    #region 检查该进程当前是否结束
    public bool CheckIsCanPass()
    {
        // A fresh lookup by dungeonProgressId that shadows the field; a missing row means the step
        // can never pass here.
        TriggerData triggerData = TriggerData.GetRefData(dungeonProgressId);
        if (triggerData != null)
        {
            switch (triggerData.TriggerCompleteType)
            {
                case DungeonPassType.KillAllMonster:
                    {
                        // Passes only when no spawn is pending and no registered monster is alive.
                        return !isRefreshMonster && !(monsterInstIdList.Count > 0);
                    }
                case DungeonPassType.KillAllBoss:
                    {						
                        // This check ignores isRefreshMonster, so it can pass while a delayed wave
                        // is still pending.
                        return JudgeAllBossDead();						
                    }
                case DungeonPassType.KillSpecifiedMonster:
                    {						
                        return (!isRefreshMonster && JudgeSpecifiedMonsterDead());						
                    }
                default:
                    {
                        // Any other completion type passes on the first death that reaches this
                        // check.
                        return true;
                    }
            }
        }
        return false;
    }
    #endregion

    #region 通关该进程，触发关闭该进程防线和刷出事件
    /// <summary>
    /// Completion events run in list order before Passed is set.
    /// </summary>
    public void PassThisProgress()
    {
        for (int i = 0; i < triggerData.CompleteEventIDs.Count; i++)
        {
            currentDungeonStage.ExecuteTriggerEvent(triggerData.CompleteEventIDs[i]);
        }
        Passed = true;
    }
    #endregion

    #region 判断该进程中是否击杀所有的BOSS
    /// <summary>
    /// Every boss unit in the trigger must have at least one dead instance; with no boss units the
    /// list is empty and the result is true.
    /// </summary>
    public bool JudgeAllBossDead()
    {
        bool result = true;
        List<UnitData> bossRefList = GetBossRefList();
        for (int i = 0; i < bossRefList.Count; i++)
        {
            if (!JudgeMonsterDead(bossRefList[i]))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// A unit counts as dead if any dead instance was registered through AddMobId with that unit's
    /// id; deaths never registered are ignored.
    /// </summary>
    public bool JudgeMonsterDead(UnitData _refGenerate)
    {
        foreach (var instId in deadMonsterInstIdList)
        {
            if (instId2MonsterId.ContainsKey(instId))
            {
                if (_refGenerate.Id == instId2MonsterId[instId])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the trigger's units whose own type is Boss, one entry per listed unit id.
    /// </summary>
    List<UnitData> GetBossRefList()
    {
        List<UnitData> bossRefGenerateList = new List<UnitData>();
        if (triggerData != null)
        {
            for (int i = 0; i < triggerData.Units.Count; i++)
            {
                UnitData refGenerate = UnitData.GetRefData(triggerData.Units[i]);
                if (refGenerate.Actortype == EActorType.Boss)
                {
                    bossRefGenerateList.Add(refGenerate);
                }
            }
        }
        return bossRefGenerateList;
    }
    #endregion

    #region 分波次出怪
    /// <summary>
    /// Wave string format is "min;count;u1,u2,..." with waves separated by '/'. For
    /// "2;3;101,102,103/0;1;104", wave 0 sets MonsterMinValue to 2 and spawns units 101, 102 and
    /// 103. Only the first count ids are used.
    /// </summary>
    void RefreshPhaseMonster(int _PhaseID)
    {
        string[] PhaseDate = triggerData.RefreshMonsterDate.Split('/'); //获取所有波次出怪信息
        string[] FieldDate = PhaseDate[_PhaseID].Split(';'); //获取该波次出怪信息
        string[] arrUnits = FieldDate[2].Split(',');
        int monsterCount = int.Parse(FieldDate[1]); //该波次出怪总数
        MonsterMinValue = int.Parse(FieldDate[0]); //最小剩余怪物计数
        for (int i = 0; i < monsterCount; i++)
        {
            //出怪
            if (!triggerData.IsDelayRefreshMonster)
            {
                currentDungeonStage.RefreshMonster(int.Parse(arrUnits[i]), EFighterType.Defencer, true, false, false);
            }
            else//延迟出怪
            {
                currentDungeonStage.DelayRefreshMonster(int.Parse(arrUnits[i]), dungeonProgressId, false);
            }
        }
    }
    #endregion
    #region 分波次(组号)出怪
    /// <summary>
    /// Wave string format is "min;groupId" per wave, separated by '/'. All trigger units whose
    /// GroupId matches are spawned, so the wave size comes from the unit rows, not the string.
    /// </summary>
    void RefreshPhaseMonster1(int _PhaseID)
    {
        string[] phaseData1 = triggerData.RefreshMonsterDate1.Split('/');//获取所有波次出怪信息
        string[] fieldData1 = phaseData1[_PhaseID].Split(';'); //获取该波次出怪信息

        int monsterCount = 0;
        int groupId = int.Parse(fieldData1[1]);

        List<int> unitIdList = new List<int>();
        for (int j = 0; j < triggerData.Units.Count; j++)
        {
            if (UnitData.GetRefData(triggerData.Units[j]).GroupId == groupId)
            {
                unitIdList.Add(triggerData.Units[j]);
                ++monsterCount;
            }
        }
        MonsterMinValue = int.Parse(fieldData1[0]); //最小剩余怪物计数
        for (int i = 0; i < monsterCount; i++)
        {
            //出怪
            if (triggerData.IsDelayRefreshMonster)
            {
                currentDungeonStage.DelayRefreshMonster(unitIdList[i], dungeonProgressId, false);
            }
            else if (triggerData.IsInorderRefreshMonster)
            {
                // Staggered spawning gives the i-th unit a wait of interval times i, so with an
                // interval of 0.5 the third unit (i = 2) gets 1.
                currentDungeonStage.InorderRefreshMonster(unitIdList[i], triggerData.InorderRefreshMonsterInterval * i);
            }
            else
            {
                currentDungeonStage.RefreshMonster(unitIdList[i], EFighterType.Defencer, true, false, false);
            }
        }
    }
    #endregion
    #region 定时波次出怪协程
    /// <summary>
    /// Each entry of TimingRefreshMonsterDate is "seconds;groupId". Each wave waits its seconds,
    /// then spawns that group, for PhaseAmount waves. isRefreshMonster stays true until every wave
    /// has spawned.
    /// </summary>
    public IEnumerator TimingRefreshPhaseMonster()
    {
        yield return new WaitForSeconds(triggerData.WaitTime);
        PhaseAmount = triggerData.PhaseAmount;
        isRefreshMonster = true;
        //出怪
        for (int i = 0; i < PhaseAmount; i++)
        {
            string[] PhaseDate = triggerData.TimingRefreshMonsterDate.Split('/'); //获取所有波次出怪信息
            // Indexed by curPhase rather than i, so this relies on curPhase starting at 1 and
            // rising by one per loop.
            string[] FieldDate = PhaseDate[curPhase - 1].Split(';'); //获取该波次出怪信息
            int groupId = int.Parse(FieldDate[1]);
            List<int> unitIdList = new List<int>();
            for (int j = 0; j < triggerData.Units.Count; j++)
            {
                if (UnitData.GetRefData(triggerData.Units[j]).GroupId == groupId)
                {
                    unitIdList.Add(triggerData.Units[j]);
                }
            }
            // The invariant culture keeps the decimal point readable on any device locale.
            float time = float.Parse(FieldDate[0], System.Globalization.CultureInfo.InvariantCulture);
            float time_add = 0;
            while (time_add < time)
            {
                // The coroutine resumes once per frame, so summing frame deltas measures elapsed
                // seconds.
                time_add += Time.deltaTime;
                // The wait can be cut short after the first wave once no monster is alive and more
                // than DelayTime seconds have passed. For example, with a 30-second wave time and
                // DelayTime 5, clearing the field lets the next wave come at about 5 seconds.
                if (triggerData.TimingCanSkip && monsterInstIdList.Count == 0 && i != 0 && time_add > triggerData.DelayTime)//是否等待计时分波次时间
                {
                    break;
                }
                // Stops the whole coroutine as soon as the step is passed, so no further waves
                // spawn.
                if (Passed)
                {
                    yield break;
                }
                yield return null;
            }
            // Only defence-mode stages are told the wave number and total, and this happens before
            // that wave spawns.
            if (currentDungeonStage.GetCompleteType() == CompleteType.DefenceMode)
            {
                MsgSender.SendMsg(SendType.StartStagePhaseCountdown, curPhase, PhaseAmount);
            }
            for (int j = 0; j < unitIdList.Count; j++)
            {
                //出怪
                if (triggerData.IsDelayRefreshMonster)
                {
                    currentDungeonStage.DelayRefreshMonster(unitIdList[j], dungeonProgressId, true);
                }
                else if (triggerData.IsInorderRefreshMonster)
                {
                    currentDungeonStage.InorderRefreshMonster(unitIdList[j], triggerData.InorderRefreshMonsterInterval * j);
                }
                else
                {
                    currentDungeonStage.RefreshMonster(unitIdList[j], EFighterType.Defencer, true, false, false);
                }
            }
            // Advanced after spawning so the next loop reads the next wave entry.
            curPhase++;
            yield return null;
        }
        isRefreshMonster = false;
    }
    #endregion

    #region 判断是否击杀掉所有特定Actor的怪物
    /// <summary>
    /// CompleteArguments format is "required;typeCount;a1,a2,...". For "5;2;3001,3002", deaths of
    /// actor 3001 plus deaths of actor 3002 must total at least 5. Only the first typeCount ids are
    /// read.
    /// </summary>
    bool JudgeSpecifiedMonsterDead()
    {
        bool result = false;
        string[] fieldData = triggerData.CompleteArguments.Split(';'); //获取通关条件参数
        string[] actorTypeArray = fieldData[2].Split(',');  //获取相应Actor列表

        int requiredDeadCount = int.Parse(fieldData[0]); //特定Actor怪物数目
        int actorTypeNum = int.Parse(fieldData[1]); //能判定通过该副本进程可能的Actor类别
        int totalDeadCount = 0;
        for (int i = 0; i < actorTypeNum; i++)
        {
            totalDeadCount += GetSpecifiedMonsterDeadCount(int.Parse(actorTypeArray[i]));
        }
        if (totalDeadCount >= requiredDeadCount)
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Counts every recorded death with this actor id, including repeated deaths of the same actor
    /// type.
    /// </summary>
    int GetSpecifiedMonsterDeadCount(int _actorTypeID)
    {
        int result = 0;
        for (int i = 0; i < deadMonsterActorIdList.Count; i++)
        {
            if (deadMonsterActorIdList[i] == _actorTypeID)
            {
                result++;
            }
        }
        return result;
    }
    #endregion

    //获取剩余怪物数
    public int GetMonsterCount()
    {
        // Counts monsters registered through AddMobId that have not been removed on death.
        return monsterInstIdList.Count;
    }
}
