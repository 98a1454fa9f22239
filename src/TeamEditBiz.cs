using System.Collections.Generic;
using System;
using UniRx;

/// <summary>
/// One team slot. mInHeroId is -1 while the slot is empty, and mHeroInfo is set only when a hero is
/// placed.
/// </summary>
public class HeroOrder
{
    public ReactiveProperty<int> mInHeroId = new ReactiveProperty<int>();
    public HeroModule.BoHeroInList mHeroInfo;

    public HeroOrder()
    {
        mInHeroId.Value = -1;
        mHeroInfo = null;
    }
}

/// <summary>
/// Runs the team formation screen for levels, the arena and boss invasion. The constructor picks
/// the BattleTeamBiz to edit and copies its heroes into editingHeroList. It then creates three
/// HeroOrder slots and sorts every activated hero into class buckets, placing team members into
/// slots by their position. SelectedHero and UnSelectedHero change the team, the copy and the slots
/// together, then recompute power and captain. Both are refused while BlockOperation is in effect.
/// SaveBossInvadeBattleTeam sends the team to BossInvadeModel, and after a reconnect any hero in
/// editingHeroList that the team lost is added back.
/// </summary>
public class TeamEditBiz : CatBizBase
{
    //------------------关卡，竞技场等
    public ReactiveProperty<bool> mIsEditorTeam = new ReactiveProperty<bool>();
    public ReactiveProperty<EDungeonType> mDungeonType = new ReactiveProperty<EDungeonType>();
    public Dictionary<int, List<HeroModule.BoHeroInList>> mHeroTypeToListDict = new Dictionary<int, List<HeroModule.BoHeroInList>>()
    {
        {(int)ActorClass.ALL, new List<HeroModule.BoHeroInList>()},
        {(int)ActorClass.Warrior, new List<HeroModule.BoHeroInList>()},
        {(int)ActorClass.Mage, new List<HeroModule.BoHeroInList>()},
        {(int)ActorClass.Ranger, new List<HeroModule.BoHeroInList>()},
    };

    //当前要显示职业
    public ReactiveProperty<ActorClass> mCurShowHeroClass = new ReactiveProperty<ActorClass>();
    //当前要显示职业对应的英雄列表
    public ReactiveProperty<List<HeroModule.BoHeroInList>> mCurShowHeroList = new ReactiveProperty<List<HeroModule.BoHeroInList>>();

    //统帅英雄Id
    public ReactiveProperty<int> mMyCaptainId = new ReactiveProperty<int>();
    //战力
    public ReactiveProperty<int> mMyTeamCombatPower = new ReactiveProperty<int>();
    //Combo
    public ReactiveProperty<int> mComboId = new ReactiveProperty<int>();

    //我的队伍英雄列表
    public List<HeroOrder> mHeroOrderList = new List<HeroOrder>();
    //队伍信息
    public BattleTeamBiz mBattleTeamBiz;

    //我的私有列表
    private List<int> editingHeroList;         //编辑队伍
    //队伍属性操作完成前，不能接受新的输入 
    private bool mAcceptOperation;
    /// <summary>
    /// Holds the caller's callback while a save request is pending; isInquring marks that state.
    /// </summary>
    private Action<bool> saveBossInvadeBattleTeamCallBack;
    private bool isInquring;
    private int mRequirePower;
    /// <summary>
    /// Stored from the constructor, defaulting to 0, and only exposed here.
    /// </summary>
    public int RequirePower
    {
        get
        {
            return mRequirePower;
        }
    }

    public TeamEditType mWinType
    {
        get;
        private set;
    }

