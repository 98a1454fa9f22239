/*
 * Registry of data models behind the IPersistent interface. Init builds a fresh list of nineteen
 * models in fixed order and then calls Init on each. GetInterface returns the first registered
 * model of a requested type, and AddInterface registers further models while skipping duplicates.
 * UnInit empties the list, so lookups after it return the type's default until Init runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersistentMgr : Singleton<PersistentMgr>
{
    private List<IPersistent> interfaceList;

    /// <summary>
    /// Builds a new list each time, so a model added earlier with AddInterface is dropped.
    /// </summary>
    public void Init()
    {
        interfaceList = new List<IPersistent>();
        interfaceList.Add(new ChatModel());
        interfaceList.Add(new AsyncArenaModel());
        interfaceList.Add(new GeneralRankModel());
        interfaceList.Add(new MainCityModel());
        interfaceList.Add(new LuckDrawModel());
        interfaceList.Add(new ShopModel());
        interfaceList.Add(new MailModel());
        interfaceList.Add(new ChapterModel());
        interfaceList.Add(new CampBattleModel());
        interfaceList.Add(new UGCMapModel());
        interfaceList.Add(new FriendModel());
        interfaceList.Add(new BossInvadeModel());
        interfaceList.Add(new TowerModel());
        interfaceList.Add(new TrialModel());
        interfaceList.Add(new DuelistModel());
        interfaceList.Add(new RecycleModel());
        interfaceList.Add(new QuestModel());
        interfaceList.Add(new ActivityModel());
        interfaceList.Add(new GuildModel());
        InitAllIPersistent();
    }

    public void UnInit()
    {
        interfaceList.Clear();
    }

    /// <summary>
    /// Calls Init on each registered model in list order; running it again initialises every model
    /// again, and a model added after Init is initialised only by such a rerun.
    /// </summary>
    public void InitAllIPersistent()
    {
        for (int index = 0; index < interfaceList.Count; index++)
        {
            interfaceList[index].Init();
        }
    }

    /// <summary>
    /// Linear search by runtime type with 'is', so asking for a base type or interface returns the
    /// first match in registration order; with no match it returns default(T), which is null for
    /// reference types.
    /// </summary>
    public T GetInterface<T>()
    {
        for (int index = 0; index < interfaceList.Count; index++)
        {
            if (interfaceList[index] is T)
            {
                return (T)(object)interfaceList[index];
            }
        }
        return default(T);
    }

    /// <summary>
    /// Casts through object to IPersistent, so a T that is not IPersistent throws
    /// InvalidCastException; returns false if an equal entry is already listed, since List.Contains
    /// compares with Equals.
    /// </summary>
    public bool AddInterface<T>(T _interface)
    {
        if (!interfaceList.Contains((IPersistent)(object)_interface))
        {
            interfaceList.Add((IPersistent)(object)_interface);
            return true;
        }
        return false;
    }
}
