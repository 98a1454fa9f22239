/*
 * Singleton registry of the client's spirit weapons: Add stores each instance once, Get finds one
 * by SpiritWeaponsID, and SortSpiritWeapons reorders the list in place by active flag.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class SpiritWeaponsMgr:Singleton<SpiritWeaponsMgr>
{
    public ReactiveProperty<ClientSpiritWeapons> CurrentSpiritWeapons{ get; private set; }
    List<ClientSpiritWeapons> __ClientSpiritWeaponsList = new List<ClientSpiritWeapons>();
    public List<ClientSpiritWeapons> ClientSpiritWeaponsList
    {
        get { return __ClientSpiritWeaponsList; }
    }

    public void Add(ClientSpiritWeapons _spiritWeapon)
    {
        // Duplicates are checked by reference, so two instances with the same id can both be
        // stored.
        if (!__ClientSpiritWeaponsList.Contains(_spiritWeapon))
            __ClientSpiritWeaponsList.Add(_spiritWeapon);
    }

    public ClientSpiritWeapons Get(int _id)
    {
        // Scans from the end, so with duplicate ids the most recently added one is returned.
        for (int i = __ClientSpiritWeaponsList.Count - 1; i >= 0; --i)
        {
            if (__ClientSpiritWeaponsList[i].SpiritWeaponsID == _id)
            {
                return __ClientSpiritWeaponsList[i];
            }
        }
        return null;
    }

    public void SortSpiritWeapons()
    {

        // Inactive weapons come before active ones; the order within each group is not guaranteed.
        __ClientSpiritWeaponsList.Sort((_spr1, _spr2) =>{
            return _spr1.IsActive.Value.CompareTo(_spr2.IsActive.Value);
        } );
    }
}
