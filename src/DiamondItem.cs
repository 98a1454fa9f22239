/*
 * Sends a request to use this item and handles the reply. The reply is unpacked on a batch gain; a
 * failure code is logged.
 */
using NetClient;
using UnityEngine;

public class DiamondItem : Item, IItemUse
{
    private int mId;
    public DiamondItem(int id)
    {
        // The ID is kept in its own field because this constructor uses the parameterless base
        // constructor, which leaves UniformRefdata as a blank record.
        mId = id;
    }
    public void Use(int itemNum)
    {
        ProtoSender.Send_UseItem((ushort)mId, (ushort)itemNum, OnRecv_UseItem);
    }

    private void OnRecv_UseItem(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.GainItemBatch:
                NetClient.GainItemBatch _proto = new NetClient.GainItemBatch();
                _protoRecv.UnPack(_proto);
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
        }
    }
}
