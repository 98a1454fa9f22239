/*
 * Carries the item stacks gained from a drawn battle to its result view.
 */
using System.Collections.Generic;

public class BattleDrawBiz : CatBizBase
{
    public List<ItemStack> Getitem;
    public BattleDrawBiz(List<ItemStack> _getitem)
    {
        Getitem = _getitem;
    }
}
