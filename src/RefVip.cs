/*
 * Holds VIP level rows keyed by vipLv. GetRefData returns null on a missing level, and both
 * helpers check for that. GetMaxCanBuyNum reads the row's purchase cap for an item's type.
 * GetVipPrivilegeDes takes the privilege key at a slot in the row's privilege list and fills a
 * localized template with the matching field of the row. It uses the previous level's row for the
 * recharge threshold.
 */
using System.Collections.Generic;

public class RefVip : CatConfigDataBase<RefVip>
{
    [PrimaryKey]
    public int vipLv;
    //等级
    public string vipName;
    //name
    public int diaNeed;
    public string vipDes;
    //vip描述
    public List<string> privilege = new List<string>();
    //特权
    public int energyDan;
    //体力丹购买
    public int vigourDan;
    //元气丹购买
    public int goldBuy;
    //金币购买
    public int crystalBuy;
    //矿物购买
    public int glyphsFreeNum;
    //魔符石每日免费
    public int glyphsDiaNum;
    public bool allowRefreshBestRewardsInBossTeam;
    //是否允许boss挑战界面的箱子刷新
    public int arenaFightTimes;
    public int mysteryStoreTimes;
    //矿石商店刷新次数
    public int eliteInstanceTimes;
    //精英关卡挑战次数
    public string vipIcon;
    //vip图标
    public string vipLevelKey;
    public float equipSmeltRate;
    public int buildingStationTimeFix;
    //建筑关口时间加成减免
    public int bossPurchaseTimes;
    //世界Boss额外购买挑战次数
    public int towerResetTimes;


    /// <summary>
    /// Unlike the blank-instance fallbacks in other tables, a missing level yields null.
    /// </summary>
    public static RefVip GetRefData(int id)
    {
        RefVip returnData = null;
        returnData = GetDataByKey(id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefVip doesn't exist key : {0}", id));
            returnData = null;
        }
        return returnData;
    }

    /// <summary>
    /// Returns 0 when the VIP level is missing or the item type is not one of the four purchasable
    /// kinds. RefUniformItem.GetRefdata never returns null, so reading ItemType needs no check.
    /// </summary>
    public static int GetMaxCanBuyNum(int vipLevel, int itemId)
    {
        RefVip refVip = GetRefData(vipLevel);
        if (refVip == null)
            return 0;
        int num = 0;
        var itemRef = RefUniformItem.GetRefdata(itemId);
        switch (itemRef.ItemType)
        {
            case ItemType.EnergyDan:
                num = refVip.energyDan;
                break;
            case ItemType.VigourDan:
                num = refVip.vigourDan;
                break;
            case ItemType.Gold:
                num = refVip.goldBuy;
                break;
            case ItemType.Crystal:
                num = refVip.crystalBuy;
                break;
        }
        return num;
    }

    static Dictionary<string, int> bey;

    /// <summary>
    /// Takes a VIP level and a privilege slot index. Returns an empty string when the level is
    /// missing, the index is past the list, or the key matches no case.
    /// </summary>
    public static string GetVipPrivilegeDes(int id, int index)
    {
        string result = string.Empty;
        RefVip refData = GetRefData(id);
        if (refData != null)
        {
            if (refData.privilege.Count > index)
            {
                string privilege = refData.privilege[index];
                RefVip tempRef;

                switch (privilege)
                {
                    // Shows the previous level's diaNeed, the diamonds needed to reach this level.
                    // For example, level 3 shows level 2's diaNeed. Level 0 shows 0, and a missing
                    // previous row leaves the result empty.
                    case "Prv_Recharge":
                        if (id == 0)
                        {
                            result = string.Format(GameMessage.GetLang(privilege), 0);
                        }
                        else
                        {
                            tempRef = GetRefData(id - 1);
                            if (tempRef != null)
                            {
                                result = string.Format(GameMessage.GetLang(privilege), tempRef.diaNeed);
                            }
                        }
                        break;
                    case "Prv_Energy":
                        result = string.Format(GameMessage.GetLang(privilege), refData.energyDan);
                        break;
                    case "Prv_Vigor":
                        result = string.Format(GameMessage.GetLang(privilege), refData.vigourDan);
                        break;
                    case "Prv_Gold":
                        result = string.Format(GameMessage.GetLang(privilege), refData.goldBuy);
                        break;
                    case "Prv_Crystal":
                        result = string.Format(GameMessage.GetLang(privilege), refData.crystalBuy);
                        break;
                    case "Prv_Shop":
                        result = string.Format(GameMessage.GetLang(privilege), refData.mysteryStoreTimes);
                        break;
                    // Sweep, and Fund below, use the localized text as is, with no value to format
                    // in.
                    case "Prv_Sweep":
                        result = GameMessage.GetLang(privilege);
                        break;
                    case "Prv_Elite":
                        result = string.Format(GameMessage.GetLang(privilege), refData.eliteInstanceTimes);
                        break;
                    case "Prv_Arena":
                        result = string.Format(GameMessage.GetLang(privilege), refData.arenaFightTimes);
                        break;
                    case "Prv_Fund":
                        result = GameMessage.GetLang(privilege);
                        break;
                    case "Prv_Buy":
                        // vipName is itself a localization key, so it is resolved before being
                        // inserted into the template.
                        result = string.Format(GameMessage.GetLang(privilege), GameMessage.GetLang(refData.vipName));
                        break;
                    case "Prv_Contain":
                        result = string.Format(GameMessage.GetLang(privilege), GameMessage.GetLang(refData.vipName));
                        break;
                    case "Prv_Compound":
                        result = string.Format(GameMessage.GetLang(privilege), refData.equipSmeltRate);
                        break;
                    case "Prv_Boss":
                        result = string.Format(GameMessage.GetLang(privilege), refData.bossPurchaseTimes);
                        break;
                    case "Prv_Tower":
                        result = string.Format(GameMessage.GetLang(privilege), refData.towerResetTimes);
                        break;
                    case "Prv_Building":
                        // Integer division by 100 drops the remainder. For example, 250 becomes 2,
                        // and values under 100 show as 0. A zero value would also give 0 through
                        // the else branch.
                        if (refData.buildingStationTimeFix == 0)
                        {
                            result = string.Format(GameMessage.GetLang(privilege), 0);
                        }
                        else
                        {
                            result = string.Format(GameMessage.GetLang(privilege), (refData.buildingStationTimeFix / 100));
                        }
                        break;
                }
            }
            else
            {
                // Only the out-of-range index is logged. A missing level already logged in
                // GetRefData.
                CatDebugger.LogError(string.Format("RefVip privilege doesn't exist key : {0}", index));
            }
        }
        return result;
    }
}
