/*
 * Equipment set definitions listing member equipment ids and the bonus attributes for two, three
 * and four pieces. GetRefData logs a missing set id and returns an empty instance whose list
 * fields are all null.
 */
using System.Collections.Generic;

public class RefEquipSuit : CatConfigDataBase<RefEquipSuit>
{
    [PrimaryKey]
    public int   suitId;       //套装id
    public string suitName;    //套装名字
    public List<int>   equipId;       //装备id

    /// <summary>
    /// twoSuitKey[i] pairs with twoSuitItem[i]; the three- and four-piece lists follow the same
    /// pairing.
    /// </summary>
    public List<ActorPropertyType> twoSuitKey;  //           套装属性Key
    public List<int>   twoSuitItem; //           套装属性值

    public List<ActorPropertyType> threeSuitKey;  //           套装属性Key
    public List<int>   threeSuitItem; //           套装属性值

    public List<ActorPropertyType> fourSuitKey;  //           套装属性Key
    public List<int>   fourSuitItem; //           套装属性值

    public static RefEquipSuit GetRefData(int _id)
    {
        RefEquipSuit k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefEquipSuit doesn't exist key : {0}", _id));
            k_ret = new RefEquipSuit();
        }

        return k_ret;
    }
}
