/// <summary>
/// Currency ids are explicit and not contiguous, and GuildMedal's 20 is listed out of order.
/// </summary>
public enum CurrencyType
{
    Diamond = 1,
    Gold = 2,
    Energy = 3,
    Vigour = 7,
    Reputation = 11,
    MagicSpar = 32,
    CloudIron = 41,
    TowerCoin = 47,
    DuelistCoin = 49,
    GuildMedal = 20    //行会勋章
}
