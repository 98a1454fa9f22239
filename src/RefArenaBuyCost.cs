using System.Collections.Generic;

/// <summary>
/// The diamonds an arena fight bought costs, by its order among today's purchases; past the last
/// row the last row's price holds.
/// </summary>
public class RefArenaBuyCost : CatConfigDataBase<RefArenaBuyCost>
{
    [PrimaryKey]
    public int buyOrder;
    public int diamond;

    /// <summary>
    /// The price of the purchase of order _order: its row, else the row of the highest order below it.
    /// </summary>
    public static int GetCost(int _order)
    {
        RefArenaBuyCost cost = null;
        IEnumerator<RefArenaBuyCost> rows = GetEnumeratorT();
        while (rows.MoveNext())
        {
            if (rows.Current.buyOrder <= _order && (cost == null || rows.Current.buyOrder > cost.buyOrder))
            {
                cost = rows.Current;
            }
        }
        return cost == null ? 0 : cost.diamond;
    }
}
