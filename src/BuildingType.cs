/// <summary>
/// The main city's buildings. A value is the building's id in the building tables and in the
/// server's messages; None is no building.
/// </summary>
public enum BuildingType
{
    None = 0,
    CardTable = 1,
    Tailor = 2,
    WorkShop = 3,
    Mill = 4,
    Rank = 5,
    Bank = 6,
    AuctionHouse = 7,
    Academy = 8,
    SkyHouse = 9,
    Smelter = 10,
    Shop = 11,
    Store = 12,
    HeroHall = 13,
    ActivityHall = 14,
    GuildHall = 15,
    AdministrationHall = 16,
    CrystalCollector = 17,
    LifeSpring = 18,
    EnergySpring = 19,
    WarCollege = 20,
    BeastTraining = 21,
    Union = 22,
    MysteryStore = 23,
    Tavern = 24,
    FloatIsland = 25,
    Mail = 26,
}
