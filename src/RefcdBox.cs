/*
 * Holds timed box definitions keyed by ID: icons, card and item drop lists, cooldown and speed-up
 * settings. GetRefData logs an error on a missing id and returns a blank instance whose lists are
 * empty.
 */
using System.Collections.Generic;

public class RefcdBox : CatConfigDataBase<RefcdBox>
{
    /// <summary>
    /// The attribute applies to the ID field below, across the blank line.
    /// </summary>
    [PrimaryKey]
    
    public int ID;
    public string closeIcon;
    public string openIcon;
    public List<int> cardRare = new List<int>();
    public List<int> cardNum = new List<int>();
    public List<int> ItemList = new List<int>();
    /// <summary>
    /// ItemCountMinList and ItemCountMaxList appear to pair with ItemList by index as count bounds.
    /// </summary>
    public List<int> ItemCountMinList = new List<int>();
    public List<int> ItemCountMaxList = new List<int>();
    public int cdTime;
    public string boxKey;
    public int spUpGetId;
    public int getNumPer;
    public int coolDownPer;
    public string BoxName;
    public int speedUpChance;
    public static RefcdBox GetRefData(int _id)
    {
        RefcdBox returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefcdBox doesn't exist key : {0}", _id));
            returnData = new RefcdBox();
        }
        return returnData;
    }
}
