/*
 * Glyph unlock rows keyed by equipment quality and glyph level; baseFix is the factor RefEquip
 * multiplies into a raw base attribute value.
 */
using System.Collections.Generic;

public class RefGlyphsUnlock : CatConfigDataBase<RefGlyphsUnlock>
{
    [PrimaryKey]
    public int id;
    public int equipQuality;
    public int teamLv;
    public float baseFix;
    public List<int> costid;
    public List<int> costNum;
    public int sameEquip;
    public int equipElite;


    public static RefGlyphsUnlock GetRefData(int _id , int _level)
    {
        RefGlyphsUnlock k_ret = null;
        // Quality 3, level 2 gives key 302; level must stay below 100, and the logged key is this
        // combined value.
        _id = _id*100 + _level;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGlyphsUnlock doesn't exist key : {0}", _id));
            k_ret = new RefGlyphsUnlock();
        }

        return k_ret;
    }
}
