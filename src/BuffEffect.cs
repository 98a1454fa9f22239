/*
 * Holds one buff's runtime state on its holder: the table row, a per-frame Timer lasting Duration
 * milliseconds, and the start, body, head and end visuals. ActorBuffManager creates it through
 * BuffEffectFactory, then calls AddEffect, Reset to refresh it and DelEffect when removing it.
 * Each timer tick runs OnEffect, which keeps the head visual on its mount point and counts
 * total_second down about once per second. Once the timer has ended, OnEffect asks the holder's
 * manager to delete this effect.
 */
using UnityEngine;

/// <summary>
/// buff特效逻辑
/// </summary>
public class BuffEffect
{
    /// <summary>
    /// buff表数据
    /// </summary>
    protected RefBuffInfo refdata;
    public RefBuffInfo Refdata
    {
        get { return refdata; }
    }

    public int BuffId
    {
        get { return refdata.Id; }
    }

    /// <summary>
    /// 施放者
    /// </summary>
    public ActorInfo Caster { get; set; }

    /// <summary>
    /// Buff持有者
    /// </summary>
    public ActorInfo Parent { get; set; }

    /// <summary>
    /// 持续时间
    /// </summary>
    protected Timer timer;

    public Timer Timer
    {
        get { return timer; }
    }

    /// <summary>
    /// buff特效的总持续时间
    /// </summary>
    public float total_second;
    /// <summary>
    /// Collects frame time so that total_second drops by one each time more than a second has built
    /// up.
    /// </summary>
    private float time_escape;

    /// <summary>
    /// The visual-config row for the current buff; when it is null, no visuals are played or
    /// stopped.
    /// </summary>
    private RefBuffEffect buffEffect;

    /// <summary>
    /// 特效挂点
    /// </summary>
	private Transform BuffParent;

    private Transform BuffHeadParent;

    /// <summary>
    /// 头顶特效偏移值
    /// </summary>
    private Vector3 Offset;

    /// <summary>
    /// 特效对象
    /// </summary>
	public GameObject buff_sfx;
    
    /// <summary>
    /// 头顶特效对象
    /// </summary>
    public GameObject head_sfx;

    /// <summary>
    /// 地刺特效对象
    /// </summary>
    public Transform Gird;

    protected BuffEffect(int _refDataID)
    {
        Init(RefBuffInfo.GetRefData(_refDataID));
    }

    protected BuffEffect(RefBuffInfo _refData)
    {
        Init(_refData);
    }

    /// <summary>
    /// This virtual call runs from the base constructors, before any subclass constructor body.
    /// </summary>
    protected virtual void Init(RefBuffInfo _refData)
    {
        Caster = null;
        refdata = _refData;
    }

    #region API

    /// <summary>
    /// add_buff_effect
    /// </summary>
    public void AddEffect()
    {
        OnAddEffect();
    }

    /// <summary>
    /// del_buff_effect
    /// </summary>
    public void DelEffect()
    {
        OnDelEffect();
    }

    public void Reset(int buffId)
    {
        OnReset(buffId);
    }

    #endregion

    protected virtual void OnAddEffect()
    {
        timer = new Timer();

        // Duration is in milliseconds, so 5000 gives 5 seconds.
        total_second = Refdata.Duration / 1000f;

        timer.Init(TimerTriggerType.DeltaTime, OnEffect, total_second);
        timer.AddSelf();

        time_escape = 0f;
        RefBuffInfo refbuff = RefBuffInfo.GetRefData(Refdata.Id);
        buffEffect = RefBuffEffect.GetRefData(refbuff.BuffEffectId);
        if (buffEffect != null)
        {
            if (!string.IsNullOrEmpty(buffEffect.StartEffect))
            {
                // Start and body visuals attach to the actor and are scaled by BuffScale ×
                // ActorScale. The head visual attaches to MountPoint with the BuffVector offset.
                GameObject current_start_effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(Parent.Actor.gameObject, buffEffect.StartEffect, Vector3.zero, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, true, false);
                current_start_effect.SetActive(true);
            }

            if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                BuffHeadParent = Parent.Actor.MountPoint;
                Offset = Parent.Refdata.BuffVector;
                head_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffHeadParent.gameObject, buffEffect.HeadEffect, Offset, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, false, false);
                head_sfx.SetActive(true);
            }

