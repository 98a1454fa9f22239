/*
 * Keeps the client's friend data (friends, pending requests, blacklist, and search or
 * recommendation results) in step with the server through request and reply pairs. Each public
 * operation checks one shared busy flag, stores its callback in its own field, and sends a message
 * through ProtoSenderFriend with a matching OnRecv_ handler. The handler clears the flag, reads
 * the reply code, and then changes the local lists through the private Do and Set helpers before
 * calling the stored callback. The Set helpers fire the matching change event and keep the two
 * red-point properties current. Init has to run first, because the red-point properties stay null
 * until it creates them.
 */
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 好友model.
/// </summary>
public class FriendModel : IPersistent
{
    /// <summary>
    /// 查看待处理好友回调.
    /// </summary>
    private Action<bool> querytApplyListCallBack;

    /// <summary>
    /// 查询黑名单列表回调.
    /// </summary>
    private Action<bool> queryBackListCallBack;

    /// <summary>
    /// 查询好友列表回调.
    /// </summary>
    private Action<bool> queryFriendListCallBack;

    /// <summary>
    /// 获取推荐好友列表回调.
    /// </summary>
    private Action<bool> queryRecommendListCallBack;

    /// <summary>
    /// 同意申请好友回调.
    /// </summary>
    private Action<bool> acceptApplyCallBack;

    /// <summary>
    /// 拒绝好友请求回调.
    /// </summary>
    private Action<bool> rejectApplyCallBack;

    /// <summary>
    /// 加入黑名单回调.
    /// </summary>
    private Action<bool> addToBlackCallBack;

    /// <summary>
    /// 根据名称查找玩家回调.
    /// </summary>
    private Action<bool> queryUserCallBack;

    /// <summary>
    /// 申请添加好友回调.
    /// </summary>
    private Action<bool> addFriendCallBack;

    /// <summary>
    /// 删除好友回调.
    /// </summary>
    private Action<bool> deleteFriendCallBack;

    /// <summary>
    /// 移出黑名单回调.
    /// </summary>
    private Action<bool> removeFromBlackCallBack;

    /// <summary>
    /// 一键同意好友申请回调.
    /// </summary>
    private Action<bool> oneKeyAcceptCallBack;

    /// <summary>
    /// 一键拒绝好友申请回调.
    /// </summary>
    private Action<bool> oneKeyRejectCallBack;

    /// <summary>
    /// 领取友情点回调.
    /// </summary>
    private Action<bool> gainEnergyCallBack;

    /// <summary>
    /// 赠送友情点回调.
    /// </summary>
    private Action<bool> donateEnergyCallBack;

    /// <summary>
    /// 一键领取好友点回调.
    /// </summary>
    private Action<bool, int> oneKeyGainCallBack;

    /// <summary>
    /// 一键赠送好友点回调.
    /// </summary>
    private Action<bool> oneKeyDonateCallBack;

    /// <summary>
    /// 好友列表.
    /// </summary>
    private List<Friend> friendList = new List<Friend>();

    /// <summary>
    /// 好友请求列表.
    /// </summary>
    private List<Friend> applicationList = new List<Friend>();

    /// <summary>
    /// 黑名单列表.
    /// </summary>
    private List<Friend> blackList = new List<Friend>();

    /// <summary>
    /// 黑名单ID列表.
    /// </summary>
    private List<int> blackListIDList = null;

    /// <summary>
    /// 搜索列表.
    /// </summary>
    private List<Friend> searchList = new List<Friend>();

    /// <summary>
    /// 好友数量上限.
    /// </summary>
    private int friendLimit = 0;

    /// <summary>
    /// 好友申请数量上限.
    /// </summary>
    private int applicationLimit = 0;

    /// <summary>
    /// 今日领取体力个数.
    /// </summary>
    private int gainedEnergyCount = 0;

    /// <summary>
    /// 最大领取个数.
    /// </summary>
    private int gainEnergyLimit = 0;

    /// <summary>
    /// 是否正在查询.
    /// </summary>
    private bool isInquiring = false;

    /// <summary>
    /// 申请是否记入红点.
    /// </summary>
    private UniRx.ReactiveProperty<bool> addRequestRedPoint = null;

    /// <summary>
    /// 领取是否计入红点.
    /// </summary>
    private UniRx.ReactiveProperty<bool> recvEnergyRedPoint = null;

    /// <summary>
    /// 好友请求列表数据改变的事件.
    /// </summary>
    public event OnFriendListChange ApplicationListChangeEvent;

    /// <summary>
    /// 黑名单列表数据改变的事件.
    /// </summary>
    public event OnFriendListChange BlackListChangeEvent;

    /// <summary>
    /// 好友列表数据改变的事件.
    /// </summary>
    public event OnFriendListChange FriendListChangeEvent;

    /// <summary>
    /// 搜索列表数据改变的事件.
    /// </summary>
    public event OnFriendListChange SearchListChangeEvent;

    #region 数据访问接口

    /// <summary>
    /// 获得好友列表.
    /// </summary>
    public List<Friend> FriendList
    {
        // Returns a new copy on every read, so callers can sort or edit the result without
        // touching the model's own list. The copy also misses later changes until it is read
        // again.
        get { return new List<Friend>(friendList); }
    }

    /// <summary>
    /// 获得好友请求列表.
    /// </summary>
    public List<Friend> ApplicationList
    {
        get { return new List<Friend>(applicationList); }
    }

    /// <summary>
    /// 获得黑名单列表.
    /// </summary>
    public List<Friend> BlackList
    {
        get { return new List<Friend>(blackList); }
    }

