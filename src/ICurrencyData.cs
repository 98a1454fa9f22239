/// <summary>
/// Reads a currency amount by ItemType and sets its initial value.
/// </summary>
public interface ICurrencyData
{
    int GetCurrency(ItemType _type);
    void InitCurrencyValue(int _value, ItemType _type);
}
