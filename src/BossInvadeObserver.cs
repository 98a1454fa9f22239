/*
 * Listens for four boss-invade server notifies for the whole session and writes them into the
 * current BossInvadeModel, which raises its own events for the UI. Init and UnInit bracket the
 * registration. The inited flag keeps Init from registering twice, and UnInit clears it after
 * unregistering so a later Init registers again. The model is fetched lazily through Model, so
 * notifies after a new login reach the new model.
 */
using UnityEngine;
using NetClient;

//监听BossInvade相关的信息及通知
public class BossInvadeObserver : Singleton<BossInvadeObserver>
{
    private bool inited;
    private BossInvadeModel model;

    public BossInvadeModel Model
    {
        // Fetched on first read and cached; Init nulls the cache so the next read gets the current
        // login's model.
        get { return model ?? (model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>()); }
    }
    public void Init()
    {
        // Each login has a model of its own, fetched on first use.
        model = null;
        if (inited)
        {
            return;
        }

        RegNotify();

        inited = true;
    }

    public void UnInit()
    {
        // Model fetches on demand, so this check sees the fetched model. Its data is reset before
        // the handlers come off.
        if (Model != null)
        {
            Model.ResetBossInvadeData();
        }
        UnRegNotify();
        inited = false;
    }

    private void RegNotify()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.BossGainNotify, OnBossGain);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossTriggerNotify, OnBossInvadeBegin);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossInviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossRefuseJoinNotify, OnRefuseJoinNotify);
    }

    private void UnRegNotify()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossGainNotify, OnBossGain);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossTriggerNotify, OnBossInvadeBegin);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossInviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossRefuseJoinNotify, OnRefuseJoinNotify);
    }

    /// <summary>
    /// 模型获得BOSS
    /// </summary>
    private void OnBossGain(ProtoRecv _protoRecv)
    {
        BossGainNotify gainNotify = new BossGainNotify();
        _protoRecv.UnPack(gainNotify);

        Model.AddGainedBoss(gainNotify._boss_id);
    }

    private void OnBossInvadeBegin(ProtoRecv _protoRecv)
    {
        BossTriggerNotify triggerNotify = new BossTriggerNotify();
        _protoRecv.UnPack(triggerNotify);
        // A trigger replaces the stored invade data and marks it as new for the UI.
        BIData biData = new BIData(triggerNotify);
        Model.SetBossInvadeData(biData);
        Model.hasNewBossInvade = true;
    }

    private void OnInviteJoinNotify(ProtoRecv _protoRecv)
    {
        BossInviteJoinNotify invitationNotify = new BossInviteJoinNotify();
        _protoRecv.UnPack(invitationNotify);

        GameStage gameStage = Singleton<StageMgr>.Instance.GameScene;
        // Outside the main city, an invitation is refused at once with the value 1 and no
        // callback; in the city it is queued on the model.
        if (gameStage != GameStage.MainCity)
        {
            BossInvadeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            model.RequestRefuseJoin((ushort)invitationNotify._inviter_player_id, 1, null);
        }
        else
        {
            BIInviteJoinNotify notify = new BIInviteJoinNotify(invitationNotify);
            Model.AddBossInviteJoinNotify(notify);
        }
    }

    private void OnRefuseJoinNotify(ProtoRecv _protoRecv)
    {
        BossRefuseJoinNotify refuseNotify = new BossRefuseJoinNotify();
        _protoRecv.UnPack(refuseNotify);

        string name = refuseNotify._name;
        byte refuseReason = refuseNotify._reason;
        string text = string.Empty;
        // Only the not-friend and invited-in-city reasons have text. A plain refusal or an unknown
        // reason leaves text empty, and it is still passed to TipsMessage.
        switch (refuseReason)
        {
            case (byte)(EBossInvadeRefuseReason.REASON_IS_NOT_FRIEND):
                text = string.Format(GameMessage.GetLang("BossInvadeRefuseReason00"), name);
                break;
            case (byte)(EBossInvadeRefuseReason.REASON_IS_INVITED_IN_CITY):
                text = string.Format(GameMessage.GetLang("BossInvadeRefuseReason01"), name);
                break;
            case (byte)(EBossInvadeRefuseReason.REASON_IS_REFUSED):
                break;
            default:
                break;
        }
        GameMessage.TipsMessage(text, 200f, 1f);
    }
}
