/*
 * Decomposes equipment by uint ids or heroes by ushort id and count, sells items, or composes
 * equipment; decompose callbacks receive a List<OtherItem2>, a sale receives one OtherItem2, and
 * composing receives a GainItemBatch.
 */
using System.Collections.Generic;
using NetClient;


public interface IRecycleModel
{
    /// <summary>
    /// 回收装备接口
    /// </summary>
    void SendEquipDecompose(List<uint> idList, System.Action<List<OtherItem2>> _callBack);

    /// <summary>
    /// 回收武将
    /// </summary>
    void SendHeroDecompose(ushort _heroId, ushort _count, System.Action<List<OtherItem2>> _callBack);

    /// <summary>
    /// 出售物品
    /// </summary>
    void SendSellItem(ushort _itemId, ushort _count, bool equip, System.Action<OtherItem2> _callBack);

    /// <summary>
    /// 装备合成
    /// </summary>
    void SendEquipCompose(ushort _itemId, bool _total, System.Action<GainItemBatch> _callBack);
}
