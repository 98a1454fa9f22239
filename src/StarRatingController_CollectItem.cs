/*
 * Tracks a star-rating goal of collecting a given amount of one item. Init publishes the starting
 * text with the item's localized name. Each DungeonItemDrop message for that item adds its amount
 * and republishes progress and finished state to the star slot chosen by index (1 to 3). Drops of
 * other items are ignored, and the listener is removed in OnDestroy.
 */
using UnityEngine;

public class StarRatingController_CollectItem : MonoBehaviour
{
    private bool isFinish;

    private string content;

    private int index = 0;

    private int itemID;

    private int needNum;

    private int curNum;
    public void Init(DungeonStage _stage, int _index, int _itemID,int _needNum)
    {
        
        index = _index;
        itemID = _itemID;
        needNum = _needNum;
        content = GameMessage.GetLang("StageStarRatingTypeCollectItem", needNum,GameMessage.GetLang(RefUniformItem.GetRefdata(itemID).Name),curNum,needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.DungeonItemDrop, OnDungeonItemDrop);
    }
    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.DungeonItemDrop, OnDungeonItemDrop);
    }
    private void OnDungeonItemDrop(params object[] _objs)
    {
        // The payload must hold the item id and the amount as boxed ints in its first two entries;
        // null or shorter payloads are ignored.
        if (_objs != null && _objs.Length >= 2)
        {
            int _itemID=(int)_objs[ 0 ];
            int _dropNum= (int)_objs[1];
            if (_itemID == itemID)
            {
                curNum += _dropNum;
                // Example: with needNum 5, drops of 2 and then 4 give 2 and then 6, which is
                // capped to 5 and marked finished.
                if (curNum >= needNum)
                {
                    curNum = needNum;
                    isFinish = true;
                }
                else
                {
                    isFinish = false;
                }
                content = GameMessage.GetLang("StageStarRatingTypeCollectItem", needNum,GameMessage.GetLang(RefUniformItem.GetRefdata(itemID).Name), curNum, needNum);
                SendMsgToBattleWin();
            }
        }
    }
    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
}
