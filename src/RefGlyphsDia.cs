/*
 * Diamond cost rows for glyphs keyed by id, each giving an order range orderMin..orderMax and a
 * diamond cost; a miss is logged and an empty row returned.
 */
using System;

public class RefGlyphsDia : CatConfigDataBase<RefGlyphsDia>
{
    [PrimaryKey]
    public int id;
    public int orderMin;
    public int orderMax;
    public int costDia;

    public static RefGlyphsDia GetRefData(int _id)
    {
        RefGlyphsDia k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGlyphsDia doesn't exist key : {0}", _id));
            k_ret = new RefGlyphsDia();
        }

        return k_ret;
    }

    public static int GetMaxCount()
    {
        // The result is one more than the row count, so 5 rows give 6.
        return  RefGlyphsDia.Count() +1;
    }
}
