/*
 * Relays a single compound request with its shard record to every subscriber of
 * EquipmentCompoundEvent; it does nothing when no subscriber is attached.
 */
using UnityEngine;

/// <summary>
///当点击【一键合成】时机触发操作
/// </summary>
public class EquipmentCompoundManager : Singleton<EquipmentCompoundManager>
{
    public event EquipmentCompoundHandler EquipmentCompoundEvent;

    public void DoCompoundEquipment(RefEquipShard _equipment)
    {
        if (EquipmentCompoundEvent != null)
        {
            EquipmentCompoundEvent(_equipment);
        }
    }

    public void DoCompoundEquipmentAll(RefEquipShard _equipment)
    {

    }
    public delegate void EquipmentCompoundHandler(RefEquipShard _equipment);
}
