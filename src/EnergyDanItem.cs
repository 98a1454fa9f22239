/*
 * An energy item that checks locally before sending a use request, then reports how much energy
 * the reply grants. Use first compares the requested count with the number held, then checks
 * current energy against a fixed cap of 500. Only if both checks pass does it send the request.
 * GetCurMaxCanUseNum works out how many uses fit under the energy upper limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnergyDanItem : Item, IItemUseNumLimit, IItemUse
{
    public EnergyDanItem(int itemId):base(itemId)
    {
       
    }
    public void Use(int itemNum)
    {
        int curNum =GetItemNum();
        if(itemNum>curNum)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("ItemNumNotEnough").Content,RefLanguage.GetLanguage(UniformRefdata.Name).Content));
            return;
        }
        
        // This check uses the fixed value 500, not the EnergyUpperLimit value read in
        // GetCurMaxCanUseNum.
        int maxEnergy = 500;
        int curEnergy = Singleton<CurrencyMgr>.Instance.Energy.Value;
        if (curEnergy >= maxEnergy)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyFull").Content);
            return;
        }
        ProtoSender.Send_UseItem((ushort)this.UniformRefdata.ItemID,(ushort)itemNum,OnRecv_UseItem);
    }

    private void OnRecv_UseItem(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.GainItemBatch:
                NetClient.GainItemBatch _proto = new NetClient.GainItemBatch();
                _protoRecv.UnPack(_proto);
                List<NetClient.OtherItem2> otherItemList = _proto._item_set;
                int curAddEnergy = 0;
                // Adds up the quantity of every item in the gained batch to get the total energy
                // shown in the success tip. For example, two entries of 60 and 30 show 90.
                for(int i=0;i<otherItemList.Count;i++)
                {
                    curAddEnergy += (int)otherItemList[i]._quantity;
                }
                // Sends the ResourceBuyReturn message before the tip is shown.
                MsgSender.SendMsg(SendType.ResourceBuyReturn);
                GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("EnergyDanUseSuccess").Content, curAddEnergy));
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
        }
    }

    /// <summary>
    /// 获得当前最大可服用的次数
    /// </summary>
    /// <returns></returns>
    public int GetCurMaxCanUseNum()
    {
        int curEnergy = Singleton<CurrencyMgr>.Instance.Energy.Value;
        int maxEnergy = Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value;
        int add = GetAddResNumPer();
        if (add <= 0)
        {
            CatDebugger.LogError("分母为0");
            return 0;
        }
        else
        {
            // Integer division rounds down. For example, a limit of 120, current energy of 50 and
            // a gain of 30 per use give 70 / 30 = 2 uses.
            return (maxEnergy - curEnergy) / add;
        }
    }
}
