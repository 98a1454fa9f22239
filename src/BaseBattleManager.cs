using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗管理类
/// </summary>
public class BaseBattleManager : MonoBehaviour
{
    // 伤害
    private int damage = 0;
    private Dictionary<long, ActorInfo> actorDict = new Dictionary<long, ActorInfo>();

    private List<ActorInfo> actorList = new List<ActorInfo>();
    private List<int> actorGroupIdList = new List<int>();//单位组
    private List<List<int>> actorGroupInstIdList = new List<List<int>>();
    private List<List<ActorInfo>> actorGroupList = new List<List<ActorInfo>>();

    private List<PlayerBattleData> playeBattleData = new List<PlayerBattleData>();

    public List<DungeonTrapBase> trapList = new List<DungeonTrapBase>();

    #region

    public virtual void Awake()
    {

    }

    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {
        Singleton<SFXMotionFrameMgr>.Instance.Update();

        //关卡陷阱测试
        for (int i = trapList.Count - 1; i >= 0; i--)
        {
            trapList [i].Update();
        }
    }

    #endregion

    #region 回调

    /// <summary>
    /// 单位被击中时伤害逻辑
    /// </summary>
    /// <param name="_info"></param>
    public virtual bool OnActorHurt(ActorInfo _info, int _damage)
    {
        //记录收到伤害数据
        if (_info.ActorType == EActorType.Player)
        {
            Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
        }

        if (_info.ActorType == EActorType.DefendTower)
        {
            Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
        }
        if (_info.ActorType == EActorType.Boss)
        {
            Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
        }

        return true;
    }

    /// <summary>
    /// 单位死亡时的处理逻辑
    /// </summary>
    /// <param name="_info"></param>
    public virtual bool OnActorDead(ActorInfo _info)
    {
        return true;
    }

    #endregion Api

    #region Actor 管理

    public bool HasActor(long _id)
    {
        return actorDict.ContainsKey(_id);
    }

    public ActorInfo GetActor(long _id)
    {
        ActorInfo retActor = null;
        actorDict.TryGetValue(_id, out retActor);
        return retActor;
    }

    public List<ActorInfo> GetGroupActorList(int _groupID)
    {
        retList.Clear();

        int index = actorGroupIdList.IndexOf(_groupID);
        if (index != -1)
        {
            for (int i = 0; i < actorGroupList[index].Count; i++)
            {
                retList.Add(actorGroupList[index][i]);
            }
        }

        return retList;
    }
    //获取单位群组列表
    private List<ActorInfo> tempActorList = new List<ActorInfo>();
    private List<ActorInfo> retList = new List<ActorInfo>();

    public List<ActorInfo> GetUnitGroupActorList(ActorInfo _actor)
    {
        tempActorList.Clear();
        for (int i = 0; i < actorList.Count; i++)
        {
            UnitData unitData = _actor.UserData as UnitData;
            if (null != unitData && null != actorList[i].UserData
                && (actorList[i].UserData as UnitData).GroupId == unitData.GroupId
                && unitData.GroupId != 0)
            {
                tempActorList.Add(actorList[i]);
            }
        }
        return tempActorList;
    }

    public void ChangeGroup(ActorInfo _actorInfo, int _new_group)
    {
        if (_actorInfo.GroupID == _new_group) return;

        _actorInfo.Actor.HideLifeBar();

        List<int> old_group_inst_id_list = actorGroupInstIdList [actorGroupIdList.IndexOf(_actorInfo.GroupID)];
        int old_inst_index = old_group_inst_id_list.IndexOf(_actorInfo.InstId);
        actorGroupList [actorGroupIdList.IndexOf(_actorInfo.GroupID)].RemoveAt(old_inst_index);
        old_group_inst_id_list.RemoveAt(old_inst_index);

        int new_group_index = actorGroupIdList.IndexOf(_new_group);
        actorGroupList [new_group_index].Add(_actorInfo);
        actorGroupInstIdList [new_group_index].Add(_actorInfo.InstId);

        _actorInfo.FighterType = (EFighterType)_new_group;
        _actorInfo.GroupID = _new_group;

        if (_actorInfo.FighterType == EFighterType.Attacker)
        {
            _actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
        }
        else
        {
            _actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
        }

        _actorInfo.Actor.InitLifeBar(false, string.Empty);
    }

