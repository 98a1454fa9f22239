/*
 * Holds shop, charge and VIP request and reply data as public fields for MsgBody.
 * ChargeQueryShopInfo instead exposes Size and Pack for a ProtoBodyStream, and both describe an
 * empty body.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class ChargeOkNotify
    {
        public int _extra_diamond;
        public uint _final_diamond;
        public int _gain_diamond;
    }

    public class ChargeQueryShopInfo
    {
        /// <summary>
        /// 打包后的消息体长度：没有字段，长度为0
        /// </summary>
        public int Size
        {
            get { return 0; }
        }

        /// <summary>
        /// Writes nothing, which matches the Size of 0.
        /// </summary>
        public void Pack(ProtoBodyStream _stream)
        {
        }
    }

    public class LuckyDiscountNotify
    {
        public int _goods_id;
        public int _lastTs;
        public bool _purchased;
    }

    public class QueryShopInfo
    {
        public ushort _shop_id;
    }

    public class QueryShopInfoOk
    {
        public List<Rack> _racks = new List<Rack>();
        /// <summary>
        /// _upgrade_tm is unsigned while _upgrade_tms is signed.
        /// </summary>
        public uint _upgrade_tm;
        public int _upgrade_tms;
    }

    public class ShopBuy
    {
        public ushort _goods_id;
        public ushort _times;
    }

    public class ShopBuyOk
    {
        /// <summary>
        /// Starts null.
        /// </summary>
        public GainItemBatch _result;
    }

    public class ShopRefresh
    {
        public ushort _shop_id;
    }

    public class ShopRefreshOk
    {
        /// <summary>
        /// A list of ushort values, each 0 to 65535, beside the list of Rack entries.
        /// </summary>
        public List<ushort> _need_update = new List<ushort>();
        public List<Rack> _racks = new List<Rack>();
        public uint _upgrade_tm;
        public int _upgrade_tms;
    }

    public class VipBuyGift
    {
        public ushort _vip_level;
    }
}
