/*
 * Copies live battle state from the battle manager, the monster card manager and the global skill
 * manager into public reactive properties, collections and dictionaries that UI code can bind to.
 * The constructor seeds the revive dictionaries for heroes that already have an actor in the
 * battle. It seeds the energy dictionary from the attacker's in-use skill ids, then subscribes to
 * each source. Each handler only copies the incoming value, or the index change, into the matching
 * copy here. Every subscription is kept in one list so OnDispose can release them together.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class UGCBattleBiz : CatBizBase
{
    public ReactiveProperty<int> mGlobalSkillEnergy                 = new ReactiveProperty<int>();                  // 大招能量值
    public ReactiveProperty<bool> mGlobalSkill0CanCast              = new ReactiveProperty<bool>();                 // 基地1技能是否可以施放
    public ReactiveProperty<bool> mGlobalSkill1CanCast              = new ReactiveProperty<bool>();                 // 基地2 技能是否可以施放
    public ReactiveProperty<float> mFightCountDownTime              = new ReactiveProperty<float>();                // 战斗倒计时
    public ReactiveProperty<float> mSendCardCountDownTime           = new ReactiveProperty<float>();                // 兵牌的倒计时
    public ReactiveProperty<float> mAttackHeadsquartesHpPerMaxHp    = new ReactiveProperty<float>();                // 进攻方基地1 血量百分比
    /// <summary>
    /// Holds the attacker's active monster cards in the same order as the card manager's list, kept
    /// aligned by the index-based insert and remove handlers below.
    /// </summary>
    public ReactiveCollection<NewUGCMonsterCard> mAtkMonsterCardList= new ReactiveCollection<NewUGCMonsterCard>();
    public ReactiveCollection<NewUGCMonsterCard> mDefMonsterCardList= new ReactiveCollection<NewUGCMonsterCard>();
    /// <summary>
    /// Keyed by the hero's reference data id, not its instance id; the battle manager's replace
    /// events write into it by their own key.
    /// </summary>
    public ReactiveDictionary<int, float> mActorReviceCDTime        = new ReactiveDictionary<int, float>();         // actorId - 复活cd
    public ReactiveDictionary<int, bool> mActorIsRevive             = new ReactiveDictionary<int, bool>();          // actorId - 是否复活
    public ReactiveDictionary<int, int> mGlobalSkillEnergyValue     = new ReactiveDictionary<int, int>();           // 全局技能能量值

    private NewUGCBattleManager mNewUGCBattleMgr;                                                       // 战斗管理
    private NewUGCMonsterCardManager mNewUGCMonsterCardMgr;                                             // 兵牌管理
    private IUGCMapInterface mUGCMapData;                                                               // UGC数据

    /// <summary>
    /// Every subscription made in the constructor is stored here so OnDispose can release it.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    public UGCBattleBiz(NewUGCBattleManager ugcBattleMgr, NewUGCMonsterCardManager ugcMonsCardMgr, IUGCMapInterface ugcMapData)
    {
        mNewUGCBattleMgr = ugcBattleMgr;
        mNewUGCMonsterCardMgr = ugcMonsCardMgr;
        mUGCMapData = ugcMapData;

        // Only heroes for which the battle manager returns an actor get entries, both starting as
        // not revived with a zero cooldown; Add throws if two such heroes share a reference id.
        foreach (TeamMateInfo info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo actorInfo = mNewUGCBattleMgr.GetActor(info.InstID);
            if (actorInfo != null)
            {
                mActorIsRevive.Add(info.Refdata.Id, false);
                mActorReviceCDTime.Add(info.Refdata.Id, 0.0f);
            }
        }

        mGlobalSkillEnergyValue.Clear();
        List<int> skillIdList = ugcMapData.GetAtkInUsedSkillRefDataIdList();
        // 单元测试时
        if(CatGame.IsUnitTest())
        {
            skillIdList.Clear();
            skillIdList.AddRange(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds);
        }

        // Each skill starts at zero energy; a repeated id in the list would make Add throw.
        for (int i = 0; i < skillIdList.Count; i++)
            mGlobalSkillEnergyValue.Add(skillIdList[i], 0);

        // The source flag numbered 1 feeds mGlobalSkill0CanCast and the one numbered 2 feeds
        // mGlobalSkill1CanCast.
        subscribe.Add(Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Subscribe(x => OnGlobalSkill0CanCastChange(x)));
        subscribe.Add(Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Subscribe(x => OnGlobalSkill1CanCastChange(x)));
        subscribe.Add(mNewUGCBattleMgr.fightCountDownTime.Subscribe(x => OnFightCountDownTimeChange(x)));
        subscribe.Add(mNewUGCBattleMgr.MonsterCardManager.countDownTime.Subscribe(x => OnSendCardCountDownTimeChange(x)));
        // Only replace events are observed, so keys that the manager's dictionaries gain later are
        // not copied; the handlers' indexer assignment still creates a key here if it was not
        // seeded.
        subscribe.Add(mNewUGCBattleMgr.actorIdToIsRevive.ObserveReplace().Subscribe(x => OnActorReviveStateChange(x)));
        subscribe.Add(mNewUGCBattleMgr.actorIdToReviviTime.ObserveReplace().Subscribe(x => OnActorReviveCDChange(x)));
        // ObserveAdd and ObserveRemove report changes made after subscribing, so cards already in
        // the manager's lists at construction are not copied here.
        subscribe.Add(mNewUGCMonsterCardMgr.atkActivedMonstercardList.ObserveAdd().Subscribe(OnAtkMonsterAdd));
        subscribe.Add(mNewUGCMonsterCardMgr.atkActivedMonstercardList.ObserveRemove().Subscribe(OnAtkMonsterRemove));
        subscribe.Add(mNewUGCMonsterCardMgr.defActivedMonstercardList.ObserveAdd().Subscribe(OnDefMonsterAdd));
        subscribe.Add(mNewUGCMonsterCardMgr.defActivedMonstercardList.ObserveRemove().Subscribe(OnDefMonsterRemove));
        subscribe.Add(mNewUGCBattleMgr.attackHeadsquartsHpPerMaxHp.Subscribe(OnAttackHeadsquartsHqChanged));

    }

    #region 通知UI层

    /// <summary>
    /// 对可选人物进行初始化
    /// </summary>
    /// <param name="x"></param>
    private void OnActorAddForIsRevive(DictionaryAddEvent<int, bool> x)
    {
        mActorIsRevive[x.Key] = x.Value;
    }

    /// <summary>
    /// 对复活状态进行改变
    /// </summary>
    /// <param name="x"></param>
    private void OnActorReviveStateChange(DictionaryReplaceEvent<int, bool> x)
    {
        mActorIsRevive[x.Key] = x.NewValue;
    }

    /// <summary>
    /// 对复活cd进行更改
    /// </summary>
    /// <param name="x"></param>
    private void OnActorReviveCDChange(DictionaryReplaceEvent<int, float> x)
    {
        mActorReviceCDTime[x.Key] = x.NewValue;
    }
    #endregion
    protected override void OnDispose()
    {
        base.OnDispose();
        // Disposing each subscription stops the callbacks, so the copies stop changing once this
        // object is disposed.
        for (int i = subscribe.Count - 1; i >= 0; i--)
            subscribe[i].Dispose();
        subscribe.Clear();
    }

    public ReactiveCollection<NewUGCMonsterCard> GetAtkMonsterCardList()
    {
        return mAtkMonsterCardList;
    }

    public ReactiveCollection<NewUGCMonsterCard> GetDefMonsterCardList()
    {
        return mDefMonsterCardList;
    }

    private void OnAttackHeadsquartsHqChanged(float _hp_per_maxHp)
    {
        mAttackHeadsquartesHpPerMaxHp.Value = _hp_per_maxHp;
    }

    private void OnGlobalSkill0CanCastChange(bool canCast)
    {
        mGlobalSkill0CanCast.Value = canCast;
    }

    private void OnGlobalSkill1CanCastChange(bool canCast)
    {
        mGlobalSkill1CanCast.Value = canCast;
    }

    private void OnFightCountDownTimeChange(float time)
    {
        mFightCountDownTime.Value = time;
    }

    private void OnSendCardCountDownTimeChange(float time)
    {
        mSendCardCountDownTime.Value = time;
    }

    #region 进攻方兵牌
    private void OnAtkMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val)
    {
        // Inserting at the event's index rather than appending keeps positions identical to the
        // source list, which RemoveAt relies on; e.g. a card added at index 1 of [A, B] gives [A,
        // new, B] in both.
        mAtkMonsterCardList.Insert(val.Index, val.Value);
    }

    private void OnAtkMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val)
    {
        // Removes by position, not by card, so it depends on both lists having stayed in step.
        mAtkMonsterCardList.RemoveAt(val.Index);
    }
    #endregion

    #region 防守方兵牌
    private void OnDefMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val)
    {
        mDefMonsterCardList.Insert(val.Index, val.Value);
    }

    private void OnDefMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val)
    {
        mDefMonsterCardList.RemoveAt(val.Index);
    }
    #endregion

    /// <summary>
    /// Reads straight from the map data on each call rather than from mGlobalSkillEnergyValue's
    /// keys, so the unit-test replacement made in the constructor does not show here.
    /// </summary>
    public List<int> GetInUsedGlobalSkillRefDataIdList()
    {
        return mUGCMapData.GetAtkInUsedSkillRefDataIdList();
    }

    /// <summary>
    /// 判定当前是否处于结束时期
    /// </summary>
    /// <returns></returns>
    public bool IsUGCBattleOver()
    {
        // True only once the manager's phase is Over.
        return mNewUGCBattleMgr.battlePhase == NewUGCBattleManager.BattlePhase.Over;
    }

    /// <summary>
    /// 返回回城时间
    /// </summary>
    /// <returns></returns>
    public float GetReturnHomeTime()
    {
        return mNewUGCBattleMgr.UgcConfigs.returnHomeTime;
    }

    /// <summary>
    /// 返回回城CD
    /// </summary>
    /// <returns></returns>
    public float GetReturnHomeCD()
    {
        return mNewUGCBattleMgr.UgcConfigs.returnHomeCD;
    }
}