    /// <summary>
    /// 获得黑名单的玩家ID列表.
    /// </summary>
    public List<int> BlackListIDList
    {
        // Unlike the other list properties, this one hands out the live list itself. It stays null
        // until a blacklist reply arrives or an id is added through DoAddToBlackList.
        get { return blackListIDList; }
    }

    /// <summary>
    /// 获得搜索列表.
    /// </summary>
    public List<Friend> SearchList
    {
        get { return new List<Friend>(searchList); }
    }

    /// <summary>
    /// 获得好友数量上限.
    /// </summary>
    public int FriendLimit
    {
        get { return friendLimit; }
    }

    /// <summary>
    /// 获得好友申请数量上限.
    /// </summary>
    public int ApplicationLimit
    {
        get { return applicationLimit; }
    }

    /// <summary>
    /// 获得当前领取的体力数.
    /// </summary>
    public int GainedEnergyCount
    {
        get { return gainedEnergyCount; }
    }

    /// <summary>
    /// 获得今日领取体力上限.
    /// </summary>
    public int GainEnergyLimit
    {
        get { return gainEnergyLimit; }
    }

    /// <summary>
    /// Red point for pending friend requests. SetApplyForFriendList sets it to true whenever at
    /// least one request is pending. It stays null until Init runs.
    /// </summary>
    public ReactiveProperty<bool> AddRequestRedPoint
    {
        get { return addRequestRedPoint; }
    }

    /// <summary>
    /// Red point for energy that can still be collected. The gain handlers recompute it or clear
    /// it. It stays null until Init runs.
    /// </summary>
    public ReactiveProperty<bool> RecvEnergyRedPoint
    {
        get { return recvEnergyRedPoint; }
    }

    #endregion

    /// <summary>
    /// Must be called before any method that reads or writes a red point. SetApplyForFriendList,
    /// the gain handlers and the two Set...RedPoint methods all dereference the properties this
    /// method creates.
    /// </summary>
    public void Init()
    {
        // The three limits are read by key from RefGeneral. Nothing in this class checks them;
        // they are only exposed to callers through the limit properties.
        friendLimit = RefGeneral.GetIntValue("FriendNumLimit", 0);
        applicationLimit = RefGeneral.GetIntValue("FriendApplyNumLimit", 0);
        gainEnergyLimit = RefGeneral.GetIntValue("FriendGainEnergyLimit", 0);
        // Both red points start false. A fresh ReactiveProperty is built on each call, so
        // subscribers bound to an earlier instance stop seeing updates after Init runs again.
        addRequestRedPoint = new ReactiveProperty<bool>(false);
        recvEnergyRedPoint = new ReactiveProperty<bool>(false);
    }

    /// <summary>
    /// 获得未领取体力数.
    /// </summary>
    public int CalculateUncollectedEnergy()
    {
        // Adds up UnCollectedEnergy over the current friend list. For example, three friends
        // holding 2, 0 and 5 give 7, and an empty list gives 0.
        int count = 0;
        for (int i = 0; i < friendList.Count; ++i)
        {
            count += friendList[i].UnCollectedEnergy;
        }
        return count;
    }

    /// <summary>
    /// 设置是否计入未读申请的红点.
    /// </summary>
    /// <param name="_isAddRequest"></param>
    public void SetAddRequestRedPoint(bool _isAddRequest)
    {
        // Setting Value notifies subscribers of the property. This lets the UI clear the request
        // red point without waiting for the next request-list reply.
        addRequestRedPoint.Value = _isAddRequest;
    }

    /// <summary>
    /// 设置是否计入未领体力的红点.
    /// </summary>
    /// <param name="_isReavEnergy"></param>
    public void SetRecvEnergyRedPoint(bool _isReavEnergy)
    {
        // Overrides the energy red point by hand. The next single gain, one-key gain or manual set
        // replaces this value.
        recvEnergyRedPoint.Value = _isReavEnergy;
    }

    /// <summary>
    /// 查询好友请求列表.
    /// </summary>
    // _callBack参数表示是否查询成功.
    public void QueryApplyList(Action<bool> _callBack)
    {
        // Only one friend request can be in flight, because every operation shares isInquiring. A
        // second call made before the reply shows the wait tip and returns without ever calling
        // its callback.
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        // The flag is set before sending, and only the matching OnRecv_ handler clears it. If no
        // reply comes back, every later friend operation keeps showing the wait tip.
        isInquiring = true;
        querytApplyListCallBack = _callBack;
        // The callback is kept in a field and not passed along with the message. A later
        // QueryApplyList call replaces it, and the reply handler calls whatever is stored when the
        // reply arrives.
        ProtoSenderFriend.Send_RequestApplyForFriendList(OnRecv_QueryApplyList);
    }

