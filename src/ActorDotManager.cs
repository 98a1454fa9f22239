/*
 * Keeps at most one ActorDotPile per DotType for an actor, creating each pile on the first Add of
 * its type. DotType.All acts as a command that removes one existing pile, skipping God piles.
 * Clear removes and nulls every pile.
 */
using UnityEngine;
using System;

public class ActorDotManager
{
    private ActorInfo parent;

    private ActorDotPile[] dotPileArray;
    public ActorDotPile[] DotPileArray
    {
        get { return dotPileArray; }
    }

    public ActorDotManager(ActorInfo _parent)
    {
        parent = _parent;

        Int32 length = Enum.GetNames(typeof(DotType)).Length;
        // Slots are indexed by (int)type - 1, so a type with value 1 lives in slot 0.
        dotPileArray = new ActorDotPile[length];
    }

    public void Add(int _dotId, ActorInfo _caster)
    {
        if (parent == null || parent.IsDead())
            return;

        if(_dotId == (int)DotType.All)
        {
            for (int i = 0; i < dotPileArray.Length; i++)
            {
                if (dotPileArray[i] != null)
                {
                    if (dotPileArray[i].RefDotType.Type == (int)DotType.God)
                        continue;
                    dotPileArray[i].Remove();
                    dotPileArray[i] = null;
                    // Stops after the first pile it removes, so one All command clears one pile.
                    break;
                }
            }

            return;
        }

        RefDotInfo info = RefDotInfo.GetRefData(_dotId);

        if (dotPileArray[(int)info.Type - 1] == null)
        {
            dotPileArray[(int)info.Type - 1] = new ActorDotPile(info.Type, parent);
        }
        dotPileArray[(int)info.Type - 1].Add(_dotId, _caster);
    }

    public ActorDotPile GetDotPile(DotType _type)
    {
        return dotPileArray[(int)_type - 1];
    }

    public void Clear()
    {
        for (int i = 0; i < dotPileArray.Length; i++)
        {
            if (dotPileArray[i] == null)
                continue;

            dotPileArray[i].Remove();
            dotPileArray[i] = null;
        }
    }
}