    // 队伍布置UI 关卡【选将界面】
    public TeamEditBiz(bool isEditorTeam, EDungeonType dungeonType, EDungeonTeamType dungeonTeamType, TeamEditType winType, int _requirePower = 0)
    {
        mAcceptOperation = true;
        mRequirePower = _requirePower;

        mIsEditorTeam.Value = isEditorTeam;
        mDungeonType.Value = dungeonType;

        if (dungeonType == EDungeonType.BossInvade)
        {
            // Boss invasion has no team of its own here: it edits the LevelChallenge team of the
            // given team type.
            mBattleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, dungeonTeamType));
        }
        else
        {
            mBattleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(dungeonType, dungeonTeamType));

            if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_1_1)
            {
                // 新手引导阶段清空默认阵容
                mBattleTeamBiz.HeroList.Clear();
            }
        }

        // A separate copy, so later changes to HeroList do not alter it; OnAfterReconnected
        // compares the two.
        editingHeroList = new List<int>(mBattleTeamBiz.HeroList);
        mBattleTeamBiz.StoreOriginTeamInfo();

        mMyCaptainId.Value = -1;
        mMyTeamCombatPower.Value = 0;
        mComboId.Value = -1;
        mWinType = winType;

        mHeroOrderList = new List<HeroOrder>()
        {
            new HeroOrder(),
            new HeroOrder(),
            new HeroOrder()
        };

        // Chooses the list to show before InitHeroList fills the buckets. For a class that is a
        // key, the shown list is the bucket itself, so it fills in place.
        SetCurHeroClass(ActorClass.none);

        InitHeroList();
    }

    /// <summary>
    /// Updates the shown list first, so subscribers to mCurShowHeroClass already see the matching
    /// mCurShowHeroList.
    /// </summary>
    public void SetCurHeroClass(ActorClass actorClass)
    {
        OnShowActorClassChange(actorClass);

        mCurShowHeroClass.Value = actorClass;
    }

    //英雄操作
    //去除获取英雄
    public bool UnSelectedHero(int heroId)
    {
        if (!mAcceptOperation)
        {
            return false;
        }
        // When the team refuses the removal, the edit copy and the slots are left untouched.
        if (!mBattleTeamBiz.RemoveHero(heroId))
        {
            return false;
        }
        editingHeroList.Remove(heroId);

        for (int i = (int)OrderList.Front; i <= (int)OrderList.Rear; i++)
        {
            HeroOrder heroOrder = mHeroOrderList[i];
            // Empty slots are skipped before mHeroInfo is read, since a fresh slot's info is null.
            if (heroOrder.mInHeroId.Value == -1) continue;

            if (heroOrder.mHeroInfo.id == heroId)
            {
                heroOrder.mInHeroId.Value = -1;

                CalcTeamCombatPower();
            }

        }
        // When the captain leaves, CalcCaptain promotes the first occupied slot. If every slot is
        // empty, the old captain id is kept.
        if (heroId == mMyCaptainId.Value)
        {
            CalcCaptain();
        }

        return true;
    }

    //增加获取英雄
    public bool SelectedHero(HeroModule.BoHeroInList heroInfo)
    {
        if (!mAcceptOperation)
        {
            return false;
        }

        // When the team refuses the hero, nothing else changes and false is returned.
        if (!mBattleTeamBiz.AddHero(heroInfo.id))
        {
            return false;
        }


        int heroId = heroInfo.id;
        editingHeroList.Add(heroId);

        for (int i = (int)OrderList.Front; i <= (int)OrderList.Rear; i++)
        {
            HeroOrder heroOrder = mHeroOrderList[i];
            // A slot that already holds this hero makes the method return false.
            if (heroOrder.mInHeroId.Value == heroId)
            {
                return false;
            }

            // The hero takes the first empty slot. Example: with slots [-1, 7, -1], selecting hero
            // 9 fills slot 0, and CalcCaptain then makes 9 captain. With no empty slot the loop
            // ends and true is still returned.
            if (heroOrder.mInHeroId.Value == -1)
            {
                mHeroOrderList[i].mHeroInfo = heroInfo;
                mHeroOrderList[i].mInHeroId.Value = heroInfo.id;

                if (mMyCaptainId.Value == -1)
                {
                    mMyCaptainId.Value = heroInfo.id;
                }
                CalcTeamCombatPower();

                CalcCaptain();

                break;
            }
        }

        return true;
    }



    public void SaveBossInvadeBattleTeam(Action<bool> _callBack)
    {
        // While a request is pending, further calls are ignored and their callbacks are not
        // stored.
        if (isInquring)
            return;
        isInquring = true;
        saveBossInvadeBattleTeamCallBack = _callBack;
        BossInvadeModel bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        List<int> formHeroList = mBattleTeamBiz.HeroList;
        // Sends the team's current hero list, with 1 as the second argument.
        bossInvadeModel.RequestSetForm(formHeroList, 1, SaveBossInvadeBattleTeamCallBack);
    }

    /// <summary>
    /// Clears the pending flag before calling the stored callback, so the callback may start
    /// another save. The power value is not passed on.
    /// </summary>
    void SaveBossInvadeBattleTeamCallBack(bool _isOk, int _power)
    {
        isInquring = false;
        if (saveBossInvadeBattleTeamCallBack != null)
            saveBossInvadeBattleTeamCallBack(_isOk);
    }

    public void AcceptOperation()
    {
        mAcceptOperation = true;
    }

    public void BlockOperation()
    {
        mAcceptOperation = false;
    }

    //--------------------------------------关卡，竞技场--------------------------------------
    private void InitHeroList()
    {
        //获取已获得的英雄
        int heroCount = HeroModule.BizHero.GetHeroCount();
        // The loop below indexes this list up to GetHeroCount, so the list must hold at least that
        // many heroes.
        List<HeroModule.BoHeroInList> heroList = HeroModule.BizHero.GetHerosForList(true);

        for (int i = 0; i < heroCount; i++)
        {
            if (!heroList[i].actived.Value) continue;

            // Every activated hero goes into the ALL bucket as well as its own class bucket. An
            // unknown class is only logged.
            mHeroTypeToListDict[(int)ActorClass.ALL].Add(heroList[i]);
            RefActor refActor = RefActor.GetRefData(heroList[i].id);
            List<HeroModule.BoHeroInList> heroInList;
            if (mHeroTypeToListDict.TryGetValue(refActor.Class, out heroInList))
            {
                mHeroTypeToListDict[refActor.Class].Add(heroList[i]);
            }
            else
            {
                CatDebugger.LogError("未知英雄类型 {0}" + refActor.Class.ToString());
            }

            //是否布阵到我的队伍
            int inTeamPos = editingHeroList.IndexOf(refActor.Id);
            if (inTeamPos != -1)
            {
                if (inTeamPos == 0)
                {
                    mMyCaptainId.Value = refActor.Id;
                }
                //加入队列
                mHeroOrderList[inTeamPos].mInHeroId.Value = refActor.Id;
                mHeroOrderList[inTeamPos].mHeroInfo = heroList[i];
            }
        }

        CalcTeamCombatPower();
    }

    private void OnShowActorClassChange(ActorClass actorClass)
    {
        List<HeroModule.BoHeroInList> curHeroInList;
        if (mHeroTypeToListDict.TryGetValue((int)actorClass, out curHeroInList))
        {
            mCurShowHeroList.Value = curHeroInList;
        }
        else
        {
            CatDebugger.LogError("未知类型 " + actorClass.ToString());
        }
    }

    /// <summary>
    /// Sums the fight power of occupied slots. Example: slots holding 1200, an empty slot and 800
    /// give 2000.
    /// </summary>
    private void CalcTeamCombatPower()
    {
        int heroPower = 0;
        for (int i = 0; i < mHeroOrderList.Count; i++)
        {
            int heroId = mHeroOrderList[i].mInHeroId.Value;
            if (heroId == -1) continue;

            heroPower += HeroModule.BizHero.GetFightPower(heroId);
        }

        mMyTeamCombatPower.Value = heroPower;
    }

    /// <summary>
    /// The captain is the first occupied slot in slot order, appointed on the team as well. With
    /// every slot empty, nothing changes.
    /// </summary>
    private void CalcCaptain()
    {
        int captainHeroId = -1;
        for (int i = 0; i < mHeroOrderList.Count; i++)
        {
            HeroOrder heroOrder = mHeroOrderList[i];
            if (heroOrder.mInHeroId.Value != -1)
            {
                captainHeroId = heroOrder.mInHeroId.Value;
                break;
            }
        }

        if (captainHeroId != -1)
        {
            mBattleTeamBiz.AppointCaptain(captainHeroId);

            mMyCaptainId.Value = captainHeroId;
        }
    }

    /// <summary>
    /// Returns false with ratio 1 outside boss invasion or when the hero is not in LuckyHeroList;
    /// otherwise it returns that hero's attackFix.
    /// </summary>
    public bool TryGetBossInvadeDamageRatio(int _heroId, out float _ratio)
    {
        bool isInBossInvadeBattleTeam = false;
        _ratio = 1f;
        if (mDungeonType.Value != EDungeonType.BossInvade)
        {
            isInBossInvadeBattleTeam = false;
        }
        else
        {
            List<BILuckyHero> heroList = bossInvadeModel.LuckyHeroList;
            for (int i = 0; i < heroList.Count; i++)
            {
                BILuckyHero data = heroList[i];
                if (data.heroId == _heroId)
                {
                    _ratio = heroList[i].attackFix;
                    isInBossInvadeBattleTeam = true;
                    break;
                }
            }
            
        }
        return isInBossInvadeBattleTeam;
    }

    BossInvadeModel m_BossInvadeModel = null;
    public BossInvadeModel bossInvadeModel
    {
        get
        {
            // Fetched once on first use, then cached.
            return m_BossInvadeModel ?? (m_BossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>());
        }
    }

    #region 数据重连
    /// <summary>
    /// editingHeroList tracks every add and remove made here. Any of its heroes missing from the
    /// team after reconnecting is added back; heroes the team has beyond the list are left alone.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();

        for (int i = 0; i < editingHeroList.Count; i++)
        {
            int currentHeroId = editingHeroList[i];
            if (!mBattleTeamBiz.HeroList.Contains(currentHeroId))
            {
                mBattleTeamBiz.AddHero(currentHeroId);
            }
        }
    }
    #endregion
}
