/*
 * Holds the ordered hero roster of one dungeon team, limits its size by team level and treats the
 * first entry as captain. The owning BattleTeamMgr creates each instance. After every successful
 * AddHero or RemoveHero, the manager receives a broadcast and then the local
 * OnHeroListChangeHandler fires. The level subscription made in the constructor sets maxHeroCount,
 * which AddHero checks before it appends. StoreOriginTeamInfo and RestoreTeamFromOrigin save the
 * roster to a separate shadow list and copy it back.
 */
using NetClient;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class BattleTeamBiz
{
    public delegate void HeroListChangeHandler();
    
    private BattleTeamMgr mgr;
    /// <summary>
    /// 所属于不同的BattleTeamDyn
    /// </summary>
    private int dungeonTeamId;
    /// <summary>
    /// Invoked after a successful add or remove, following the manager broadcast; AppointCaptain,
    /// Clear and RestoreTeamFromOrigin do not raise it.
    /// </summary>
    public HeroListChangeHandler OnHeroListChangeHandler;

    /// <summary>
    /// 这里的List只做Shadow的影子备份
    /// </summary>
    List<int> allHeroListShadow = new List<int>();

    /// <summary>
    /// 队伍角色列表
    /// </summary>
    List<int> heroList = new List<int>();
    public List<int> HeroList
    {
        get { return heroList; }
    }

    /// <summary>
    /// 队伍中所能容纳多少人，当前队长数量或技能队伍容纳上限可提升
    /// </summary>
    int maxHeroCount = 1;
    public int MaxHeroCount
    {
        get { return maxHeroCount; }
    }

    public int DungeonTeamId
    {
        get { return dungeonTeamId; }
    }

    /// <summary>
    /// 队长的ID，对队伍的战力有倍数加成，默认是一号位
    /// </summary>
    int captainId = -9999;
    /// <summary>
    /// The private setter is used only by AddHero, RemoveHero and AppointCaptain; -9999 marks a
    /// team with no hero.
    /// </summary>
    public int CaptainId
    {
        get { return captainId; }
        private set { captainId = value; }
    }

    public BattleTeamBiz(BattleTeamMgr _mgr, int _dungeonTeamId)
    {
        this.mgr = _mgr;
        this.dungeonTeamId = _dungeonTeamId;

        // Every level change recomputes maxHeroCount, so capacity follows the player's team level
        // for the life of this object.
        CharacterMgr.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x));
    }

    /// <summary>
    /// 加入战斗队伍
    /// </summary>
    /// <param name="_actorId"></param>
    /// <returns></returns>
    public bool AddHero(int _actorId)
    {
        string heroName = RefActor.GetRefData(_actorId).Name;

        // A hero already in the roster is rejected without a tip, so heroList never holds
        // duplicates.
        if (heroList.Contains(_actorId))
        {
            return false;
        }

        // When the team is full, the tip names the level that unlocks the next slot: at capacity 1
        // it reports the second-slot level, at 2 the third-slot level, and at 3 only that no slot
        // is free.
        if (IsTollToLimit())
        {
            if (maxHeroCount == 1)
            {
                int needLevel = RefGeneral.GetIntValue("LevelToUnLockSecondTeammate", 0);
                GameMessage.TipsMessage(GameMessage.GetLang("UnLockSecondTeammateTip", new object[] { needLevel }), 200, 1);
            }
            else if (maxHeroCount == 2)
            {
                int needLevel = RefGeneral.GetIntValue("LevelToUnLockThirdTeammate", 0);
                GameMessage.TipsMessage(GameMessage.GetLang("UnLockThirdTeammateTip", new object[] { needLevel }), 200, 1);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("NoVacanciesInBattleTeam"), 200, 1);
            }

            return false;
        }

        heroList.Add(_actorId);

        // The captain is re-read from index 0 on every add, so the first hero added to an empty
        // team becomes captain and later adds keep the existing first hero.
        CaptainId = heroList[0];

        // The broadcast happens after the list is updated, so listeners that read HeroList already
        // see the new hero.
        mgr.BroadCastAddHeroMsg(this.dungeonTeamId, _actorId);

        if (OnHeroListChangeHandler != null)
        {
            this.OnHeroListChangeHandler();
        }

        return true;
    }

    /// <summary>
    /// 移除战斗队伍
    /// </summary>
    /// <param name="_actorId"></param>
    /// <returns>True表示移除成功</returns>
    public bool RemoveHero(int _actorId)
    {
        string heroName = RefActor.GetRefData(_actorId).Name;

        if (!heroList.Contains(_actorId))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroIsOutOfBattleTeam", new object[] { heroName }), 200, 1);
            return false;
        }

        // Removing the captain promotes whichever hero moves to index 0; e.g. roster [5,8,9] with
        // captain 5 becomes [8,9] with captain 8.
        if (captainId == _actorId)
        {
            heroList.Remove(_actorId);
            if (heroList.Count > 0)
            {
                CaptainId = heroList[0];
            }
            else
            {
                CaptainId = -9999;
            }
        }
        else
        {
            heroList.Remove(_actorId);
        }

        mgr.BroadCastRemoveHeroMsg(this.dungeonTeamId, _actorId);

        if (OnHeroListChangeHandler != null)
        {
            this.OnHeroListChangeHandler();
        }

        return true;
    }

    /// <summary>
    /// Empties the roster without broadcasting or raising OnHeroListChangeHandler, and leaves
    /// CaptainId as it was.
    /// </summary>
    public void Clear()
    {
        heroList.Clear();
    }

    /// <summary>
    /// 指定队长
    /// </summary>
    public void AppointCaptain(int _id)
    {
        if (!heroList.Contains(_id))
        {
            CatDebugger.Log(string.Format("<color=yellow>{0}</color>不在战斗英雄列表中！", _id));
            return;
        }

        // Moving the hero to index 0 makes it the captain by position, and CaptainId follows it.
        heroList.Remove(_id);
        //将更换队长的英雄插入到第一位，变成列表的首位
        heroList.Insert(0, _id);
        CaptainId = _id;
    }

    /// <summary>
    /// 保存当前队伍状态
    /// </summary>
    public void StoreOriginTeamInfo()
    {
        allHeroListShadow.Clear();
        // Copies element by element into its own list, so later edits to heroList leave the
        // snapshot unchanged.
        for (int i = 0; i < heroList.Count; i++)
        {
            allHeroListShadow.Add(heroList[i]);
        }
    }

    /// <summary>
    /// 还原队伍
    /// </summary>
    public void RestoreTeamFromOrigin()
    {
        // Replaces the roster with the last snapshot, or with an empty list if none was taken;
        // CaptainId is not recomputed here.
        heroList.Clear();
        for (int i = 0; i < allHeroListShadow.Count; i++)
        {
            heroList.Add(allHeroListShadow[i]);
        }
    }

    //----------------------------------Logic----------------------------------
    /// <summary>
    /// 获取队伍战斗力总和
    /// </summary>
    /// <returns></returns>
    public int GetTeamCombatPower()
    {
        int teamTotalCombatPower = 0;
        for (int i = 0; i < heroList.Count; i++)
        {
            // A plain sum of each hero's fight power; no captain multiplier is applied in this
            // method.
            teamTotalCombatPower += HeroModule.BizHero.GetFightPower(heroList[i]);
        }
        return teamTotalCombatPower;
    }

    private bool IsTollToLimit()
    {
        // Under unit tests the cap is bypassed, so AddHero then rejects only duplicates.
        if (!CatGame.IsUnitTest())
        {
            if (heroList.Count >= maxHeroCount)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 玩家等级发生变化，所能容纳的角色数可能发生改变
    /// </summary>
    private void OnTeamLevelChange(int _level)
    {
        // The third-slot level is tested first, so a level that meets both thresholds yields 3,
        // not 2.
        if (_level >= RefGeneral.GetIntValue("LevelToUnLockThirdTeammate", 0))
        {
            maxHeroCount = 3;
        }
        else if (_level >= RefGeneral.GetIntValue("LevelToUnLockSecondTeammate", 0))
        {
            maxHeroCount = 2;
        }
        else
        {
            maxHeroCount = 1;
        }
    }
}