    /// <summary>
    /// 查询黑名单.
    /// </summary>
    // _callBack参数表示是否查询成功.
    public void QueryBlackList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        queryBackListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestBlackList(OnRecv_QueryBlackList);
    }

    /// <summary>
    /// 查询好友列表.
    /// </summary>
    // _callBack参数表示是否查询成功.
    public void QueryFriendList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        queryFriendListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestMyFriendList(OnRecv_QueryFriendList);
    }

    /// <summary>
    /// 查询推荐好友列表.
    /// </summary>
    // _callBack参数表示是否查询成功.
    public void QueryRecommendList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        queryRecommendListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestRecommendList(OnRecv_QueryRecommendList);
    }

    /// <summary>
    /// 接受玩家的好友申请.
    /// </summary>
    // id是玩家的ID，_callBack参数表示是否成功.
    public void AcceptApply(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        acceptApplyCallBack = _callBack;
        // Accept and reject send the same message with a true or false flag. Each one is routed to
        // its own reply handler.
        ProtoSenderFriend.Send_FriendApplyOper((uint)id, true, OnRecv_AcceptApply);
    }

    /// <summary>
    /// 拒绝玩家的好友申请.
    /// </summary>
    // id是玩家的ID，_callBack参数表示是否成功.
    public void RejectApply(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        rejectApplyCallBack = _callBack;
        // The reply handler takes the requester id back out of the sent message body, not from
        // this argument.
        ProtoSenderFriend.Send_FriendApplyOper((uint)id, false, OnRecv_RejectApply);
    }

    /// <summary>
    /// 将玩家加入黑名单.
    /// </summary>
    // id是玩家ID，_callBack参数表示是否成功.
    public void AddToBlackList(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        addToBlackCallBack = _callBack;
        ProtoSenderFriend.Send_AddToBlackList((uint)id, OnRecv_AddToBlackList);
    }

    /// <summary>
    /// 根据玩家名称查询玩家.
    /// </summary>
    // name是玩家的名称.
    public void QueryUserByName(string name, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        queryUserCallBack = _callBack;
        // A successful reply replaces the whole search list with the single player found. This
        // result shares searchList with the recommendation query.
        ProtoSenderFriend.Send_SearchFriendByName(name, OnRecv_QueryFriendByName);
    }

    /// <summary>
    ///  发出好友申请.
    /// </summary>
    // id表示目标对象的ID（即对方ID）.
    public void AddFriend(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        addFriendCallBack = _callBack;
        // When ng_id is 0, ProcessFriendOpr removes the target from the search list. The player
        // who received the request therefore drops out of the recommendation or search results.
        ProtoSenderFriend.Send_ApplyAddFriend((uint)id, OnRecv_AddFriend);
    }

    /// <summary>
    /// 删除已经发出好友申请的玩家(搜索列表中的).
    /// </summary>
    // id是好友ID.
    public void DeleteApply(int id)
    {
        // Runs locally with no server call, and the first entry whose PlayerId equals id is
        // removed. If no entry matches, the method returns without firing SearchListChangeEvent.
        int index = -1;
        for (int i = 0; i < searchList.Count; i++)
        {
            if (searchList[i].PlayerId == id)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return;
        }
        // Edits the internal list in place. Callers that read SearchList earlier keep their own
        // copies, so they need the event below to refresh.
        searchList.RemoveAt(index);
        // Re-assigns the same instance, so the only effect is firing SearchListChangeEvent.
        SetSearchList(searchList);
    }

    /// <summary>
    /// 删除指定id的好友.
    /// </summary>
    // id是好友ID.
    public void DeleteFriend(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        deleteFriendCallBack = _callBack;
        ProtoSenderFriend.Send_DeleteFriend((uint)id, OnRecv_DeleteFriend);
    }

    /// <summary>
    /// 将指定id玩家移出黑名单.
    /// </summary>
    // id是玩家ID.
    public void RemoveFromBlackList(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        removeFromBlackCallBack = _callBack;
        ProtoSenderFriend.Send_DeleteFromBlackList((uint)id, OnRecv_RemoveFromBlackList);
    }

    /// <summary>
    /// 一键接受好友请求.
    /// </summary>
    public void OneKeyAcceptApply(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        oneKeyAcceptCallBack = _callBack;
        ProtoSenderFriend.Send_OneKeyFriendApplyOper(true, OnRecv_OneKeyAccept);
    }

    /// <summary>
    /// 一键拒绝好友请求.
    /// </summary>
    public void OneKeyRejectApply(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        oneKeyRejectCallBack = _callBack;
        ProtoSenderFriend.Send_OneKeyFriendApplyOper(false, OnRecv_OneKeyReject);
    }

    /// <summary>
    /// 领取体力.
    /// </summary>
    public void GainEnergy(int _playerId, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        gainEnergyCallBack = _callBack;
        // Unlike the other id-based requests, this one passes the id as an int without casting to
        // uint. The reply handler matches the friend through the sender id in the sent body.
        ProtoSenderFriend.Send_FriendReceiveEnergy(_playerId, OnRecv_GainEnergy);
    }

    /// <summary>
    /// 赠送体力.
    /// </summary>
    public void DonateEnergy(int _playerId, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        donateEnergyCallBack = _callBack;
        ProtoSenderFriend.Send_FriendSendEnergy(_playerId, OnRecv_DonateEnergy);
    }

    /// <summary>
    /// 一键领取.
    /// </summary>
    public void OneKeyGain(Action<bool, int> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        oneKeyGainCallBack = _callBack;
        ProtoSenderFriend.Send_FriendReceiveEnergyOnekey(OnRecv_OneKeyGain);
    }

    /// <summary>
    /// 一键赠送.
    /// </summary>
    public void OneKeyDonate(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
            return;
        }

        isInquiring = true;
        oneKeyDonateCallBack = _callBack;
        ProtoSenderFriend.Send_FriendSendEnergyOnekey(OnRecv_OneKeyDonate);
    }

    #region 响应处理

    /// <summary>
    /// 好友请求的回包.
    /// </summary>
    private void OnRecv_QueryApplyList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        // The busy flag is cleared first, before the reply code is checked. Any reply, including
        // an unrecognised one, therefore unblocks the next operation.
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendGetAllReqOk:
                NetClient.FriendGetAllReqOk applyMsg = new NetClient.FriendGetAllReqOk();
                protoRecv.UnPack<NetClient.FriendGetAllReqOk>(applyMsg);

                // Builds a fresh list, and SetApplyForFriendList swaps the whole list in. Pending
                // entries that the server no longer returns disappear, and an empty reply clears
                // the list and the red point.
                List<Friend> _friendList = new List<Friend>();
                for (int i = 0; i < applyMsg._req.Count; ++i)
                {
                    _friendList.Add(new Friend(applyMsg._req[i]));
                }

                SetApplyForFriendList(_friendList);

                if (querytApplyListCallBack != null)
                {
                    querytApplyListCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (querytApplyListCallBack != null)
                {
                    querytApplyListCallBack(false);
                }
                CatDebugger.Log("获取好友请求列表失败");
                break;

            // Other reply codes only clear the busy flag; the stored callback is not called for
            // them.
            default:
                break;
        }
    }

    /// <summary>
    /// 黑名单的回包.
    /// </summary>
    private void OnRecv_QueryBlackList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendGetForbidListOk:
                NetClient.FriendGetForbidListOk applyMsg = new NetClient.FriendGetForbidListOk();
                protoRecv.UnPack<NetClient.FriendGetForbidListOk>(applyMsg);

                // The id list is created on first use and cleared on each reply. From then on it
                // holds exactly the ids in this reply, in reply order.
                if (this.blackListIDList == null)
                { 
                    this.blackListIDList = new List<int>();
                }

                this.blackListIDList.Clear();
                
                List<Friend> tempFriList = new List<Friend>();
                // Fills the Friend list and the id list in one pass, so both hold the same players
                // at the same indexes right after this reply.
                for (int i = 0; i < applyMsg._forbid.Count; ++i)
                {
                    tempFriList.Add(new Friend(applyMsg._forbid[i]));
                    this.blackListIDList.Add((int)applyMsg._forbid[i]._id);
                }
                
                // Only the Friend list goes through SetBlackList and its event. The id list is
                // updated directly, without any notification.
                SetBlackList(tempFriList);

                if (queryBackListCallBack != null)
                {
                    queryBackListCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (queryBackListCallBack != null)
                {
                    queryBackListCallBack(false);
                }
                CatDebugger.Log("获取黑名单失败");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 好友列表的回包.
    /// </summary>
    private void OnRecv_QueryFriendList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendQueryListOk:
                NetClient.FriendQueryListOk applyMsg = new NetClient.FriendQueryListOk();
                protoRecv.UnPack<NetClient.FriendQueryListOk>(applyMsg);

                // Each item carries extra flag data, and Friend builds from that richer type here.
                // The recommendation reply uses the plain info type instead.
                List<NetClient.FriendInfoWithFlag> listFriendInfo = applyMsg._friend;
                
                List<Friend> listFriend = new List<Friend>();
                for (int i = 0; i < listFriendInfo.Count; ++i)
                {
                    listFriend.Add(new Friend(listFriendInfo[i]));
                }
                
                SetMyFriendList(listFriend);

                if (queryFriendListCallBack != null)
                {
                    queryFriendListCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (queryFriendListCallBack != null)
                {
                    queryFriendListCallBack(false);
                }
                CatDebugger.Log("获取好友列表失败");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 推荐好友列表的回包.
    /// </summary>
    private void OnRecv_QueryRecommendList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendQueryRecdListOk:
                NetClient.FriendQueryRecdListOk applyMsg = new NetClient.FriendQueryRecdListOk();
                protoRecv.UnPack<NetClient.FriendQueryRecdListOk>(applyMsg);

                List<NetClient.FriendInfo> listFriendInfo = applyMsg._friend;

                List<Friend> listFriend = new List<Friend>();
                for (int i = 0; i < listFriendInfo.Count; ++i)
                {
                    listFriend.Add(new Friend(listFriendInfo[i]));
                }

                // Recommendations go into the same searchList that name search uses. Whichever
                // reply arrives last decides what the list shows, and both fire
                // SearchListChangeEvent.
                SetSearchList(listFriend);

                if (queryRecommendListCallBack != null)
                {
                    queryRecommendListCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (queryRecommendListCallBack != null)
                {
                    queryRecommendListCallBack(false);
                }
                CatDebugger.Log("获取推荐好友列表失败");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 添加好友的回包.
    /// </summary>
    private void OnRecv_AddFriend(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendOpReturn:
                NetClient.FriendOpReturn applyMsg = new NetClient.FriendOpReturn();
                protoRecv.UnPack<NetClient.FriendOpReturn>(applyMsg);
                // ng_id gives the server's result for the friend operation. Only 0 changes local
                // data, through ProcessFriendOpr; the other handled values show a tip or log a
                // line, and unlisted values do nothing.
                int ng_id = applyMsg._ng_id;
                switch (ng_id)
                {
                        //操作成功.
                    case 0:
                        ProcessFriendOpr(protoSend);
                        break;

                        //已经是好友.
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_7"), 200f, 1f);
                        CatDebugger.Log("已经是好友");
                        break;

                        //写入失败.
                    case 2:
                        CatDebugger.Log("写入数据库失败");
                        break;

                        //从数据库读取失败.
                    case 3:
                        CatDebugger.Log("从数据库读取失败");
                        break;

                        //不允许重复邀请.
                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_9"), 200f, 1f);
                        CatDebugger.Log("不允许重复邀请");
                        break;

                        //关系本来就不存在.
                    case 5:
                        CatDebugger.Log("关系本来就不存在");
                        break;

                        //好友数量上限.
                    case 8:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_6"), 200f, 1f);
                        CatDebugger.Log("好友数量已满");
                        break;

                        //异常.
                    case 11:
                        CatDebugger.Log("异常");
                        break;
                }

                // The callback receives true whenever the reply is a FriendOpReturn, whatever
                // ng_id holds. Callers that need the actual outcome must watch the list events or
                // the tips.
                if (addFriendCallBack != null)
                {
                    addFriendCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (addFriendCallBack != null)
                {
                    addFriendCallBack(false);
                }
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 删除好友的回包.
    /// </summary>
    private void OnRecv_DeleteFriend(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendOpReturn:
                NetClient.FriendOpReturn applyMsg = new NetClient.FriendOpReturn();
                protoRecv.UnPack<NetClient.FriendOpReturn>(applyMsg);

                int ng_id = applyMsg._ng_id;
                // Uses the same ng_id table as adding a friend. On 0, ProcessFriendOpr removes the
                // friend because the sent message is a FriendDelete.
                switch (ng_id)
                {
                        //操作成功.
                    case 0:
                        ProcessFriendOpr(protoSend);
                        break;

                        //双方是同一个人.
                    case 1:
                        CatDebugger.Log("双方是同一个人");
                        break;

                        //写入失败.
                    case 2:
                        CatDebugger.Log("写入数据库失败");
                        break;

                        //从数据库读取失败.
                    case 3:
                        CatDebugger.Log("从数据库读取失败");
                        break;

                        //不允许重复邀请.
                    case 4:
                        CatDebugger.Log("不允许重复邀请");
                        break;

                        //关系本来就不存在.
                    case 5:
                        CatDebugger.Log("关系本来就不存在");
                        break;

                        //好友数量上限.
                    case 8:
                        GameMessage.TipsMessage(GameMessage.GetLang("FriendMax"), 200f, 1f);
                        CatDebugger.Log("好友数量已满");
                        break;

                        //异常.
                    case 11:
                        CatDebugger.Log("异常");
                        break;
                }

                // As with adding a friend, true only means a FriendOpReturn came back, not that
                // ng_id was 0.
                if (deleteFriendCallBack != null)
                {
                    deleteFriendCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (deleteFriendCallBack != null)
                {
                    deleteFriendCallBack(false);
                }
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 接受好友的回包.
    /// </summary>
    private void OnRecv_AcceptApply(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendOpReturn:
                NetClient.FriendOpReturn applyMsg = new NetClient.FriendOpReturn();
                protoRecv.UnPack<NetClient.FriendOpReturn>(applyMsg);

                int ng_id = applyMsg._ng_id;
                // On 0, ProcessFriendOpr reads the sent FriendMangerAdd. Its _result is true for
                // this path, so the requester moves from the pending list to the friend list.
                switch (ng_id)
                {
                        //操作成功.
                    case 0:
                        ProcessFriendOpr(protoSend);
                        break;

                        //双方是同一个人.
                    case 1:
                        CatDebugger.Log("双方是同一个人");
                        break;

                        //写入失败.
                    case 2:
                        CatDebugger.Log("写入数据库失败");
                        break;

                        //从数据库读取失败.
                    case 3:
                        CatDebugger.Log("从数据库读取失败");
                        break;

                        //不允许重复邀请.
                    case 4:
                        CatDebugger.Log("不允许重复邀请");
                        break;

                        //关系本来就不存在.
                    case 5:
                        CatDebugger.Log("关系本来就不存在");
                        break;

                        //好友数量上限.
                    case 8:
                        GameMessage.TipsMessage(GameMessage.GetLang("FriendMax"), 200f, 1f);
                        CatDebugger.Log("好友数量已满");
                        break;

                        //异常.
                    case 11:
                        CatDebugger.Log("异常");
                        break;
                }

                if (acceptApplyCallBack != null)
                {
                    acceptApplyCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (acceptApplyCallBack != null)
                {
                    acceptApplyCallBack(false);
                }
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 拒绝好友的回包.
    /// </summary>
    private void OnRecv_RejectApply(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        // The player id comes from the sent request body, so this handler does not unpack the
        // reply at all.
        NetClient.FriendMangerAdd applyMsg = (NetClient.FriendMangerAdd)protoSend.ProtoBody;
        int id = (int)applyMsg._sid;
        // Removes the requester from the pending list, which also updates the request red point.
        // The reply code is not read, so the callback gets true after any reply.
        DoRejectFriendApply(id);

        if (rejectApplyCallBack != null)
        {
            rejectApplyCallBack(true);
        }
    }
    
    /// <summary>
    /// 添加黑名单的回包.
    /// </summary>
    private void OnRecv_AddToBlackList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            // OpOk carries no body, so the id is taken back out of the request that was sent.
            case NetClient.InCodes.OpOk:
                NetClient.FriendAddForbid applyMsg = (NetClient.FriendAddForbid)protoSend.ProtoBody;
                int id = (int)applyMsg._id;
                // Only the id list changes here. The Friend-level blacklist and
                // BlackListChangeEvent stay as they were until the next QueryBlackList.
                DoAddToBlackList(id);
                
                if (addToBlackCallBack != null)
                {
                    addToBlackCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (addToBlackCallBack != null)
                {
                    addToBlackCallBack(false);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 移出黑名单的回包.
    /// </summary>
    private void OnRecv_RemoveFromBlackList(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        // The sent body is read before the switch because both branches use its id, one to remove
        // the player and the other to log.
        NetClient.FriendDeleteForbid applyMsg = (NetClient.FriendDeleteForbid)protoSend.ProtoBody;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                // Removes the id from the id list and then from the Friend list.
                // DoRemoveFromBlackList reads the id list without a null check, so a blacklist
                // query or an add has to have run first.
                DoRemoveFromBlackList((int)applyMsg._id);
                if (removeFromBlackCallBack != null)
                {
                    removeFromBlackCallBack(true);
                }
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log(string.Format("将 id = {0} 移出黑名单失败", applyMsg._id));
                if (removeFromBlackCallBack != null)
                {
                    removeFromBlackCallBack(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 一键接受好友的回包.
    /// </summary>
    private void OnRecv_OneKeyAccept(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        //请求的两个字段，_result是true表示接受，false表示拒绝.
        NetClient.FriendManagerAddOnekey applyMsg = (NetClient.FriendManagerAddOnekey)protoSend.ProtoBody;
        // Both one-key operations send the same message type. _result is true for requests made by
        // OneKeyAcceptApply, so this check picks out the accept path.
        bool result = applyMsg._result;

        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                if (result)
                {
                    // On success, the callback is called inside DoOneKeyAcceptFriendApply after
                    // both lists are updated, not in this handler.
                    DoOneKeyAcceptFriendApply();
                }
                break;

            // Reply codes other than OpOk and OpNg only clear the busy flag, and the callback is
            // not called.
            case NetClient.InCodes.OpNg:
                if (result)
                {
                    if (oneKeyAcceptCallBack != null)
                    {
                        oneKeyAcceptCallBack(false);
                    }
                    CatDebugger.Log("一键接受好友请求失败");
                }
                break;
        }
    }

    /// <summary>
    /// 一键拒绝好友的回包.
    /// </summary>
    private void OnRecv_OneKeyReject(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        //请求的两个字段，_result是true表示接受，false表示拒绝.
        NetClient.FriendManagerAddOnekey applyMsg = (NetClient.FriendManagerAddOnekey)protoSend.ProtoBody;
        bool result = applyMsg._result;

        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                if (!result)
                {
                    // _result is false for requests made by OneKeyRejectApply. On success,
                    // DoOneKeyRejectFriendApply empties the pending list and then calls the
                    // callback.
                    DoOneKeyRejectFriendApply();
                }
                break;

            case NetClient.InCodes.OpNg:
                if (!result)
                {
                    if (oneKeyRejectCallBack != null)
                    {
                        oneKeyRejectCallBack(false);
                    }
                    CatDebugger.Log("一键拒绝好友请求失败");
                }
                break;
        }
    }

    /// <summary>
    /// 查询好友名称的回包.
    /// </summary>
    private void OnRecv_QueryFriendByName(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        // Only the OpNg branch uses the sent body, to log the name that was searched.
        NetClient.FriendSearchName applyMsg = (NetClient.FriendSearchName)protoSend.ProtoBody;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendSearchNameOk:
                NetClient.FriendSearchNameOk recvMsg = new NetClient.FriendSearchNameOk();
                protoRecv.UnPack<NetClient.FriendSearchNameOk>(recvMsg);
                // Clears the internal list in place and then adds the one player found, so a name
                // search always leaves exactly one entry. Copies that callers read earlier stay as
                // they were.
                searchList.Clear();
                searchList.Add(new Friend(recvMsg._friend));
                SetSearchList(searchList);
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(false);
                }
                CatDebugger.LogError(string.Format("搜索好友名 {0} 返回失败", applyMsg._name));
                break;

            // NotFound shows a tip and leaves the previous search list unchanged.
            case NetClient.InCodes.NotFound:
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(false);
                }
                GameMessage.TipsMessage(GameMessage.GetLang("FriendInexistence"), 200f, 1f);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 领取体力回包.
    /// </summary>
    private void OnRecv_GainEnergy(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false ;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                NetClient.FriendReceiveEnergy applyMsg = (NetClient.FriendReceiveEnergy)protoSend.ProtoBody;
                Friend friend = new Friend();
                // Starts as false and becomes true if any friend still has ReceiveFlag set after
                // this gain. That value then drives the energy red point.
                bool _canClaim = false;
                for (int i = 0; i < friendList.Count; ++i)
                {
                    // Writing the changed element back at index i keeps the change in the list,
                    // whether Friend is a class or a struct.
                    if (friendList[i].PlayerId == (long)applyMsg._sender_id)
                    {
                        friend = friendList[i];
                        friend.ReceiveFlag = false;
                        friendList[i] = friend;
                    }
                    // Checked after the matching friend's flag has been cleared, so the collected
                    // friend no longer counts. For example, if A and B are both collectable and A
                    // is collected, only B keeps the red point on; if only A was collectable, it
                    // turns off.
                    if (friendList[i].ReceiveFlag == true)
                    {
                        _canClaim = true;
                    }
                }
                recvEnergyRedPoint.Value = _canClaim;
                if (gainEnergyCallBack != null)
                {
                    gainEnergyCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (gainEnergyCallBack != null)
                {
                    gainEnergyCallBack(false);
                }
                break;
        }
    }

    /// <summary>
    /// 赠送体力回包.
    /// </summary>
    private void OnRecv_DonateEnergy(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                NetClient.FriendSendEnergy applyMsg = (NetClient.FriendSendEnergy)protoSend.ProtoBody;
                Friend friend = new Friend();
                for (int i = 0; i < friendList.Count; ++i)
                {
                    // Marks only the receiver named in the sent body as already gifted. The energy
                    // red point is not touched, because it tracks receiving only.
                    if (friendList[i].PlayerId == (long)applyMsg._receive_id)
                    {
                        friend = friendList[i];
                        friend.SendFlag = true;
                        friendList[i] = friend;
                    }
                }
                if (donateEnergyCallBack != null)
                {
                    donateEnergyCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (donateEnergyCallBack != null)
                {
                    donateEnergyCallBack(false);
                }
                break;
        }
    }

    /// <summary>
    /// 一键领取回包.
    /// </summary>
    private void OnRecv_OneKeyGain(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        Friend friend = new Friend();
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.FriendReceiveEnergyOnekeyOk:
                NetClient.FriendReceiveEnergyOnekeyOk applyMsg = new NetClient.FriendReceiveEnergyOnekeyOk();
                protoRecv.UnPack<NetClient.FriendReceiveEnergyOnekeyOk>(applyMsg);
                // The server's total energy collected by this one-key gain. It is passed to the
                // callback, and gainedEnergyCount is not updated with it.
                int curReceiveEnergy = (int)applyMsg._energy;
                // Clears ReceiveFlag on every friend without checking which ones the server
                // actually paid out. The red point is then switched off directly.
                for (int i = 0; i < friendList.Count; ++i)
                {
                    friend = friendList[i];
                    friend.ReceiveFlag = false;
                    friendList[i] = friend;
                }
                recvEnergyRedPoint.Value = false;
                if (oneKeyGainCallBack != null)
                {
                    oneKeyGainCallBack(true, curReceiveEnergy);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (oneKeyGainCallBack != null)
                {
                    // On failure, the callback receives 0 as the amount.
                    oneKeyGainCallBack(false, 0);
                }
                break;
        }
    }

    /// <summary>
    /// 一键赠送体力回包.
    /// </summary>
    private void OnRecv_OneKeyDonate(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        isInquiring = false;
        Friend friend = new Friend();
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                // Sets SendFlag on every friend after a successful one-key gift. Nothing is sent
                // to individual friends from the client side.
                for (int i = 0; i < friendList.Count; ++i)
                {
                    friend = friendList[i];
                    friend.SendFlag = true;
                    friendList[i] = friend;
                }
                if (oneKeyDonateCallBack != null)
                {
                    oneKeyDonateCallBack(true);
                }
                break;

            case NetClient.InCodes.OpNg:
                if (oneKeyDonateCallBack != null)
                {
                    oneKeyDonateCallBack(false);
                }
                break;
        }
    }

    // 处理好友操作
    private void ProcessFriendOpr(NetClient.ProtoSend protoSend)
    {
        // Branches on the outgoing code of the request, not on the reply. This is how one success
        // path (ng_id 0) serves adding, accepting and deleting. Each case casts ProtoBody to the
        // message type that matches its OutCode.
        switch (protoSend.OutCode)
        {
            //处理发出请求.
            case NetClient.OutCodes.FriendApplyAdd:
            {
                GameMessage.TipsMessage(GameMessage.GetLang("FriendApply"), 200f, 1f);
                // _rid is the player the request went to. Removing them from the search list stops
                // a second request from being sent from the same list.
                NetClient.FriendApplyAdd applyMsg = (NetClient.FriendApplyAdd)protoSend.ProtoBody;
                int id = (int)applyMsg._rid;
                DeleteApply(id);
            }
                break;

            //处理对方申请.
            case NetClient.OutCodes.FriendMangerAdd:
            {
                NetClient.FriendMangerAdd applyMsg = (NetClient.FriendMangerAdd)protoSend.ProtoBody;
                int id = (int)applyMsg._sid;
                // Only accepts are handled here. Rejects are sent with false and answered by
                // OnRecv_RejectApply, so a false _result does nothing on this path.
                if (applyMsg._result)
                {
                    DoAcceptFriendApply(id);
                }
            }
                break;

            //处理删除好友.
            case NetClient.OutCodes.FriendDelete:
                // Takes the removed friend's id from the sent FriendDelete body and drops that
                // friend from the local list.
                NetClient.FriendDelete deleteMsg = (NetClient.FriendDelete)protoSend.ProtoBody;
                DoFriendDelete((int)deleteMsg._id);
                break;

            default:
                break;
        }
    }

    #endregion

    #region 本地操作

    /// <summary>
    /// 设置好友申请列表.
    /// </summary>
    private void SetApplyForFriendList(List<Friend> applyForFriendList)
    {
        // Replaces the list reference. The list passed in becomes the model's own list, so callers
        // must not keep editing it.
        applicationList = applyForFriendList;

        //请求列表大于0，需要显示红点.
        addRequestRedPoint.Value = applicationList.Count > 0;

        // Fired after the red point is updated, so handlers of this event already see the new
        // red-point value.
        if (ApplicationListChangeEvent != null)
        {
            ApplicationListChangeEvent();
        }

    }

    /// <summary>
    /// 设置好友列表.
    /// </summary>
    private void SetMyFriendList(List<Friend> myFriendList)
    {
        // Replaces the reference and fires FriendListChangeEvent. Nothing else needs to change
        // here, because the energy red point is updated by the gain handlers.
        friendList = myFriendList;

        if (FriendListChangeEvent != null)
        {
            FriendListChangeEvent();
        }
    }

    /// <summary>
    /// 设置搜索列表.
    /// </summary>
    private void SetSearchList(List<Friend> searchList)
    {
        // The parameter hides the field of the same name, so this.searchList is needed to assign
        // the field.
        this.searchList = searchList;

        if (SearchListChangeEvent != null)
        {
            SearchListChangeEvent();
        }
    }

    /// <summary>
    /// 设置黑名单列表.
    /// </summary>
    private void SetBlackList(List<Friend> blackList)
    {
        // Only the Friend list is replaced here. blackListIDList is kept separately by the reply
        // handler and the Do helpers.
        this.blackList = blackList;

        if (BlackListChangeEvent != null)
        {
            BlackListChangeEvent();
        }
    }

    /// <summary>
    /// 添加某个玩家至自己黑名单玩家id列表.
    /// </summary>
    private void DoAddToBlackList(int id)
    {
        // Created lazily so an add can succeed before any blacklist query has run.
        if (blackListIDList == null)
        {
            blackListIDList = new List<int>();
        }

        //因为该方法可能被其他业务接口调用，所以写成可重入的.
        if (!blackListIDList.Contains(id))
        { 
            // Adding the same id twice leaves one entry, so repeated calls do not create
            // duplicates.
            blackListIDList.Add(id);
        }
    }

    /// <summary>
    /// 删除好友.
    /// </summary>
    private void DoFriendDelete(int id)
    {
        // Uses linear search on PlayerId, and only the first match is removed.
        int index = -1;
        for (int i = 0; i < friendList.Count; ++i)
        {
            if (friendList[i].PlayerId == (long)id)
            {
                index = i;
                break;
            }
        }

        // A friend not found is logged as an error and the method returns without firing
        // FriendListChangeEvent.
        if (index == -1)
        {
            CatDebugger.LogError(string.Format("好友列表不存在 id = {0} 的好友。", id));
            return;
        }

        // Removes in place and then re-assigns the same list, just to fire the change event.
        friendList.RemoveAt(index);
        SetMyFriendList(friendList);
    }

    /// <summary>
    /// 将某玩家移出黑名单.
    /// </summary>
    private void DoRemoveFromBlackList(int id)
    {
        //如果ID列表存在该id，先移除.
        if (blackListIDList.Contains(id))
        {
            // List.Remove drops only the first occurrence. The id list holds no duplicates when it
            // is filled through DoAddToBlackList.
            blackListIDList.Remove(id);
        }

        int index = -1;
        for (int i = 0; i < blackList.Count; ++i)
        {
            if (blackList[i].PlayerId == (long)id)
            {
                index = i;
                break;
            }
        }

        // When the id is missing from the Friend list, the id list has still had it removed above,
        // so the two lists can disagree until the next blacklist query.
        if (index == -1)
        {
            CatDebugger.LogError(string.Format("黑名单不存在 id = {0}", id));
            return;
        }
        
        blackList.RemoveAt(index);
        SetBlackList(blackList);
    }

    /// <summary>
    /// 添加好友.
    /// </summary>
    private void DoAcceptFriendApply(int id)
    {
        int index = -1;
        for (int i = 0; i < applicationList.Count; ++i)
        {
            if (applicationList[i].PlayerId == (long)id)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            CatDebugger.LogError("待处理列表中不存在好友 id = " + id);
            return;
        }

        // Keeps the Friend object from the pending list so it can be appended to the friend list
        // unchanged.
        Friend fri = applicationList[index];

        // Removes the entry before appending it, so the player never sits in both lists during the
        // events below.
        applicationList.RemoveAt(index);

        // Appends without checking friendLimit; the server's ng_id 8 path covers the limit.
        friendList.Add(fri);

        //设置好友请求列表.
        SetApplyForFriendList(applicationList);

        //设置好友列表.
        SetMyFriendList(friendList);
    }

    /// <summary>
    /// 拒绝好友.
    /// </summary>
    private void DoRejectFriendApply(int id)
    {
        int index = -1;
        for (int i = 0; i < applicationList.Count; ++i)
        {
            if (applicationList[i].PlayerId == (long)id)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            CatDebugger.LogError("待处理列表中不存在好友 id = " + id);
            return;
        }

        // Removing the last pending entry makes the following call turn the request red point off.
        applicationList.RemoveAt(index);

        //设置好友请求列表.
        SetApplyForFriendList(applicationList);
    }

    /// <summary>
    /// 一键接受.
    /// </summary>
    private void DoOneKeyAcceptFriendApply()
    {
        // Appends pending entries in their current order. For example, 5 friends and 2 pending
        // requests become 7 friends and 0 pending.
        for (int i = 0; i < applicationList.Count; ++i)
        {
            friendList.Add(applicationList[i]);
        }

        // Cleared in place, so the list stays the same instance while SetApplyForFriendList turns
        // the red point off.
        applicationList.Clear();

        //设置好友列表.
        SetMyFriendList(friendList);

        //设置好友请求列表.
        SetApplyForFriendList(applicationList);

        // Runs only after both change events have fired, so the callback sees lists that are
        // already updated.
        if (oneKeyAcceptCallBack != null)
        {
            oneKeyAcceptCallBack(true);
        }
    }

    /// <summary>
    /// 一键拒绝.
    /// </summary>
    private void DoOneKeyRejectFriendApply()
    {
        // Drops every pending request locally. The server's OpOk is the only confirmation this
        // method relies on.
        applicationList.Clear();

        //设置好友请求列表.
        SetApplyForFriendList(applicationList);

        // Called after the event has fired and the red point is already false.
        if (oneKeyRejectCallBack != null)
        {
            oneKeyRejectCallBack(true);
        }
    }

    #endregion
}