    public List<ActorInfo> GetOtherGroupActorList(int _groupID, bool _filtrate = false)
    {
        retList.Clear();

        for (int i = 0; i < actorGroupIdList.Count; i++)
        {
            if (_groupID != actorGroupIdList[i])
            {
                for (int j = 0; j < actorGroupList[i].Count; j++)
                {
                    retList.Add(actorGroupList[i] [j]);
                }
            }
        }
        //屏蔽不可攻击目标
        if (_filtrate)
        {
            for (int i = retList.Count - 1; i >= 0; i--)
            {
                if (retList [i].Actor.IsInvincible())
                {
                    retList.Remove(retList [i]);
                }
            }
        }

        return retList;
    }

    protected bool AddActorToGroup(ActorInfo _info)
    {
        if (_info == null) return false;

        List<int> tmpInstIdList = null;
        List<ActorInfo> tmpActorList = null;

        int index = actorGroupIdList.IndexOf(_info.GroupID);
        if (index == -1)
        {
            tmpInstIdList = new List<int>();
            tmpInstIdList.Add(_info.InstId);
            tmpActorList = new List<ActorInfo>();
            tmpActorList.Add(_info);

            actorGroupIdList.Add(_info.GroupID);
            actorGroupInstIdList.Add(tmpInstIdList);
            actorGroupList.Add(tmpActorList);
            return true;
        }

        tmpActorList = actorGroupList [index];
        tmpInstIdList = actorGroupInstIdList [index];
        if (!tmpInstIdList.Contains(_info.InstId))
        {
            tmpActorList.Add(_info);
            tmpInstIdList.Add(_info.InstId);

            return true;
        }

        return false;
    }

    public virtual void GetAllActorList(List<ActorInfo> allActorInfo)
    {
        if (null != allActorInfo) allActorInfo.Clear();
        for (int i = 0; i < actorList.Count; i++)
        {
            allActorInfo.Add(actorList [i]);
        }
    }

    public virtual List<ActorInfo> GetAllActorList()
    {
        return new List<ActorInfo>(actorDict.Values);
    }

    public int GetGroupActorCount(int _group_id)
    {
        int index = actorGroupIdList.IndexOf(_group_id);
        if (index == -1) return 0;
        return actorGroupList [index].Count;
    }

