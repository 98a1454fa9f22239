/*
 * Holds combo count rows that map a combo threshold to a sprite key, looked up by ID with an error
 * log and a default row when the ID is missing.
 */
using LitJson;
/// <summary>
/// 连击对应的背景框 refcombocount.json
/// </summary>
public class RefComboCount : CatConfigDataBase<RefComboCount>
{
    // public fields
    [PrimaryKey]
    public int Id;                          //主键
    public int stageStartCount;             //几连击
    public string stageSpriteKey;           //对应icon

    public static RefComboCount GetRefData(int _id)
    {
        RefComboCount refData = null;
        refData = CatConfigDataBase<RefComboCount>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("no combocount id -> {0}",_id));
            refData = new RefComboCount();
        }

        return refData;
    }
}
