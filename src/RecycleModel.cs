/*
 * Sends recycle requests to the server (equipment decompose, hero decompose, item sale and
 * equipment compose) and turns each reply into local updates plus a caller callback. Each Send
 * method stores the caller's callback in a field, builds the protocol message and registers a
 * private handler with LogicSession. That handler switches on the reply code, unpacks the success
 * payload, invokes the stored callback and clears the field on every branch. Decompose success
 * also reads and clears RecycleBiz.selectList, and sale success reads RecycleBiz.saleItemStack, so
 * those must describe the items that were sent.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

/// <summary>
/// 回收模块数据
/// </summary>
public class RecycleModel : IPersistent, IRecycleModel
{
    /// <summary>
    /// 分解回调
    /// </summary>
    private Action<List<OtherItem2>> decomposeCallBack;
    /// <summary>
    /// 出售回调
    /// </summary>
    private Action<OtherItem2> sellCallBack;
    /// <summary>
    /// 合成材料
    /// </summary>
    private Action<GainItemBatch> composeCallBack;
    /// <summary>
    /// 正在处理的item数量
    /// </summary>
    private int handleNum = 0;

    /// <summary>
    /// 构造
    /// </summary>
    public RecycleModel()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// 请求装备分解数据
    /// </summary>
    /// <param name="idList">装备id</param>
    /// <param name="_callBack">回调函数</param>
    public void SendEquipDecompose(List<uint> idList, Action<List<OtherItem2>> _callBack)
    {
        // Shared with SendHeroDecompose; the matching reply handler invokes it on success and then
        // sets it to null.
        this.decomposeCallBack = _callBack;
        EquipDecompose equipDecompose = new EquipDecompose();
        // The ids are copied into the message list in the given order; an empty list still sends a
        // request.
        equipDecompose._equips.AddRange(idList);

        // The same LogicSession.DefToken and trailing true are passed on every request this model sends.
        ProtoSend sendData = new ProtoSend(NetClient.OutCodes.EquipDecompose, MessageType.Request, LogicSession.DefToken, equipDecompose, true);
        // The reply is routed to OnRecvEquipDecompose rather than returned here, so the callback
        // runs later, and only on an EquipDecomposeOk reply.
        LogicSession.Instance.Send(sendData, OnRecvEquipDecompose, false);
    }

    /// <summary>
    /// 请求英雄分解数据
    /// </summary>
    /// <param name="_itemId">英雄id</param>
    /// <param name="_count">英雄碎片数量</param>
    /// <param name="_callBack">回调函数</param>
    public void SendHeroDecompose(ushort _itemId, ushort _count, Action<List<OtherItem2>> _callBack)
    {
        this.decomposeCallBack = _callBack;
        HeroDecompose heroDecompose = new HeroDecompose();
        heroDecompose._item_id = _itemId;
        heroDecompose._count = _count;

        ProtoSend sendData = new ProtoSend(NetClient.OutCodes.HeroDecompose, MessageType.Request, LogicSession.DefToken, heroDecompose, true);
        LogicSession.Instance.Send(sendData, OnRecvHeroDecompose, false);
        this.handleNum = _count;
    }

	/// <summary>
	/// 请求出售物品数据
	/// </summary>
	public void SendSellItem(ushort _itemId, ushort _count,bool equip, Action<OtherItem2> _callBack)
	{
		this.sellCallBack = _callBack;
		SellItem sellItem = new SellItem();
		sellItem._item_id = _itemId;
		sellItem._quantity = _count;
        // The sale kind goes to the server as this byte: 2 when the caller flags the item as
        // equipment, 1 otherwise.
        sellItem._type = equip ? (byte)2 : (byte)1;

		ProtoSend sendData = new ProtoSend(NetClient.OutCodes.SellItem, MessageType.Request, LogicSession.DefToken, sellItem, true);
        LogicSession.Instance.Send(sendData, OnRevSellItem, false);
        this.handleNum = _count;
	}

    /// <summary>
    /// 请求合成碎片
    /// </summary>
    public void SendEquipCompose(ushort _itemId, bool _total, Action<GainItemBatch> _callBack)
    {
        this.composeCallBack = _callBack;
        EquipCompose equipCompose = new EquipCompose();
        equipCompose._item_id = _itemId;
        equipCompose._total = _total;

        ProtoSend sendData = new ProtoSend(NetClient.OutCodes.EquipCompose, MessageType.Request, LogicSession.DefToken, equipCompose, true);
        LogicSession.Instance.Send(sendData, OnRevEquipCompose, false);
    }

    /// <summary>
    /// 装备分解回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnRecvEquipDecompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case (NetClient.InCodes.EquipDecomposeOk):
                {
                    NetClient.EquipDecomposeOk recvData = new NetClient.EquipDecomposeOk();
                    _protoRecv.UnPack<NetClient.EquipDecomposeOk>(recvData);
                    // Local inventory and selection are updated before the callback, so the caller
                    // already sees the decomposed equipment removed and the selection empty when
                    // it handles the rewards.
                    DecomposeSuccessHandle(recvData._rewards,true);
                    decomposeCallBack(recvData._rewards);
                }
                break;
            case (NetClient.InCodes.OpNg):
                {
                    // On OpNg only a localized tip is shown; the caller's callback is not invoked.
                    GameMessage.TipsMessage(GameMessage.GetLang("ResolveFailureTips"), 200f, 1f);
                }
                break;
            default:
                // Any other reply code shows a fixed tip string and also skips the callback.
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        // Cleared on every branch, so a stored callback is used at most once.
        this.decomposeCallBack = null;
    }

    /// <summary>
    /// 英雄分解回调
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnRecvHeroDecompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case (NetClient.InCodes.HeroDecomposeOk):
                {
                    NetClient.HeroDecomposeOk recvData = new NetClient.HeroDecomposeOk();
                    _protoRecv.UnPack<NetClient.HeroDecomposeOk>(recvData);
                    // Passing false skips equipment deletion, so hero decompose only clears the
                    // selection list.
                    DecomposeSuccessHandle(recvData._rewards,false);
                    decomposeCallBack(recvData._rewards);
                }
                break;
            case (NetClient.InCodes.OpNg):
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("ResolveFailureTips"), 200f, 1f);
                }
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        this.decomposeCallBack = null;
    }

    /// <summary>
    /// 分解成功后的数据处理
    /// </summary>
    /// <param name="rewardList"></param>
    /// <param name="equipDecompose"></param>
    private void DecomposeSuccessHandle(List<NetClient.OtherItem2> rewardList, bool equipDecompose)
    {
        // 英雄装备分解
        if (equipDecompose)
        {
            // 判断是否为英雄装备
            List<HeroEquip> heroEquipList = new List<HeroEquip>();
            // Filters the shared selection down to HeroEquip entries; other ItemStack kinds in it
            // are left out of the deletion.
            for (int i = 0; i < RecycleBiz.selectList.Count; i++)
            {
                HeroEquip heroEquip = RecycleBiz.selectList[i] as HeroEquip;
                if (heroEquip != null)
                {
                    heroEquipList.Add(RecycleBiz.selectList[i] as HeroEquip);
                }
            }
            // Removes the decomposed equipment from the local item manager in one batch.
            Singleton<ItemManager>.Instance.DeleteEquipmentList(heroEquipList);
        }

        // 清空选择列表
        RecycleBiz.selectList.Clear();
    }

    /// <summary>
    /// 装备售出返回
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnRevSellItem(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case (NetClient.InCodes.OtherItem2):
				{
					NetClient.OtherItem2 recvData = new NetClient.OtherItem2();
					_protoRecv.UnPack<NetClient.OtherItem2>(recvData);
                    // Relies on RecycleBiz.saleItemStack still holding the stack that was sold;
                    // only equipment is removed locally here, and other item types are left
                    // unchanged by this handler.
                    if (RecycleBiz.saleItemStack.Item.UniformRefdata.ItemType == ItemType.Equip)
                    {
                        Singleton<ItemManager>.Instance.DeleteOneEquipment((HeroEquip)(object)RecycleBiz.saleItemStack);
                    }
					// The reply payload is a single OtherItem2, passed straight to the caller.
					sellCallBack(recvData);
				}
				break;
			case (NetClient.InCodes.OpNg):
			{
				GameMessage.TipsMessage(GameMessage.GetLang("SellFailure"), 200f, 1f);
			}
			break;
			default:
				GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
				break;
		}
		this.sellCallBack = null;
	}

    /// <summary>
    /// 进行合成处理
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnRevEquipCompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case (NetClient.InCodes.EquipComposeOk):
                {
                    NetClient.EquipComposeOk recvData = new NetClient.EquipComposeOk();
                    _protoRecv.UnPack<NetClient.EquipComposeOk>(recvData);
                    // Only the returned batch is handed on; this handler changes no local
                    // inventory itself.
                    composeCallBack(recvData._items);
                }
                break;
            case NetClient.InCodes.OpNg:
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("CompoundFailure"), 200f, 1f);
                }
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        this.composeCallBack = null;
    }
}