    //添加actor
    public bool AddActor(ActorInfo _actorInfo, int _groupID, EFighterType _fighterType = EFighterType.Attacker)
    {
        ActorInfo info = _actorInfo;

        if (info == null || actorDict.ContainsKey(info.InstId))
        {
            return false;
        }

        info.ActionCallBack_OnHurt.Add((int _damage) => {
            OnActorHurt(info, _damage);
        }
                                      );
        info.ActionCallBack_OnDead.Add(() => {
            OnActorDead(info);
        }
                                      );

        info.GroupID = _groupID;
        info.FighterType = _fighterType;
        if (info.Actor is CombinedActor)
        {
            (info.Actor as CombinedActor).AssembleActor.ActorData.GroupID = _groupID;
            (info.Actor as CombinedActor).AssembleActor.ActorData.FighterType = _fighterType;
        }

        actorDict[(long)info.InstId] = info;
        actorList.Add(info);

        AddActorToGroup(info);

        if (_actorInfo.Actor.Animator != null)
        {
            _actorInfo.Actor.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        MsgSender.SendMsg(SendType.ActorCreate, new object[]{ _actorInfo });

        if (_groupID == 2)
        {
            if (Singleton <DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                _actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
            }
        }
        else if (_groupID == 1) {
            if (Singleton <DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                _actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
            }
        }
        return true;
    }
    //删除ActorObj
    public ActorInfo DelActor(int _id)
    {
        ActorInfo retActor = GetActor(_id);
        if (retActor != null)
        {
            MsgSender.SendMsg(SendType.ActorDead, new object[]{ retActor });

            actorDict.Remove(_id);
            actorList.Remove(retActor);

            int index = actorGroupIdList.IndexOf(retActor.GroupID);
            int index2 = actorGroupInstIdList [index].IndexOf(_id);

            actorGroupInstIdList [index].RemoveAt(index2);
            actorGroupList [index].RemoveAt(index2);

            if (retActor.Actor.Animator != null)
            {
                retActor.Actor.Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            }

            if (CatGame.IsUnitTest() && retActor.ActorType == EActorType.Player && retActor.FighterType == EFighterType.Attacker)
            {
                BattleTeamBiz biz = Singleton <BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton <DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
                biz.RemoveHero(retActor.Refdata.Id);
                CatDebugger.Log(string.Format("英雄{0}已经移除", retActor.Refdata.Id));
            }
        }
#if UNITY_EDITOR
        else
        {
            Debugger.LogError("Actor is null : " + _id);
        }
#endif
        return retActor;
    }

    public void ClearActor()
    {
        List<ActorInfo> tempActorList = new List<ActorInfo>(actorDict.Values);
        foreach (ActorInfo actorInfo in tempActorList)
        {
            DelActor(actorInfo.InstId);
        }
        actorDict.Clear();
        actorGroupIdList.Clear();
        actorList.Clear();
        actorGroupInstIdList.Clear();
        actorGroupList.Clear();
        playeBattleData.Clear();
    }

    #endregion

    #region 单位测试

    /// <summary>
    /// 根据距离获取Actor
    /// </summary>
    /// <param name="actorInfoList"></param>
    /// <param name="srcPos"></param>
    /// <param name="retList"></param>
    /// <param name="minDis"></param>
    public static void GetActorListByDistance(List<ActorInfo> _actorInfoList, Vector3 _srcPos, ref List<ActorInfo> retList, float minDis = float.MaxValue, int _maxCount = int.MaxValue)
    {
        retList.Clear();
        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            ActorInfo info = _actorInfoList [i];
            if (null != info.Actor && !info.IsDead())
            {
                float dis = VectorUtil.GetSqrMagnitudeFromXZ(_srcPos, info.Position);
                if (CatMathUtil.CompareTo(dis, minDis) <= 0)
                {
                    retList.Add(info);
                    if (retList.Count >= _maxCount)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据检测范围获取最近的Actor
    /// </summary>
    /// <param name="_actorInfoList"></param>
    /// <param name="_srcPos"></param>
    /// <param name="_minDistance"></param>
    /// <returns></returns>
    public static ActorInfo GetActorByMinDistance(List<ActorInfo> _actorInfoList, Vector3 _srcPos, float _minSqlDistance = float.MaxValue)
    {
        //最近的
        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            ActorInfo info = _actorInfoList [i];
            if (info.Actor != null && !info.IsDead())
            {
                float dis = VectorUtil.GetSqrMagnitudeFromXZ(_srcPos, info.Position);
                if (CatMathUtil.CompareTo(dis, _minSqlDistance) <= 0)
                {
                    return info;
                }
            }
        }
        return null;
    }

    public static ActorInfo GetActorByMinDistanceHit(List<ActorInfo> _actorInfoList, Vector3 _srcPos, float _minSqrDistance)
    {
        //最近的
        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            ActorInfo info = _actorInfoList [i];
            if (info.Actor != null && !info.IsDead())
            {
                float dis = VectorUtil.GetSqrMagnitudeFromXZ(_srcPos, info.Position);
                if (CatMathUtil.CompareTo(dis, _minSqrDistance) <= 0)
                {
                    if (null != info && null != info.Actor && !info.IsDead() && !info.Actor.IsInvincible() && !(info.Actor is TrapActor))
                        return info;
                }
            }
        }
        return null;
    }

    public List<ActorInfo> GetRangeActorInfo(int _groupId, Vector3 _center, float _range)
    {
        List<ActorInfo> list = GetGroupActorList(_groupId);
        float power = _range * _range;
        
        for (int i = list.Count - 1; i >= 0; -- i)
        {
            if (null == list [i] || list [i].IsDead() || Vector3.SqrMagnitude(list[i].Position - _center) >= power)
                list.RemoveAt(i);
        }
        
        return list;
    }

    /// <summary>
    /// 枪手攻击目标获取， 丢到这里是因为需要使用战斗管理类型，大把的业务逻辑要用，所以只能放在这了。
    /// </summary>
    /// <param name="_actorInfoList"></param>
    /// <param name="_pos"></param>
    /// <param name="_dir"></param>
    /// <param name="_ranges"></param>
    /// <param name="priorTargetAngle"></param>
    /// <returns></returns>
    public static Actor GetShooterAtkTarget(List<ActorInfo> _actorInfoList, Vector3 _pos, Vector3 _dir, List<int> _ranges, float _priorTargetAngle = 360f)
    {
        List<List<ActorInfo>> tempListList = new List<List<ActorInfo>>();
        int i;

        for (i = 0; i < _ranges.Count; i++)
        {
            tempListList.Add(new List<ActorInfo>());
        }

        ActorInfo info = null;
        Actor retActor = null;
        float tempDis = float.MaxValue;
        int index = 0;

        for (i = 0; i < _actorInfoList.Count; i++)
        {
            info = _actorInfoList [i];
            if (info.Actor.PathFindingAI == null)
            {
                continue;
            }

            tempDis = VectorUtil.GetSqrMagnitudeFromXZ(info.Position, _pos);

            for ( ; index < _ranges.Count; index++)
            {
                if (index == 0)
                {
                    if (tempDis < _ranges [index])
                    {
                        tempListList [0].Add(info);
                        break;
                    }
                }
                else
                {
                    if (tempDis >= _ranges [index - 1] && tempDis < _ranges [index])
                    {
                        tempListList [index].Add(info);
                        break;
                    }
                }
            }
            index = 0;
        }

        float angle;
        float minAngle = float.MaxValue;

        for (int j = 0; 
             j < tempListList.Count; 
             j++)
        {
            for (int k = 0; k < tempListList [j].Count; k++)
            {
                info = tempListList [j] [k];

                if (info.Actor.IsInvincible())
                {
                    continue;
                }

                angle = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_dir, info.Position - _pos));

                if (info.ActorType == EActorType.Boss)
                {
                    retActor = info.Actor;
                    break;
                }
                else if (angle < _priorTargetAngle)
                {
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        retActor = info.Actor;
                    }
                }
            }
            if (retActor != null && retActor.ActorData != null && !retActor.ActorData.IsDead() && !retActor.IsInvincible())
            {
                break;
            }
        }

