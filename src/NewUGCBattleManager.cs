/*
 * Runs a UGC castle battle in the phases Ready, Fight and Over. InitUGCBattle lays out the field
 * from the map data. CreateBuildings builds both headquarters, plus the defender's barracks, traps
 * and turrets. StartFight moves to Fight. While fighting, Update counts the time limit down and
 * drives monster cards, buildings, lane monsters and global skills each frame. OnBattleOver ends
 * the battle once, when time runs out or a headquarters falls, and sends a pass or fail message.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The battle manager of a UGC castle battle: the captain may be switched only once the switch
/// cooldown has passed, and heroes hit bosses for a configured share of their damage.
/// </summary>
public partial class NewUGCBattleManager : BaseBattleManager
{
    public bool isFirstHeroCanSwitchCaptain = true;
    public bool isSecondHeroCanSwitchCaptain = true;
    public bool isThirdHeroCanSwitchCaptain = true;

    /// <summary>
    /// Time.time from which switching is allowed again; at 0 switching is open from the start.
    /// </summary>
    private float nextSwitchTime = 0f;

    public bool IsHeroSwitchEnable()
    {
        return Time.time >= nextSwitchTime;
    }

    /// <summary>
    /// Makes _newCaptain the captain in place of _mainHero; _startCD starts the switch cooldown.
    /// </summary>
    public void SwitchHero(Actor _mainHero, Actor _newCaptain, bool _startCD)
    {
        SetCaptainActor(_newCaptain);
        if (_startCD)
        {
            // Example: with UGCSwitchCaptainCD at 5 and Time.time at 12, switching opens again at
            // 17. The default passed is 0, which means no wait.
            nextSwitchTime = Time.time + RefGeneral.GetFloatValue("UGCSwitchCaptainCD", 0f);
        }
    }

    /// <summary>
    /// Cuts a hero's hit on a boss to UGCHeroHurtBossPercent ten-thousandths; other hits keep
    /// their damage. _hurt is negative for damage.
    /// </summary>
    public static void CalculteHurtPersent(RefActor _caster, RefActor _target, ref int _hurt)
    {
        if (_caster == null || _target == null || _caster.ActorType != EActorType.Player || _target.ActorType != EActorType.Boss)
        {
            return;
        }
        // Example: with the setting at 5000, a hit of -800 becomes -400. The cast truncates toward
        // zero, so -801 gives -400. The default 10000 leaves damage unchanged.
        _hurt = (int)(_hurt * RefGeneral.GetIntValue("UGCHeroHurtBossPercent", 10000) / 10000f);
    }

    public enum BattlePhase
    {
        Ready,
        Fight,
        Over
    }

    // 调试开关：1 不出进攻怪，2 防守卡不计回合，3 不出防守怪
    public static bool IsDoingTest1 = false;
    public static bool IsDoingTest2 = false;
    public static bool IsDoingTest3 = false;

    /// <summary>
    /// 队伍等级对属性的成长系数：1 + 等级 × 0.01 × 系数
    /// </summary>
    public static float m_UGCScoreTeamLevelFactor = 1f;

    /// <summary>
    /// Only InitUGCBattle sets Ready, StartFight sets Fight and OnBattleOver sets Over.
    /// </summary>
    public BattlePhase battlePhase = BattlePhase.Ready;
    public NewUGCConfigs UgcConfigs;
    public UGCBuildingMapInfo BaseMapInfo;
    public NewUGCMonsterCardManager MonsterCardManager;

    // 双方大本营(出兵点)的世界坐标
    public Vector3 attackStrongHold;
    public Vector3 defendStrongHold;
    // 两个大本营之间的距离，小地图按它缩放
    public float BattleLineSquareDist;

    // 一张卡的怪物围着出兵点排成3×3
    public List<Vector2> refreshAttackMonsterPosition = new List<Vector2>();
    public List<Vector2> refreshDefendMonsterPosition = new List<Vector2>();

    // 上中下三路的路径点(格子坐标)，按UGCWayType取
    public List<List<Vector2>> wayPoint = new List<List<Vector2>>();
    /// <summary>
    /// One list per lane for each side. InitUGCBattle adds a key for every UGCWayType, and
    /// OnMonsterDead removes dead monsters from them.
    /// </summary>
    public Dictionary<UGCWayType, List<NewUGCMonster>> attackWayMonsterDict = new Dictionary<UGCWayType, List<NewUGCMonster>>();
    public Dictionary<UGCWayType, List<NewUGCMonster>> defendWayMonsterDict = new Dictionary<UGCWayType, List<NewUGCMonster>>();

    // 战斗剩余时间(秒)
    public ReactiveProperty<float> fightCountDownTime = new ReactiveProperty<float>(0f);
    /// <summary>
    /// Keyed by hero ref data id, as DoLoadPlayer fills them; reactive so subscribers see each
    /// change.
    /// </summary>
    public ReactiveDictionary<int, bool> actorIdToIsRevive = new ReactiveDictionary<int, bool>();
    public ReactiveDictionary<int, float> actorIdToReviviTime = new ReactiveDictionary<int, float>();
    public ReactiveProperty<float> attackHeadsquartsHpPerMaxHp = new ReactiveProperty<float>(0f);

    /// <summary>
    /// 防守方总部被摧毁时为true；时间到或进攻方总部被摧毁为false
    /// </summary>
    public bool IsAttackerWin { get; private set; }

    /// <summary>
    /// 按地图数据布置战场：大本营位置、三路路径和出兵阵型
    /// </summary>
    public void InitUGCBattle(NewUGCConfigs _configs, UGCBuildingMapInfo _mapInfo)
    {
        UgcConfigs = _configs;
        BaseMapInfo = _mapInfo;
        battlePhase = BattlePhase.Ready;
        IsAttackerWin = false;
        // This is static, so the battle initialised last sets the factor for every reader.
        m_UGCScoreTeamLevelFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor", 1f);

        attackStrongHold = GetCellCenter(_mapInfo.attackHeadquarters.mapPosition);
        defendStrongHold = GetCellCenter(_mapInfo.defendHeadquarters.mapPosition);
        BattleLineSquareDist = Vector3.Distance(attackStrongHold, defendStrongHold);

        wayPoint.Clear();
        // Added as top, middle, bottom, so list indices 0 to 2 pick the lanes in that order.
        wayPoint.Add(_mapInfo.topWaypoints);
        wayPoint.Add(_mapInfo.middleWaypoints);
        wayPoint.Add(_mapInfo.bottomWaypoints);

        attackWayMonsterDict.Clear();
        defendWayMonsterDict.Clear();
        // A fresh list for every enum value, so later lookups by lane always find a key.
        foreach (UGCWayType way in System.Enum.GetValues(typeof(UGCWayType)))
        {
            attackWayMonsterDict.Add(way, new List<NewUGCMonster>());
            defendWayMonsterDict.Add(way, new List<NewUGCMonster>());
        }

        refreshAttackMonsterPosition.Clear();
        refreshDefendMonsterPosition.Clear();
        for (int i = 0; i < 9; i++)
        {
            // For i from 0 to 8, the column is i%3-1 and the row i/3-1, each in -1..1, spaced 1.5
            // apart. Example: i=5 gives (1.5, 0) and i=0 gives (-1.5, -1.5).
            Vector2 offset = new Vector2((i % 3 - 1) * 1.5f, (i / 3 - 1) * 1.5f);
            refreshAttackMonsterPosition.Add(offset);
            refreshDefendMonsterPosition.Add(offset);
        }
        // The countdown restarts at the configured limit; Update lowers it only during Fight.
        fightCountDownTime.Value = _configs.limitTime;
    }

    /// <summary>
    /// 格子宽4米，建筑站在格子中心：x取mapPosition.y，z取mapPosition.x
    /// </summary>
    public static Vector3 GetCellCenter(Vector2 _mapPosition)
    {
        // Example: cell (2, 5) gives world (22, 0, 10), from 5*4+2 and 2*4+2. Height is always 0.
        return new Vector3(_mapPosition.y * 4 + 2, 0, _mapPosition.x * 4 + 2);
    }

    public void StartFight()
    {
        battlePhase = BattlePhase.Fight;
        if (MonsterCardManager != null)
        {
            MonsterCardManager.Start();
        }
    }

    public override void Update()
    {
        // The base update runs in every phase; the battle logic below runs only during Fight.
        base.Update();
        if (battlePhase != BattlePhase.Fight)
        {
            return;
        }
        // Clamped at 0 so the remaining time never goes negative.
        fightCountDownTime.Value = Mathf.Max(0f, fightCountDownTime.Value - Time.deltaTime);
        if (fightCountDownTime.Value <= 0f)
        {
            // 时间到进攻方没能摧毁总部，防守方胜
            OnBattleOver(false);
            // Return so nothing else updates on the frame the battle ends.
            return;
        }
        if (MonsterCardManager != null)
        {
            MonsterCardManager.Update();
        }
        UpdateBattleField();
        Singleton<UGCGlobalSkillMgr>.Instance.Update(Time.deltaTime);
    }

    /// <summary>
    /// 从三路中随机选一路出兵
    /// </summary>
    public UGCWayType GetWayType(EFighterType _fightType)
    {
        // Random.Range with int bounds excludes the maximum, so this yields 0, 1 or 2.
        return (UGCWayType)Random.Range(0, 3);
    }

    public void OnBuildingDead(NewUGCBuilding _building)
    {
        // Only the two headquarters end the battle; any other building dying changes nothing here.
        if (_building.Type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
        {
            OnBattleOver(true);
        }
        else if (_building.Type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ)
        {
            OnBattleOver(false);
        }
    }

    public void OnMonsterDead(NewUGCMonster _monster)
    {
        List<NewUGCMonster> list;
        // The monster's side picks the dictionary. A monster missing from its lane list is simply
        // not found.
        Dictionary<UGCWayType, List<NewUGCMonster>> dict = _monster.FightType == EFighterType.Attacker ? attackWayMonsterDict : defendWayMonsterDict;
        if (dict.TryGetValue(_monster.wayType, out list))
        {
            list.Remove(_monster);
        }
    }

    private void OnBattleOver(bool _attackerWin)
    {
        // Both headquarters and the timer can report an end; only the first sets the result and
        // sends a message.
        if (battlePhase == BattlePhase.Over)
        {
            return;
        }
        IsAttackerWin = _attackerWin;
        battlePhase = BattlePhase.Over;
        MsgSender.SendMsg(_attackerWin ? SendType.DungeonPass : SendType.DungeonFail);
    }

    /// <summary>
    /// 按地图数据生成双方总部、防守方的兵营以及兵营和总部下的陷阱、炮台；id为0的空位不生成
    /// </summary>
    public void CreateBuildings()
    {
        int atkGroup = (int)EFighterType.Attacker;
        int defGroup = (int)EFighterType.Defencer;
        attackHq = new NewUGCAttackHq(BaseMapInfo.attackHeadquarters, atkGroup);
        UGCBuildingMapInfo.UGCBuildingHeadquarters hqInfo = BaseMapInfo.defendHeadquarters;
        defendHq = new NewUGCDefendHq(hqInfo, defGroup);
        // Barracks are queued in map order. Each one gets its own traps and turrets, with the
        // barrack as parent, before the headquarters' own are added.
        for (int i = 0; i < hqInfo.barracks.Count; i++)
        {
            NewUGCBarrack barrack = new NewUGCBarrack(hqInfo.barracks[i], defGroup, defendHq);
            AddTraps(hqInfo.barracks[i].traps, barrack.Traps, defGroup, barrack);
            AddTraps(hqInfo.barracks[i].turrents, barrack.Turrents, defGroup, barrack);
            defendHq.Barracks.Enqueue(barrack);
        }
        AddTraps(hqInfo.traps, defendHq.Traps, defGroup, defendHq);
        AddTraps(hqInfo.turrents, defendHq.Turrents, defGroup, defendHq);
    }

    private static void AddTraps(List<UGCBuildingMapInfo.UGCBuildingBase> _infos, List<NewUGCBuilding> _list, int _group, NewUGCBuilding _parent)
    {
        for (int i = 0; i < _infos.Count; i++)
        {
            // An id of 0 or below marks an empty slot and is skipped.
            if (_infos[i].id > 0)
            {
                _list.Add(CreateTrap(_infos[i], _group, _parent));
            }
        }
    }

    /// <summary>
    /// 按陷阱表的trapType生成对应的陷阱
    /// </summary>
    public static NewUGCBuilding CreateTrap(UGCBuildingMapInfo.UGCBuildingBase _info, int _group, NewUGCBuilding _parent)
    {
        // Looks up the trap table by id; a type not listed here falls back to a plain NewUGCTrap.
        switch (RefUGCTrap.GetRefData(_info.id).trapType)
        {
            case UGCTrapType.Interval:
                return new NewUGCTrapInterval(_info, _group, _parent);
            case UGCTrapType.Shoot:
                return new NewUGCTrapShootNormal(_info, _group, _parent);
            case UGCTrapType.Condition:
                return new NewUGCTrapCondition(_info, _group, _parent);
            case UGCTrapType.Laser:
                return new NewUGCTrapShootLaser(_info, _group, _parent);
            case UGCTrapType.Multi:
                return new NewUGCTrapShootMulti(_info, _group, _parent);
            case UGCTrapType.Summon:
                return new NewUGCTrapBarrack(_info, _group, _parent);
            case UGCTrapType.Station:
                return new NewUGCTrapHeroTemple(_info, _group, _parent);
        }
        return new NewUGCTrap(_info, _group, _parent);
    }

    /// <summary>
    /// 每帧驱动总部(连带兵营、陷阱、炮台)和各路的怪物
    /// </summary>
    private void UpdateBattleField()
    {
        // Both stay null until CreateBuildings runs, hence the checks.
        if (attackHq != null)
        {
            attackHq.Update();
        }
        if (defendHq != null)
        {
            defendHq.Update();
        }
        UpdateWayMonsters(attackWayMonsterDict);
        UpdateWayMonsters(defendWayMonsterDict);
    }

    private static void UpdateWayMonsters(Dictionary<UGCWayType, List<NewUGCMonster>> _dict)
    {
        foreach (var pair in _dict)
        {
            // Walks backwards and checks bounds, so if an update shrinks the list, indices past
            // the new end are skipped instead of throwing.
            for (int i = pair.Value.Count - 1; i >= 0; --i)
            {
                if (i < pair.Value.Count)
                {
                    pair.Value[i].Update();
                }
            }
        }
    }
}
