/*
 * Holds a list of network UGC cards for a window; the constructor stores the caller's list
 * reference itself, not a copy.
 */
using System.Collections.Generic;

public class UGCCardReceiveBiz : CatBizBase
{
    public List<NetClient.UGCCard> cardList = new List<NetClient.UGCCard>();
    public UGCCardReceiveBiz(List<NetClient.UGCCard> _cardList)
    {
        this.cardList.Clear();
        this.cardList = _cardList;
    }
}
