/*
 * Holds per-hero unique weapon upgrade steps, with a blank-instance fallback on a missing id.
 * Static helpers map quality codes and derive weapon ids arithmetically from a hero id and level.
 */
using System.Collections.Generic;

public class RefUniqueWeaponConf : CatConfigDataBase<RefUniqueWeaponConf>
{

    [PrimaryKey]
    public int id;
    public int heroId;
    public int stage;
    public List<ActorPropertyType> attributeList;
    public int isPercent;
    public int attrValue;
    public int reallevel;
    public int level;
    public int quality;
    public int costGold;
    public List<int> costItemList;
    public List<int> costItemNum;
    public int levelReq;
    public string uniWeaponIcon;
    public string uniWeaponDes;

    public static RefUniqueWeaponConf GetRefData(int _id)
    {
        RefUniqueWeaponConf returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefGlyphs doesn't exist key : {0}", _id));
            returnData = new RefUniqueWeaponConf();
        }
        return returnData;
    }

    /// <summary> 转换配表品质 </summary>
    public static int GetShowQuality(int _quality)
    {
        int showQuality = 0;
        switch (_quality)
        {
            case 3:
                showQuality = 1;
                break;
            case 4:
                showQuality = 2;
                break;
            default:
                break;
        }
        return showQuality;
    }

    public static int HeroGetQueWeaponID(int _heroID)
    {
        // Offsets the hero id by 9000. For example, hero 12 gives 9012.
        return 9000 + _heroID;
    }

    public static int LevelGetQueWeaponID(int _heroID,int _level)
    {
        // Packs hero and level as hero*100+level. For example, hero 12 at level 5 gives 1205.
        // Levels of 100 or more would overlap the next hero's range.
        return _heroID * 100 + _level;
    }

    public static int LevelGetInitWeaponID(int _heroID)
    {
        // The level-zero id under the same packing: hero 12 gives 1200.
        return _heroID * 100;
    }
}
