/*
 * View logic for the boss-invade overview window over one BossInvadeModel. It records whether an
 * invade is running when built, then keeps that flag current through the model's begin and end
 * events. It also passes end, invite and refuse events on to its own subscribers. Team creation
 * runs create-team then set-form and reports a single bool to the window's callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BossInvadeOverViewBiz : CatBizBase
{
    private Action<bool> createTeamCallBack_UI;
    private BossInvadeModel model;
    private bool bossInvading;
    public delegate void BossInvadeOverViewHandler();

    public event BossInvadeOverViewHandler BossInvadeEndEvent;

    public event BossInvadeOverViewHandler BossInvadeInviteJoinNotifyEvent;

    public event BossInvadeOverViewHandler BossInvadeRefuseInvitationEvent;

    public bool BossInvading
    {
        get
        {
            return bossInvading;
        }
    }

    public bool HasInvitation
    {
        get { return model.HasInvitation; }
    }

    public BossInvadeOverViewBiz(BossInvadeModel _model)
    {
        model = _model;
        // Same test as HasBossInavde in the message processor: a positive BossId and an EndTime
        // later than now.
        bossInvading = model.ownBIData.BossId > 0 && model.ownBIData.EndTime > System.DateTime.Now;

        RegEvent();
    }

    public void RegEvent()
    {
        model.BossInvadeEndEvent += OnBossInvadeEnd;
        model.BossInvadeBeginEvent += OnBossInvadeBegin;
        model.BossInvadeInviteJoinEvent += OnReceiveInvitation;
        model.BossInvadeRefuseJoinEvent += OnRefuseInvitation;
    }

    public void UnRegEvent()
    {
        // The model's events keep this biz reachable and keep calling its handlers until this
        // runs.
        model.BossInvadeEndEvent -= OnBossInvadeEnd;
        model.BossInvadeBeginEvent -= OnBossInvadeBegin;
        model.BossInvadeInviteJoinEvent -= OnReceiveInvitation;
        model.BossInvadeRefuseJoinEvent -= OnRefuseInvitation;
    }

    public void CreateTeam(Action<bool> _callBack)
    {
        // Ignored while no invade is running, and the callback is then never called. When calls
        // overlap, the last callback given wins.
        if (!bossInvading)
        {
            return;
        }
        createTeamCallBack_UI = _callBack;
        model.RequestCreateTeam(CreateTeamCallBack);
    }

    public void ViewInviteNotify(Action<bool> _callBack)
    {
        if (model.HasInvitation)
        {
            if (_callBack != null)
            {
                _callBack(true);
            }
        }
        else
        {
            if (_callBack != null)
            {
                _callBack(false);
            }
        }
    }

    private void CreateTeamCallBack(bool _isOk)
    {
        // A failed create reports false straight away. A success reports the set-form result from
        // SetFormCallBack instead, so the UI callback runs from one place or the other.
        if (_isOk)
        {
            // The formation comes from the level-challenge attacker team.
            int teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            List<int> formHeroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
            model.RequestSetForm(formHeroList, 0, SetFormCallBack);
        }
        else
        {
            if (createTeamCallBack_UI != null)
            {
                createTeamCallBack_UI(_isOk);
            }
        }
    }

    private void SetFormCallBack(bool _ok, int _power)
    {
        if (createTeamCallBack_UI != null)
        {
            createTeamCallBack_UI(_ok);
        }
    }

    private void OnBossInvadeBegin()
    {
        // Only the flag changes here; no begin event is relayed.
        bossInvading = true;
    }

    private void OnBossInvadeEnd()
    {
        bossInvading = false;
        if (BossInvadeEndEvent != null)
        {
            BossInvadeEndEvent();
        }
    }

    private void OnReceiveInvitation()
    {
        if (BossInvadeInviteJoinNotifyEvent != null)
        {
            BossInvadeInviteJoinNotifyEvent();
        }
    }

    private void OnRefuseInvitation()
    {
        if (BossInvadeRefuseInvitationEvent != null)
        {
            BossInvadeRefuseInvitationEvent();
        }
    }
}
