/*
 * Maps items to UGC card ids. Lookup by item id goes straight to the primary key. Lookup by card
 * id builds a static card-to-item dictionary from all rows on first use, then resolves the item id
 * through the primary key.
 */
using System.Collections.Generic;

public class RefUgcCardId : CatConfigDataBase<RefUgcCardId>
{
    [PrimaryKey]
    public int itemId;
    public int ugcCardType;
    public int ugcCardId;

    static Dictionary<int, int> cardIdToItemIdDict;

    public static RefUgcCardId GetRefdata(int _id)
    {
        RefUgcCardId returnData = null;
        returnData = GetDataByKey(_id);
        return returnData;
    }

    public static RefUgcCardId GetRefdataByUGCCardId(int _cardId)
    {
        if (cardIdToItemIdDict == null)
        {
            cardIdToItemIdDict = new Dictionary<int, int>();
            var refList = GetAll();
            for (int i = 0; i < refList.Length; i++)
            {
                // If two rows share a ugcCardId, the row later in GetAll overwrites the earlier
                // one.
                cardIdToItemIdDict[refList[i].ugcCardId] = refList[i].itemId;
            }
        }
        // An unknown card id throws KeyNotFoundException. GetRefdata itself returns null silently
        // on a missing item id.
        return GetRefdata(cardIdToItemIdDict[_cardId]);
    }
}
