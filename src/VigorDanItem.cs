/*
 * Vigor item. Use refuses requests above the held count, or while vigor is at or over the
 * configured cap; otherwise it sends a use-item request. The reply handler sums the gained
 * quantities, broadcasts ResourceBuyReturn and shows a tip. GetCurMaxCanUseNum gives how many more
 * can be used before the cap.
 */
using System.Collections.Generic;
using UnityEngine;

public class VigorDanItem : Item,IItemUseNumLimit
{
    public VigorDanItem(int itemId) : base(itemId)
    {

    }
    public void Use(int itemNum)
    {
        int frameCount = GetItemNum();
        if(itemNum > frameCount)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("ItemNumNotEnough").Content, 
                RefLanguage.GetLanguage(this.UniformRefdata.Name).Content), 200f, 1f);
            return;
        }

        int maxVigor = RefGeneral.GetIntValue("VigorAbsoluteValue",0);
        int curVigor = (int)CurrencyMgr.Instance.Vigor.Value;
        if(curVigor >= maxVigor)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("VigorFull").Content, 200f, 1f);
            return;
        }
        // Item id and count are sent as ushort; the reply arrives in OnRecv_UseItem.
        ProtoSender.Send_UseItem((ushort)this.UniformRefdata.ItemID, (ushort)itemNum, OnRecv_UseItem);
    }
    void OnRecv_UseItem(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.GainItemBatch:
                NetClient.GainItemBatch gr = new NetClient.GainItemBatch();
                _protoRecv.UnPack(gr);
                List<NetClient.OtherItem2> itemSet = gr._item_set;
                int addVigor = 0;
                // Adds up all quantities in the batch, e.g. entries of 10 and 5 report 15 vigor.
                for (int i = 0; i < itemSet.Count; i++)
                {
                    int changeVigor = (int)itemSet[i]._quantity;
                    addVigor += changeVigor;
                }
                // An open ResourcePurchaseWin reacts to this message by recomputing its values.
                MsgSender.SendMsg(SendType.ResourceBuyReturn, null);

                GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("VigorDanUseSuccess").Content,addVigor), 200f, 1f);
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
        }
    }

    public int GetCurMaxCanUseNum()
    {
        int curVigor = (int)CurrencyMgr.Instance.Vigor.Value;
        int maxVigor = RefGeneral.GetIntValue("VigorAbsoluteValue", 0);
        int perAddVigor = GetAddResNumPer();

        // Guards the division below, which rounds down: cap 100, current 35, 20 per item gives 65
        // / 20 = 3.
        if (perAddVigor <= 0)
        {
            CatDebugger.Log("分母为0");
            return 0;
        }

        return (maxVigor - curVigor) / perAddVigor;

    }
}
