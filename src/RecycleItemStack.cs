//见于回收界面分类列表
public class RecycleItemStack : ItemStack
{
    public int sid;//所属分类Id

    /// <summary>
    /// Stores the category id alongside the count and item given to ItemStack.
    /// </summary>
    public RecycleItemStack(int _sid, int _count, Item _item):base(_count, _item) 
    {
        sid = _sid;
    }
}
