/// <summary>
/// A hero's class, RefActor.Class: 1 dps, 2 tank, 3 heals; none (0) is every class. The
/// team editor names the same values ALL, Warrior, Mage and Ranger.
/// </summary>
public enum ActorClass
{
    none = 0,
    dps = 1,
    tank = 2,
    heals = 3,
    ALL = 0,
    Warrior = 1,
    Mage = 2,
    Ranger = 3,
}
