/*
 * Footprint rows keyed by a composite of a model id and ground material, giving left and right
 * print effect names and scales. GetHeroFootPrint builds the key and goes through GetRefData, so a
 * missing pair is logged and an empty row returned. The two members marked obsolete return null or
 * do nothing.
 */
using System;
using System.Collections.Generic;

public class RefFootPrint : CatConfigDataBase<RefFootPrint>
{
    [PrimaryKey]
    public int Id;
    public int PlayerId;
    public int groundMaterial;
    public string FootPrintEffectLeft;
    public float FootPrintEffectLeftScale;
    public string FootPrintEffectRight;
    public float FootPrintEffectRightScale;



    public static RefFootPrint GetRefData(int id)
    {
        RefFootPrint k_ret = null;
        k_ret = GetDataByKey(id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefFootPrint doesn't exist key : {0}", id));
            k_ret = new RefFootPrint();
        }
        return k_ret;
    }

    [Obsolete("废弃")]
    public static List<RefFootPrint> GetHeroAllFootPrint(int playerId)
    {
        return null;
    }

    public static RefFootPrint GetHeroFootPrint(int _modelId, GroundMaterial _groundMaterial)
    {
        // Model 12 on material 3 gives key 1203; material values must stay below 100 to keep keys
        // distinct.
        int id = _modelId * 100 + (int)_groundMaterial;
        RefFootPrint refData = GetRefData(id);
        return refData;
    }

    [Obsolete("废弃")]
    static void BuildPlayerFootEffectDict()
    {
    }
}
