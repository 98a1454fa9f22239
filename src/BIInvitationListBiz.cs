/*
 * Lets the UI pick one boss invitation from the model's list and accept or refuse it. The selected
 * inviter id starts as the first invitation's player id, or 0 for an empty list, and changes
 * through SetSelectedPlayerId, which raises SelectedPlayerIdChagneEvent. Accepting sends a join
 * request. Only on success does it then send the LevelChallenge attacker team as the formation,
 * and the UI callback runs after that reply. A failed accept or any refuse reply goes straight to
 * the UI callback.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 好友邀请列表业务处理逻辑
/// </summary>
public class BIInvitationListBiz : CatBizBase
{
    public delegate void BIInvaitationListHandler(int _selectedPlayerId);

    public event BIInvaitationListHandler SelectedPlayerIdChagneEvent;

    /// <summary>
    /// These hold the latest UI callback, so a new request replaces one that has not answered yet.
    /// </summary>
    private Action<bool> acceptInvationCallBack_UI;
    private Action<bool> refuseInvitationCallBack_UI;

    private BossInvadeModel model;
    /// <summary>
    /// 0 means nothing is selected.
    /// </summary>
    private int selecetedId;

    public BIInvitationListBiz()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        SetDefaultPlayerId();
    }


    public List<BIInviteJoinNotify> InvitationList
    {
        // A live view of the model's list. The selection is not reset when this list changes.
        get { return model.BossInviteJoinNotifyList; }
    }

    public int SelectedId { get { return selecetedId; } }

    public void SetDefaultPlayerId()
    {
        // Called from the constructor. The first invitation's player id becomes the default.
        if (InvitationList.Count > 0)
        {
            selecetedId = InvitationList[0].PlayerId;
        }
        else
        {
            selecetedId = 0;
        }
    }

    /// <summary>
    /// 选中一个item时候调用
    /// </summary>
    /// <param name="_playerId"></param>
    public void SetSelectedPlayerId(int _playerId)
    {
        selecetedId = _playerId;
        if (SelectedPlayerIdChagneEvent != null)
        {
            SelectedPlayerIdChagneEvent(selecetedId);
        }
    }

    public void AcceptInvitation(Action<bool> _callBack)
    {
        // Accepting needs a positive id; refusing only rejects 0.
        if (selecetedId <= 0)
        {
            GameMessage.GetLang("BossInvitationSelectNotify");
            return;
        }

        this.acceptInvationCallBack_UI = _callBack;

        BIInviteJoinNotify notify = model.QueryInvitationNotify(selecetedId);
        // The invitation is looked up by the selected id, and its own PlayerId and Token are sent.
        model.RequestAcceptJoin(notify.PlayerId, notify.Token, false, AcceptInvitationCallBack);
    }

    public void RefuseInvitation(Action<bool> _callBack)
    {
        if (selecetedId == 0)
        {
            GameMessage.GetLang("BossInvitationSelectNotify");
            return;
        }

        this.refuseInvitationCallBack_UI = _callBack;
        model.RequestRefuseJoin(selecetedId, 0, RefuseInvitationCallBack);
    }

    private void AcceptInvitationCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The formation comes from the level-challenge attacker team. Its HeroList is sent as
            // is.
            int resultTeamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            List<int> formList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(resultTeamId).HeroList;

            model.RequestSetForm(formList, 0, SetFormCallBack);
        }
        else
        {
            if (acceptInvationCallBack_UI != null)
            {
                acceptInvationCallBack_UI(_isOk);
            }
        }
    }

    /// <summary>
    /// The power value in the reply is not used. Only success or failure reaches the UI.
    /// </summary>
    private void SetFormCallBack(bool _isOk, int _power)
    {
        if (acceptInvationCallBack_UI != null)
        {
            acceptInvationCallBack_UI(_isOk);
        }
    }

    private void RefuseInvitationCallBack(bool _isOk)
    {
        if (refuseInvitationCallBack_UI != null)
        {
            refuseInvitationCallBack_UI(_isOk);
        }
    }
}
