/*
 * Connects a friends screen to a FriendModel. Public request methods run local checks and store
 * the caller's callback in a field kept per operation. They then hand a private completion method
 * to the model, which later passes the result to the stored callback and may raise one of this
 * class's events. The constructor subscribes to the model's list-change events and re-raises them
 * under this class's own event names until UnRegEvent is called. Finishing a list query also
 * changes functionType and raises FunctionChangeEvent, so the screen mode follows the last list
 * loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendListBiz : CatBizBase
{
    /// <summary>
    /// Each field holds the UI callback of the latest request of one kind. A second request of the
    /// same kind, sent before the model answers, replaces it, so only the later caller is told the
    /// result.
    /// </summary>
    System.Action<bool> queryFriendListCallBack_UI = null;
    System.Action<bool> queryApplyListCallBack_UI = null;
    System.Action<bool> queryBlackListCallBack_UI = null;
    System.Action<bool> queryRecommendCallBack_UI = null;
    System.Action<bool> queryUserCallBack_UI = null;
    System.Action<bool> acceptApplyCallBack_UI = null;
    System.Action<bool> rejectApplyCallBack_UI = null;
    System.Action<bool> addFriendCallBack_UI = null;
    System.Action<bool> deleteFriendCallBack_UI = null;
    System.Action<bool> removeBlackCallBack_UI = null;
    System.Action<bool> oneKeyRejectCallBack_UI = null;
    System.Action<bool> oneKeyAcceptCallBack_UI = null;
    System.Action<bool> gainEnergyCallBack_UI = null;
    System.Action<bool> donateEnergyCallBack_UI = null;
    System.Action<bool, int> oneKeyGainCallBack_UI = null;
    System.Action<bool> oneKeyDonateCallBack_UI = null;

    FriendFunctionType functionType;
    FriendModel model;
    bool editing;
    /// <summary>
    /// Id of the application being accepted. It is kept in a field because the blacklist check may
    /// run later, inside AcceptApplyQueryBlackCallBack, after an asynchronous blacklist query.
    /// </summary>
    int acceptApplyID = 0;

    public delegate void FriendHandler();
    public event FriendHandler FriendListChangeEvent;
    public event FriendHandler ApplicationListChangeEvent;
    public event FriendHandler BlackListChangeEvent;
    public event FriendHandler SearchListChangeEvent;
    public event FriendHandler FriendCountChangeEvent;
    public event FriendHandler EditStateEvent;
    public event FriendHandler FunctionChangeEvent;
    public event FriendHandler DonateEnergyOkEvent;
    public event FriendHandler GainEnergyOkEvent;
    public event FriendHandler FriendListToChatEvent;

    public FriendFunctionType FunctionType
	{
		get { return functionType; } 
		set {functionType = value;} 
	}

    /// <summary>
    /// FriendCount and the list properties read the model directly, so they always show its current
    /// contents rather than a copy.
    /// </summary>
    public int FriendCount
    {
        get {return model.FriendList.Count; }
    }

    public List<Friend> FriendList
    {
        get { return model.FriendList; }
    }

    public List<Friend> ApplicationList
    {
        get {return model.ApplicationList;}
    }

    public List<Friend> BlackList
    {
        get { return model.BlackList; }
    }

    public List<Friend> SearchList
    {
        get { return model.SearchList; }
    }

    public int FriendCountLimit
    {
        get { return model.FriendLimit; }
    }

    public bool Editing
    {
        get{ return editing; }
        // Setting Editing always raises EditStateEvent, even if the value is unchanged, so the
        // list-query callbacks that reset it to false also notify the screen.
        set
        {
            editing = value;
            if (EditStateEvent != null)
            {
                EditStateEvent();
            }
        }
    }

    public int GainEnergyLimit
    {
        get { return model.GainEnergyLimit; }
    }

    public FriendListBiz(FriendModel _model, FriendFunctionType _functionType)
    {
        model = _model;
        functionType = _functionType;

        // Subscriptions are made here, so calling RegEvent again without UnRegEvent adds each
        // handler twice and every model change is re-raised twice.
        RegEvent();
    }
    
    public void RegEvent()
    {
        model.FriendListChangeEvent += OnMyFriendListChange;
        model.ApplicationListChangeEvent += OnApplicationListChange;
        model.BlackListChangeEvent += OnBlackListChange;
        model.SearchListChangeEvent += OnSearchListChange;
    }

    /// <summary>
    /// Until this runs, the model keeps references to these handlers and keeps forwarding its
    /// changes through this instance.
    /// </summary>
    public void UnRegEvent()
    {
        model.FriendListChangeEvent -= OnMyFriendListChange;
        model.ApplicationListChangeEvent -= OnApplicationListChange;
        model.BlackListChangeEvent -= OnBlackListChange;
        model.SearchListChangeEvent -= OnSearchListChange;
    }

    /// <summary>
    /// 好友列表
    /// </summary>
    public void QueryFriendList(System.Action<bool> _callBack)
    {
        // QueryFriendListCallBack calls this callback and then switches the function type to
        // ViewFriend, whether or not the query succeeded.
        queryFriendListCallBack_UI = _callBack;
        model.QueryFriendList(QueryFriendListCallBack);
    }

    /// <summary>
    /// 申请列表
    /// </summary>
    public void QueryApplyList(System.Action<bool> _callBack)
    {
        
        queryApplyListCallBack_UI = _callBack;
        model.QueryApplyList(QueryApplyListCallBack);

        
    }

    public void QueryBlackList(System.Action<bool> _callBack)
    {
        queryBlackListCallBack_UI = _callBack;
        model.QueryBlackList(QueryBackListCallBack);
    }

    public void QueryRecommendList(System.Action<bool> _callBack)
    {
        queryRecommendCallBack_UI = _callBack;
        model.QueryRecommendList(QueryRecommendListCallBack);
        
    }

    public void QueryUserByName(string name,System.Action<bool> _callBack)
    {
        // A null or empty name shows a tip and returns without calling the model or _callBack.
        if (string.IsNullOrEmpty(name))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FriendSearch"), 200, 1);
            return;
        }
        queryUserCallBack_UI = _callBack;
        model.QueryUserByName(name,QueryUserCallBack);
    }

    public void AddFriend(int id, System.Action<bool> _callBack)
    {
        // Both checks return before _callBack is stored, so a refused request never reaches the
        // caller; only the tip is shown.
        if (FriendCount >= FriendCountLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FriendFull"), 200, 1);
            return;
        }
        // This checks the Friend entries in BlackList, while AcceptApply checks the model's
        // separate BlackListIDList.
        if (ExitsInBlackList(id))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FriendBlackList"), 200, 1);
            return;
        }
        addFriendCallBack_UI = _callBack;
        model.AddFriend(id, AddFriendCallBack);
    }


    public void DeleteFriend(int id, System.Action<bool> _callBack)
    {
        deleteFriendCallBack_UI = _callBack;
        model.DeleteFriend(id, DeleteFriendCallBack);
    }

    public void RejectApply(int id, System.Action<bool> _callBack)
    {
        rejectApplyCallBack_UI = _callBack;
        model.RejectApply(id, RejectApplyCallBack);
    }

    /// <summary>
    /// Second half of AcceptApply. When the blacklist query reports failure, nothing more happens
    /// and the UI callback is not called. A blacklisted applicant gets false and a tip; otherwise
    /// the model accepts, and AcceptApplyCallBack reports the result.
    /// </summary>
    void AcceptApplyQueryBlackCallBack(bool _isOK)
    {
        if (_isOK)
        {
            if (model.BlackListIDList.Contains(acceptApplyID))
            {
                if (acceptApplyCallBack_UI != null)
                {
                    acceptApplyCallBack_UI(false);
                }
                GameMessage.TipsMessage(GameMessage.GetLang("FriendBlackList"), 200, 1);
            }
            else
            {
                model.AcceptApply(acceptApplyID, AcceptApplyCallBack);
            }
        }
    }

    public void AcceptApply(int id, System.Action<bool> _callBack)
    {
        // Both values are stored before any check because the blacklist step may finish later and
        // needs them.
        acceptApplyID = id;
        acceptApplyCallBack_UI = _callBack;
        // When the friend list is full, the application is dropped through model.DeleteApply and
        // the caller gets false at once. For example, with a limit of 50 and 50 friends the
        // request ends here.
        if (FriendCount >= FriendCountLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FriendFull"), 200, 1);
            model.DeleteApply(id);
            if (_callBack != null)
            {
                _callBack(false);
            }
            return;
        }
        // A null id list means the blacklist is not loaded yet, so it is fetched first and the
        // check resumes in the callback; otherwise the check runs at once on the same call.
        if (model.BlackListIDList == null)
        {
            model.QueryBlackList(AcceptApplyQueryBlackCallBack);
        }
        else
        {
            AcceptApplyQueryBlackCallBack(true);
        }
    }

    public void OneKeyReject(System.Action<bool> _callBack)
    {
        oneKeyRejectCallBack_UI = _callBack;
        model.OneKeyRejectApply(OneKeyRejectCallBack);
    }

    public void RemoveBlackList(int id, System.Action<bool> _callBack)
    {
        removeBlackCallBack_UI = _callBack;
        model.RemoveFromBlackList(id, RemoveFromBlackCallBack);
    }

    public void GainEnergy(int _playerId, System.Action<bool> _callBack)
    {
        // QueryFriendData returns a new Friend when the id is not found, so a mismatched PlayerId
        // means the player is not in the friend list. In that case only a debug log is written and
        // _callBack is not called.
        Friend data = QueryFriendData(_playerId);
        if (data.PlayerId != _playerId)
        {
            CatDebugger.Log("没有找到这个好友!");
            return;
        } 
        else if (!data.ReceiveFlag)
        {
            // Reached when ReceiveFlag is not set. The gain is refused with a tip and the callback
            // is not called.
            GameMessage.TipsMessage(GameMessage.GetLang("FriendEnergyCannotReceive"), 200, 1);
            return;
        }
        gainEnergyCallBack_UI = _callBack;
        model.GainEnergy(_playerId, GainEnergyCallBack);
    }

    public void DonateEnergy(int _playerId, System.Action<bool> _callBack)
    {
        Friend data = QueryFriendData(_playerId);
        if (data.PlayerId != _playerId)
        {
            CatDebugger.Log("没有找到这个好友!");
            return;
        }
        else if (data.SendFlag)
        {
            // Reached when SendFlag is already set for this friend. The donation is refused with a
            // tip.
            GameMessage.TipsMessage(GameMessage.GetLang("FriendEnergyHasSend"), 200, 1);
            return;
        }
        donateEnergyCallBack_UI = _callBack;
        model.DonateEnergy(_playerId, DonateEnergyCallBack);

    }


    public void OneKeyGain(System.Action<bool, int> _callBack)
    {
        // The check scans the friend list as last loaded into the model, and returns early without
        // storing _callBack.
        bool haveCanGain = HaveUnGainEnergy();
        if (!haveCanGain)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NoneEnergyCanReceive"), 200, 1);
            return;
        }
        oneKeyGainCallBack_UI = _callBack;
        // The model answers with a success flag and an energy amount, which OneKeyGainCallBack
        // passes on unchanged.
        model.OneKeyGain(OneKeyGainCallBack);
    }

    public void OneKeyDonate(System.Action<bool> _callBack)
    {
        // True when at least one friend has SendFlag unset; otherwise a tip is shown and the model
        // is not called.
        bool haveCanDonate = HaveCanDonateFriend();
        if (!haveCanDonate)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NoneEnergyCanSend"), 200, 1);
            return;
        }
        oneKeyDonateCallBack_UI = _callBack;
        model.OneKeyDonate(OneKeyDonateCallBack);
    }

    public List<Friend> SortFriendList()
    {
        // Sorting a copy leaves the order of the model's FriendList untouched.
        List<Friend> tList = new List<Friend>(FriendList);
        // Friends without ReceiveFlag come first. Among friends with the same ReceiveFlag, those
        // without SendFlag come first, then they are ordered by LastOnlineTime, smallest first.
        // For example, A with ReceiveFlag set and B without it puts B before A, whatever their
        // SendFlag or online times.
        tList.Sort((Friend a, Friend b) => {
            if (!a.ReceiveFlag && b.ReceiveFlag)
            {
                return -1;
            }
            else if (a.ReceiveFlag && !b.ReceiveFlag)
            {
                return 1;
            }
            else if (a.SendFlag && !b.SendFlag)
            {
                return 1;
            }
            else if (!a.SendFlag && b.SendFlag)
            {
                return -1;
            }
            else
            {
                // Ties on both flags fall back to LastOnlineTime. Equal times return 0, and
                // List.Sort is not stable, so such friends may come out in either order.
                return a.LastOnlineTime == b.LastOnlineTime ? 0 : (a.LastOnlineTime < b.LastOnlineTime) ? -1 : 1;
            }
        });
        return tList;
    }

    public bool HaveUnGainEnergy()
    {
        bool have = false;
        // Stops at the first friend with ReceiveFlag set; an empty friend list gives false.
        for (int i = 0; i < FriendList.Count; i++)
        {
            if (FriendList[i].ReceiveFlag)
            {
                have = true;
                break;
            }
        }
        return have;
    }

    public int GetUnGainEnergyNum()
    {
        int count = 0;
        for (int i = 0; i < FriendList.Count; i++)
        {
            if (FriendList[i].ReceiveFlag)
            {
                // Each friend with ReceiveFlag set adds GeneralDefine.FriendGainEnergySingleNum.
                // Three such friends give three times that constant, and an empty list gives 0.
                count += GeneralDefine.FriendGainEnergySingleNum;
            }
        }
        return count;
    }

    public bool HaveCanDonateFriend()
    {
        bool have = false;
        // Scans the whole list without stopping early. The result is true if any friend has
        // SendFlag unset, and false for an empty list.
        for (int i = 0; i < FriendList.Count; i++)
        {
            if (!FriendList[i].SendFlag)
            {
                have = true;
            }
        }
        return have;
    }

    public bool ExitsInBlackList(int id)
    {
        bool isExit = false;
        // Linear search over the loaded BlackList by PlayerId; an empty blacklist gives false.
        for (int i = 0; i < BlackList.Count; i++)
        {
            if (BlackList[i].PlayerId == id)
            {
                isExit = true;
                break;
            }
        }
        return isExit;
    }
    #region 回调
    void QueryFriendListCallBack(bool _isOk)
    {
        if (queryFriendListCallBack_UI != null)
        {
            queryFriendListCallBack_UI(_isOk);
        }
        // The function type changes and FunctionChangeEvent fires even when _isOk is false. Unlike
        // the other query callbacks, this one leaves Editing as it is.
        functionType = FriendFunctionType.ViewFriend;

        if (FunctionChangeEvent != null)
        {
            FunctionChangeEvent();
        }
        
    }

    void QueryApplyListCallBack(bool _isOk)
    {
        if (queryApplyListCallBack_UI != null)
        {
            queryApplyListCallBack_UI(_isOk);
        }
        functionType = FriendFunctionType.ViewApplication;
        // Goes through the Editing setter, so EditStateEvent is raised before FunctionChangeEvent.
        Editing = false;
        if (FunctionChangeEvent != null)
        {
            FunctionChangeEvent();
        }
    }

    void QueryBackListCallBack(bool _isOk)
    {
        if (queryBlackListCallBack_UI != null)
        {
            queryBlackListCallBack_UI(_isOk);
        }
        functionType = FriendFunctionType.ViewBlack;
        Editing = false;
        if (FunctionChangeEvent != null)
        {
            FunctionChangeEvent();
        }
    }

    void QueryRecommendListCallBack(bool _isOk)
    {
        if (queryRecommendCallBack_UI != null)
        {
            queryRecommendCallBack_UI(_isOk);
        }
        functionType = FriendFunctionType.SearchFriend;
        Editing = false;
        if (FunctionChangeEvent != null)
        {
            FunctionChangeEvent();
        }
    }

    void RemoveFromBlackCallBack(bool _isOk)
    {
        if (removeBlackCallBack_UI != null)
        {
            removeBlackCallBack_UI(_isOk);
        }
        // BlackListChangeEvent is raised here only on success, on top of any model-driven change
        // that OnBlackListChange forwards.
        if (_isOk)
        {
            if (BlackListChangeEvent != null)
            {
                BlackListChangeEvent();
            }
        }
    }

    void QueryUserCallBack(bool _isOk)
    {
        if (queryUserCallBack_UI != null)
        {
            queryUserCallBack_UI(_isOk);
        }
        
    }

    void AddFriendCallBack(bool _isOk)
    {
        if (addFriendCallBack_UI != null)
        {
            addFriendCallBack_UI(_isOk);
        }
        
    }

    void DeleteFriendCallBack(bool _isOk)
    {
        if (deleteFriendCallBack_UI != null)
        {
            deleteFriendCallBack_UI(_isOk);
        }
        // Friend-list listeners are told only when the delete succeeded, and only after the
        // caller's callback has run.
        if (_isOk)
        {
            if (FriendListChangeEvent != null)
            {
                FriendListChangeEvent();
            }
        }
    }

    void RejectApplyCallBack(bool _isOk)
    {
        if (rejectApplyCallBack_UI != null)
        {
            rejectApplyCallBack_UI(_isOk);
        }
        
    }

    void AcceptApplyCallBack(bool _isOk)
    {
        if (acceptApplyCallBack_UI != null)
        {
            acceptApplyCallBack_UI(_isOk);
        }
        
    }

    void OneKeyRejectCallBack(bool _isOk)
    {
        if (oneKeyRejectCallBack_UI != null)
        {
            oneKeyRejectCallBack_UI(_isOk);
        }

    }

    void OneKeyAcceptCallBack(bool _isOK)
    {

    }

    void GainEnergyCallBack(bool _isOk)
    {
        if (gainEnergyCallBack_UI != null)
        {
            gainEnergyCallBack_UI(_isOk);
        }
        // GainEnergyOkEvent is raised whatever _isOk is, unlike the delete and blacklist
        // callbacks, which notify only on success.
        if (GainEnergyOkEvent != null)
        {
            GainEnergyOkEvent();
        }
    }

    void DonateEnergyCallBack(bool _isOk)
    {
        if (donateEnergyCallBack_UI != null)
        {
            donateEnergyCallBack_UI(_isOk);
        }
        if (DonateEnergyOkEvent != null)
        {
            DonateEnergyOkEvent();
        }
    }

    /// <summary>
    /// _energy comes from the model and is passed on unchanged. Listeners of GainEnergyOkEvent get
    /// the same signal for single and one-key gains.
    /// </summary>
    void OneKeyGainCallBack(bool _isOk, int _energy)
    {
        if (oneKeyGainCallBack_UI != null)
        {
            oneKeyGainCallBack_UI(_isOk, _energy);
        }
        if (GainEnergyOkEvent != null)
        {
            GainEnergyOkEvent();
        }
    }

    void OneKeyDonateCallBack(bool _isOk)
    {
        // As with a single donation, DonateEnergyOkEvent follows the caller's callback regardless
        // of _isOk.
        if (oneKeyDonateCallBack_UI != null)
        {
            oneKeyDonateCallBack_UI(_isOk);
        }
        if (DonateEnergyOkEvent != null)
        {
            DonateEnergyOkEvent();
        }
    }

    /// <summary>
    /// Raises FriendListToChatEvent first, then hands the friend to the ChatModel taken from the
    /// PersistentMgr singleton, so listeners run before the chat model gets the data.
    /// </summary>
    public void FriendListToChat(Friend _data)
    {
        if (FriendListToChatEvent != null)
        {
            FriendListToChatEvent();
        }
        ChatModel chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
        chatModel.FriendListToChat(_data);
    }
    #endregion

    #region 事件

    /// <summary>
    /// These handlers only re-raise model events under this class's own event names; RegEvent
    /// attaches them and UnRegEvent detaches them.
    /// </summary>
    void OnMyFriendListChange()
    {
        if (FriendListChangeEvent != null)
        {
            FriendListChangeEvent();
        }
    }

    void OnApplicationListChange()
    {
        if (ApplicationListChangeEvent != null)
        {
            ApplicationListChangeEvent();
        }
    }

    void OnBlackListChange()
    {
        if (BlackListChangeEvent != null)
        {
            BlackListChangeEvent();
        }
    }

    void OnSearchListChange()
    {
        if (SearchListChangeEvent != null)
        {
            SearchListChangeEvent();
        }
    }

    #endregion


    Friend QueryFriendData(int _playerId)
    {
        // Starts from a fresh Friend rather than null, so callers detect a missing id by comparing
        // PlayerId with the one they asked for.
        Friend temp = new Friend();

        for (int i = 0; i < FriendList.Count; i++)
        {
            if (FriendList[i].PlayerId == _playerId)
            {
                temp = FriendList[i];
                break;
            }
        }
        return temp;
    }

    

    
}
