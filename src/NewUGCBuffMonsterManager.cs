/*
 * Owns the buff monsters of the current UGC stage, ticks each one on every Update and drops it
 * from the list when its actor dies. It must be built while a NewUGCDungeonStage is the current
 * dungeon stage, because the constructor captures that stage and its battle manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewUGCBuffMonsterManager
{
    NewUGCDungeonStage __current_stage;
    NewUGCBattleManager __battle_manager;
    List<NewUGCBuffMonster> __monster_list = new List<NewUGCBuffMonster>();

    public NewUGCBuffMonsterManager()
    {
        __current_stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        __battle_manager = __current_stage.BattleMgr as NewUGCBattleManager;
    }

    public void Create(int _actor_id, Vector3 _pos)
    {
        var monster = new NewUGCBuffMonster(_actor_id, _pos, __current_stage, __battle_manager);
        __monster_list.Add(monster);
        monster.ActorData.ActionCallBack_OnDead.Add(() => OnMonsterDead(monster));
    }

    public void Update()
    {
        // Walking backward lets a death callback remove an entry during the loop without skipping
        // the others.
        for (int i = __monster_list.Count - 1; i >= 0; i--)
        {
            __monster_list[i].Update();
        }
    }

    void OnMonsterDead(NewUGCBuffMonster _monster)
    {
        __monster_list.RemoveAt(__monster_list.IndexOf(_monster));
    }
}
