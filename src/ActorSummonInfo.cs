/*
 * Wraps a summoned actor with an optional lifetime. Init stamps the summon time and registers
 * Update with the game timer; OnRemove unregisters it. When the duration runs out, Update either
 * asks the owner's summon manager to delete the entry, if a disappear effect is set, or makes the
 * actor die by itself.
 */
using UnityEngine;

public class ActorSummonInfo
{
    /// <summary>
    /// Seconds the summon lives. Zero or below disables expiry in Update.
    /// </summary>
    public float duration;

    public string DisappearEffect;

    protected ActorInfo owner;

    /// <summary>
    /// The constructor is protected, so instances come from Create; the virtual Init lets
    /// subclasses extend setup.
    /// </summary>
    protected ActorSummonInfo(ActorInfo _actorInfo)
    {
        Init(_actorInfo);
    }

    public ActorInfo ActorData
    {
        private set;
        get;
    }

    public RefActor Refdata
    {
        get { return ActorData.Refdata; }
    }

    public long SummonId
    {
        get { return ActorData.InstId; }
    }

    public ActorInfo Owner
    {
        get { return owner; }
        set
        {
            // Keeps the summoned actor's Parent in step with the owner.
            owner = value;

            ActorData.Parent = owner;
        }
    }

    public float SummonTime
    {
        protected set;
        get;
    }

    public static ActorSummonInfo Create(ActorInfo _actorInfo)
    {
        ActorSummonInfo actorSummonInfo = new ActorSummonInfo(_actorInfo);
        return actorSummonInfo;
    }

    protected virtual void Init(ActorInfo _actorInfo)
    {
        ActorData = _actorInfo;
        SummonTime = Time.time;
        // From here on Update runs every tick until OnRemove removes it.
        GameTimer.Instance.UpdateCallBack.Add(Update, false);
    }

    protected virtual void Update(float _delta)
    {
        if (ActorData == null || ActorData.IsDead())
        {
            return;
        }

        // Example: with SummonTime 10 and duration 5, the summon expires on the first update after
        // time 15.
        if (duration > 0)
        {
            if (Time.time - SummonTime > duration)
            {
                if (!string.IsNullOrEmpty(DisappearEffect))
                {
                    // DelSummonInfo calls OnRemove, which plays DisappearEffect and destroys the
                    // actor.
                    Owner.SummonMgr.DelSummonInfo(SummonId);
                }
                else
                {
                    ActorData.DeadBySelf();
                }
            }
        }
    }

    public virtual void OnRemove()
    {
        // Unregisters the tick first, so no expiry check runs after removal.
        GameTimer.Instance.UpdateCallBack.Del(Update);
        if (ActorData != null && ActorData.IsDead())
        {
            return;
        }

        // Only a living actor with a disappear effect is cleared of buffs, dots and shields, gets
        // the effect played at its position and scale, and is removed from the battle and
        // destroyed.
        if (!ActorData.IsDead() && !string.IsNullOrEmpty(DisappearEffect))
        {
            ActorData.BuffMgr.Clear();
            ActorData.DotMgr.Clear();
            ActorData.ShieldMgr.Clear();

            Singleton<SFXPlay>.Instance.PlayInPos(ActorData.Actor.Position, DisappearEffect, ActorData.Actor.transform.localScale.x);

            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(ActorData.Actor.InstId);
            ActorData.Destroy();
        }
    }
}
