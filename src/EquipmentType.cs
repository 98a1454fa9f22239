/// <summary>
/// Shoes and Cloth alias Leg and Armor, and Flag jumps to nine after Pyx02 at five.
/// </summary>
public enum EquipmentType
{
    Weapon = 0,
    Armor = 1,
    Leg = 2,
    Belt = 3,
    Pyx01 = 4,
    Pyx02 = 5,
    Flag = 9,
    // 战靴、衣甲的别名
    Shoes = Leg,
    Cloth = Armor,
}
