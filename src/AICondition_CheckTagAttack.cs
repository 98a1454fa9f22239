/*
 * Picks an attack target. It takes the actors of other groups and keeps those within
 * Act_AlertRange of this actor. It then drops traps and any actor whose type, class or arms type
 * has its matching flag turned off. If the first remaining actor has an Actor object, that object
 * becomes this actor's TargetActor and the check passes. stage, sqrAlertRange and both lists are
 * working state rewritten on each call.
 */
using System.Collections.Generic;

[System.Serializable]
public class AICondition_CheckTagAttack : AIConditionNode
{
    private DungeonStage stage;
    private float sqrAlertRange;
    /// <summary>
    /// A radius that is squared before the distance filter, so 10 compares against 100.
    /// </summary>
    public float Act_AlertRange = 10; 

    [UnityEngine.SerializeField]
      public bool IsPlayer;
    public bool IsMob;
    public bool IsBoss;
    public bool IsPveDT;
    public bool IsUgcDT;
    public bool IsUgcBuild;

    public bool IsDps;
    public bool IsTank;
    public bool IsAss;

    public bool IsLandMeele;
    public bool IsLandRange;
    public bool IsLandSiege;
    public bool IsFlyMeele;
    public bool IsFlyRange;
    public bool IsFlySiege;

    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    private List<ActorInfo> actorListType = new List<ActorInfo>();
    
    public AICondition_CheckTagAttack(bool _IsPlayer, bool _IsMob, bool _IsBoss, bool _IsPveDT, 
        bool _IsUgcDT, bool _IsUgcBuild, bool _IsDps, bool _IsTank, bool _IsAss,
        bool _IsLandMeele, bool _IsLandRange, bool _IsLandSiege, bool _IsFlyMeele, bool _IsFlyRange, bool _IsFlySiege, float _alertRange)
        : base("AICondition_CheckTagAttack", false)
    {
        this.IsPlayer = _IsPlayer;
        this.IsMob = _IsMob;
        this.IsBoss = _IsBoss;
        this.IsPveDT = _IsPveDT;
        this.IsUgcDT = _IsUgcDT;
        this.IsUgcBuild = _IsUgcBuild;

        this.IsDps = _IsDps;
        this.IsTank = _IsTank;
        this.IsAss = _IsAss;

        this.IsLandMeele = _IsLandMeele;
        this.IsLandRange = _IsLandRange;
        this.IsLandSiege = _IsLandSiege;
        this.IsFlyMeele = _IsFlyMeele;
        this.IsFlyRange = _IsFlyRange;
        this.IsFlySiege = _IsFlySiege;

        Act_AlertRange = _alertRange;
    }

    /// <summary>
    /// The defaults enable every flag with a range of 10, which admits every in-range actor except
    /// traps.
    /// </summary>
    public AICondition_CheckTagAttack()
        : this(true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, 10f)
    { }

    protected override bool DoCheckCondition()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = this.Act_AlertRange * this.Act_AlertRange;

        List<ActorInfo> list = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, true);

        //筛选距离内的目标
        BaseBattleManager.GetActorListByDistance(list, ActorData.Position, ref actorListwithin, sqrAlertRange, int.MaxValue);

        //按照Type顺延查找目标
        actorListType.Clear();
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            // Each flag only excludes its own category. An actor whose type, class or arms type
            // matches none of the checks below is kept.
            if ((actorListwithin[i].ActorType == EActorType.Player) && this.IsPlayer == false)
            {
                continue;
            }
            if ((actorListwithin[i].ActorType == EActorType.Mob) && this.IsMob == false)
            {
                continue;
            }
            if ((actorListwithin[i].ActorType == EActorType.Boss) && this.IsBoss == false)
            {
                continue;
            }
            // IsPveDT decides DefendTower. IsUgcDT is never read here, and IsUgcBuild decides
            // UGCBuild.
            if ((actorListwithin[i].ActorType == EActorType.DefendTower) && this.IsPveDT == false)
            {
                continue;
            } 
            if ((actorListwithin[i].ActorType == EActorType.UGCBuild) && this.IsUgcBuild == false)
            {
                continue;
            } 
            // Traps are always skipped, whatever the flags say.
            if (actorListwithin[i].Actor != null && actorListwithin[i].Actor is TrapActor)
            {
                continue;
            }

            // Refdata.Class values 1, 2 and 3 are checked against IsDps, IsTank and IsAss in that
            // order. Any other class value passes.
            if ((actorListwithin[i].Refdata.Class == 1) && this.IsDps == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.Class == 2) && this.IsTank == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.Class == 3) && this.IsAss == false)
            {
                continue;
            }

            if ((actorListwithin[i].Refdata.armsType == ArmsType.LandMeele) && this.IsLandMeele == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.armsType == ArmsType.LandSiege) && this.IsLandSiege == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.armsType == ArmsType.LandRange) && this.IsLandRange == false)
            {
                continue;
            }

            if ((actorListwithin[i].Refdata.armsType == ArmsType.FlyMeele) && this.IsFlyMeele == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.armsType == ArmsType.FlyRange) && this.IsFlyRange == false)
            {
                continue;
            }
            if ((actorListwithin[i].Refdata.armsType == ArmsType.FlySiege) && this.IsFlySiege == false)
            {
                continue;
            }

            actorListType.Add(actorListwithin[i]);
        }

        // Only the first survivor is considered, in the order left in actorListwithin. If it has
        // no Actor object the check fails, even when later entries have one.
        if (actorListType.Count != 0 && actorListType[0].Actor != null)
        {
            // The target is written to the actor as a side effect. It stays set even when Negtive
            // inverts the result.
            ActorObj.TargetActor = actorListType[0].Actor;
            return true;
        }
        return false;
    }
}
