/*
 * Pairs an Item with a reactive stack count; the parameterless constructor leaves Count null.
 */
using UniRx;

public class ItemStack
{
    public ReactiveProperty<int> Count { get; private set; }
    public Item Item;

    public ItemStack(int _count , Item _item )
    {
        Count = new ReactiveProperty<int>(_count);
        Item = _item;
    }

    public ItemStack()
    {

    }
    public void ResetCount()
    {
        Count.Value = 0;
    }
}
