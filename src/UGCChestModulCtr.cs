/*
 * Fills the chest bar's slots from a list of chests. Each chest goes to the slot whose position
 * matches its index, and slots without a chest are cleared. Slots are collected once from the
 * children named Go_UGCChest0, Go_UGCChest1 and so on, counting up until the first name that is
 * not found. Each slot gets a Go_Chest_UGCChestWin component, which draws it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 木箱栏：子节点Go_UGCChest0、Go_UGCChest1...各是一个木箱槽位，按木箱的槽位号显示，没有木箱的槽位显示为空
/// </summary>
public class UGCChestModulCtr : MonoBehaviour
{
    /// <summary>
    /// Built once by FindSlots, and stays null until then; slot i of this list is child
    /// Go_UGCChest{i}.
    /// </summary>
    private List<Go_Chest_UGCChestWin> mSlotList;

    void Awake()
    {
        // Init calls FindSlots too, so it still works when Init runs before Awake; the null check
        // keeps the list from being built twice.
        FindSlots();
    }

    private void FindSlots()
    {
        if (mSlotList != null)
        {
            return;
        }
        mSlotList = new List<Go_Chest_UGCChestWin>();
        // The loop has no upper bound and stops at the first missing child. With children 0, 1 and
        // 3, only two slots are found and child 3 is ignored.
        for (int i = 0; ; i++)
        {
            Transform slot = transform.Find(string.Format("Go_UGCChest{0}", i));
            if (slot == null)
            {
                break;
            }
            mSlotList.Add(UGUITool.AddMissingComponent<Go_Chest_UGCChestWin>(slot.gameObject));
        }
    }

    /// <summary>
    /// A null list, or a slot with no matching chest, passes null to that slot. Chests whose index
    /// is past the last slot are never shown, and when two chests share an index the first one
    /// wins.
    /// </summary>
    public void Init(List<UGCChestControl> _chestList)
    {
        FindSlots();
        for (int i = 0; i < mSlotList.Count; i++)
        {
            UGCChestControl chest = null;
            for (int j = 0; _chestList != null && j < _chestList.Count; j++)
            {
                if (_chestList[j].index == i)
                {
                    chest = _chestList[j];
                    break;
                }
            }
            mSlotList[i].Init(chest);
        }
    }
}
