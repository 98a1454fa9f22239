/// <summary>
/// Buys a good in the quantity passed as num.
/// </summary>
public interface IGoodPurchase
{
    void Purchase(int num);
}
