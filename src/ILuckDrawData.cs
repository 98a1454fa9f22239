/*
 * Exposes luck draw data and sets the diamond luck draw count.
 */
using NetClient;

public interface ILuckDrawData
{
    LuckDrawData GetLuckDrawData();
    void SetDiamondLuckdrawCount(int _count);
}