            if (!string.IsNullOrEmpty(buffEffect.EffectName))
            {
                BuffParent = Parent.Actor.transform;
                buff_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject, buffEffect.EffectName, Vector3.zero, Parent.Refdata.BuffScale * Parent.Refdata.ActorScale, true, false);
                buff_sfx.SetActive(true);
            }
        }
    }

    protected virtual void OnReset(int buffid)
    {
        total_second = Refdata.Duration / 1000f;
        time_escape = 0f;
        // The end is pushed to now plus the full duration instead of adding time, so a 5 s buff
        // with 2 s left goes back to 5 s.
        timer.EndTime = Time.time + total_second;
        RefBuffInfo refbuff = RefBuffInfo.GetRefData(Refdata.Id);
        buffEffect = RefBuffEffect.GetRefData(refbuff.BuffEffectId);
        // Visuals are only swapped when the incoming id differs; the same id just restarts the
        // timer. The old body and head visuals are stopped, and the new ones are scaled by
        // BuffScale only.
        if(buffid != Refdata.Id && buffEffect != null)
        {
            if (!string.IsNullOrEmpty(buffEffect.EffectName))
            {
                Singleton<SFXPlay>.Instance.StopSfx(buff_sfx); 
            }
            if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                Singleton<SFXPlay>.Instance.StopSfx(head_sfx);
            }
            // After this, GroupId, Priority and Val that the manager reads come from the new row.
            refdata = RefBuffInfo.GetRefData(buffid);
            refbuff = RefBuffInfo.GetRefData(Refdata.Id);
            buffEffect = RefBuffEffect.GetRefData(refbuff.BuffEffectId);
            if (buffEffect != null)
            {
                
                if (!string.IsNullOrEmpty(buffEffect.StartEffect))
                {
                    GameObject current_start_effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(Parent.Actor.gameObject, buffEffect.StartEffect, Vector3.zero, Parent.Refdata.BuffScale, true, false);
                }

                if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
                {
                    BuffHeadParent = Parent.Actor.MountPoint;
                    Offset = Parent.Refdata.BuffVector;
                    head_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffHeadParent.gameObject, buffEffect.HeadEffect, Offset, Parent.Refdata.BuffScale, false, false);
                }

                if (!string.IsNullOrEmpty(buffEffect.EffectName))
                {
                    BuffParent = Parent.Actor.transform;
                    buff_sfx = Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject, buffEffect.EffectName, Vector3.zero, Parent.Refdata.BuffScale, true, false);
                }
            }
        }
    }

    protected virtual void OnEffect()
    {
        if (Parent == null || Parent.IsDead())
        {
            Parent.BuffMgr.DelBuff(this);
            return;
        }

        if (head_sfx != null && head_sfx.transform != null && BuffHeadParent != null)
        {
            head_sfx.transform.position = BuffHeadParent.position + Offset;
        }

        // time_escape resets to 0 instead of subtracting one second, so the leftover fraction is
        // dropped. total_second only steers the head-effect choice in ActorBuffManager.DelBuff;
        // the timer decides expiry.
        time_escape += Time.deltaTime;
        if(time_escape > 1f)
        {
            total_second -= 1;
            time_escape = 0;
        }
        // The membership check keeps this from deleting the effect again once the manager has
        // already removed it.
        if(timer.IsTriggerEnd && Parent.BuffMgr.BuffDict.ContainsKey(Refdata.GroupId)
            && Parent.BuffMgr.BuffDict[Refdata.GroupId].Contains(this))
        {
            Parent.BuffMgr.DelBuff(this);
            // The end visual plays after the removal, on the body mount point, scaled by
            // BuffScale.
            if (buffEffect != null && !string.IsNullOrEmpty(buffEffect.EndEffect) && BuffParent != null)
            {
                Singleton<SFXPlay>.Instance.PlayBuffEffect(BuffParent.gameObject, buffEffect.EndEffect, Vector3.zero, Parent.Refdata.BuffScale, true, false);
            }
        }
    }

    protected virtual void OnDelEffect()
    {
        // Detaches the timer so OnEffect stops ticking.
        timer.DelSelf();
        if (buffEffect != null)
        {
            if (!string.IsNullOrEmpty(buffEffect.EffectName))
            {
                Singleton<SFXPlay>.Instance.StopSfx(buff_sfx);
            }

            if (!string.IsNullOrEmpty(buffEffect.HeadEffect))
            {
                Singleton<SFXPlay>.Instance.StopSfx(head_sfx);
            }
        }
    }

    /// <summary>
    /// Only toggles visibility; the head visual object itself stays alive.
    /// </summary>
    public void HideHeadEffect(bool _hide)
    {
        if (head_sfx != null)
        {
            head_sfx.SetActive(!_hide);
        }
    }
}