        return retActor;
    }

    #endregion

    #region 玩家战斗数据统计

    public static bool IsTeammate(ActorInfo _info)
    {
        if (_info.ActorType == EActorType.Player && _info.FighterType == EFighterType.Attacker)
        {
            if (!_info.IsCaptain.Value)
            {
                return false;
            }
        }

        return true;
    }

    public void AddDamage(ActorInfo _actorInfo, int _value)
    {
        if (_actorInfo.ActorType == EActorType.Player)
        {
            if (_value < 0)
            {
                return;
            }

            GatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id).Damage += _value;
        }
    }

    public void AddUndertakeDamage(ActorInfo _actorInfo, int _value)
    {
        if (_actorInfo.ActorType == EActorType.Player)
        {
            GatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id).UndertakeDamage += _value;
        }
    }

    public void AddCure(ActorInfo _actorInfo, int _value)
    {
        if (_actorInfo.ActorType == EActorType.Player)
        {
            GatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id).Cure += _value;
        }
    }

    public void AddUndertakeCure(ActorInfo _actorInfo, int _value)
    {
        if (_actorInfo.ActorType == EActorType.Player)
        {
            GatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id).UndertakeCure += _value;
        }
    }

    public PlayerBattleData GatPlayerBattleData(long _InstId, int _actorID = -1)
    {
        PlayerBattleData battleData = null;
        int i = 0;

        for (i = 0; i < playeBattleData.Count; i++)
        {
            if (playeBattleData [i].InstId == _InstId)
            {
                return playeBattleData [i];
            }
        }
        battleData = new PlayerBattleData();
        battleData.InstId = _InstId;
        battleData.ActorId = _actorID;

        playeBattleData.Add(battleData);

        return battleData;
    }

    public void CreatPlayerBattleData(long _InstId, int _actorID)
    {
        int i = 0;
        for (i = 0; i < playeBattleData.Count; i++)
        {
            if (playeBattleData [i].InstId == _InstId)
            {
                break;
            }
        }
        if (i >= playeBattleData.Count)
        {
            PlayerBattleData battleData = new PlayerBattleData();
            battleData.InstId = _InstId;
            battleData.ActorId = _actorID;
            
            playeBattleData.Add(battleData);
        }
    }



    public List<PlayerBattleData> GetAllPlayerBattleData()
    {
        return playeBattleData;
    }

    #endregion

    // 选择队长
    public virtual void SetCaptainActor(Actor _actor)
    {
        TeamMateInfo chooseHero = null;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i].ActorObj == _actor)
            {
                chooseHero = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i];
                break;
            }
        }

        if (chooseHero == null)
        {
            return;
        }
        Player mainPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainPlayer != null)
        {
            if (mainPlayer.Equals(chooseHero.ActorObj) == false)
            {
                //切换角色
                Singleton<SFXPlay>.Instance.Play(_actor.gameObject, "E_ChangeLeader_1");
                Singleton<PlayerMgr>.Instance.OldLeaderPos = mainPlayer.Position;
                Singleton<PlayerMgr>.Instance.OldLeader = mainPlayer;
                Singleton<PlayerMgr>.Instance.NowLeaderPos = chooseHero.ActorObj.Position;
                Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(chooseHero.InstID);
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr.MainPlayer = chooseHero.ActorObj;
                
                FMOD.Studio.Bus busMain = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", mainPlayer.ActorData.Refdata.Id));
                if (null != busMain)
                {
                    busMain.setFaderLevel(1.0f);
                    busMain = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", chooseHero.Refdata.Id));
                    if (null != busMain)
                        busMain.setFaderLevel(1.3f);
                }
                FMODUnity.RuntimeManager.PlayOneShot(string.Format("event:/{0}/{0}_switch", chooseHero.Refdata.Id));
                mainPlayer.EnableAIControl(true);
                mainPlayer.AI.IsNonecaptain = false;

                chooseHero.ActorObj.EnableAIControl(false);



                Singleton<AutoFightMgr>.Instance.IsInitAutoFire = true;
                if (!Singleton<AutoFightMgr>.Instance.IsAutoFire && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice)
                {
                    if (chooseHero.ActorObj.IsMoving || chooseHero.ActorObj.IsIdle)
                    {
                        chooseHero.ActorObj.UsePathFinding = true;
                        chooseHero.ActorObj.PushAct(ActionCmd.TrackingPosition(Singleton<PlayerMgr>.Instance.OldLeaderPos));
                        GameTimer.Instance.UpdateCallBack.Add(Singleton<PlayerMgr>.Instance.CheckChaneNow);
                        GameTimer.Instance.UpdateCallBack.Add(Singleton<PlayerMgr>.Instance.CheckChaneOld);
                    }
                }
            }
        }
    }

    /// 二队辅助英雄变化
    public virtual void SetSecondActor(Actor _actor)
    {
        TeamMateInfo chooseHero = null;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i].ActorObj == _actor)
            {
                chooseHero = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i];
                break;
            }
        }

        if (chooseHero == null)
        {
            return;
        }
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero != null)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.Equals(chooseHero) == false)
            {
                Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero = chooseHero;
                Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorObj.EnableAIControl(true);
            }
        }
    }

    /// 三队辅助英雄变化
    public virtual void SetThirdActor(Actor _actor)
    {
        TeamMateInfo chooseHero = null;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i].ActorObj == _actor)
            {
                chooseHero = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i];
                break;
            }
        }

        if (chooseHero == null)
        {
            return;
        }

        if (Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero != null)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.Equals(chooseHero) == false)
            {
                Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero = chooseHero;
                Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorObj.EnableAIControl(true);
            }
        }
    }
}
