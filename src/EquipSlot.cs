/// <summary>
/// 英雄装备的槽位(RefEquip.Slot)：0-3为双手与双石，4、5为饰品
/// </summary>
public enum EquipSlot
{
    /// <summary>
    /// Explicit values follow the RefEquip.Slot numbering given above.
    /// </summary>
    HAND_R = 0,
    HAND_L = 1,
    Stone_R = 2,
    Stone_L = 3,
    PyxS1 = 4,
    PyxS2 = 5
}
