/// <summary>
/// Glyph level-up rows keyed by id, giving quality, level, growth, cost and shard values; a missing
/// id is logged and an empty row with zeros returned.
/// </summary>
public class RefGlyphsUp : CatConfigDataBase<RefGlyphsUp>
{
    [PrimaryKey]
    public int id;
    public int quality;
    public int lv;
    public float growth;
    public int cost;
    public int sellShard;
    public int tempShard;

    public static RefGlyphsUp GetRefData(int _id)
    {
        RefGlyphsUp k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGlyphsUp doesn't exist key : {0}", _id));
            k_ret = new RefGlyphsUp();
        }

        return k_ret;
    }
}
