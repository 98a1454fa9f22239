public partial class UnderControlManager:IRestrict,IUnderControlMgr
{
    /// <summary>
    /// One slot per UnderControl value, indexed by the enum's integer value. Null means that
    /// control is not active, so at most one instance of each type exists at a time.
    /// </summary>
    IUnderControl[] UnderControlArray;
    /// <summary>
    /// Actor the controls act on; every nested effect reaches the actor through this field.
    /// </summary>
    Actor actorCache;
    public UnderControlManager(Actor _actor)
    {
        actorCache = _actor;
        // Control_Count sets the array size, so it must be greater than every control value stored
        // here.
        int maxTypeLength = (int)UnderControl.Control_Count;
        UnderControlArray = new IUnderControl[maxTypeLength];
        for (int i = 0; i < maxTypeLength; i++)
        {
            UnderControlArray[i] = null;
        }
    }
    public IUnderControl GetEffect(UnderControl _type)
    {
        int index = (int)_type;
        // Only the upper bound is checked; a value at or past Control_Count returns null instead
        // of throwing.
        if(index>=UnderControlArray.Length)
        {
            return null;
        }
        return UnderControlArray[index];
    }
    public bool HasUnderControl(UnderControl _type)
    {
        int index = (int)_type;
        // Same bound check as GetEffect; an out-of-range type reports false.
        if (index >= UnderControlArray.Length)
        {
            return false;
        }
        return UnderControlArray[index]!=null; 
    }
    IUnderControl CreateNewEffect(UnderControl _effectType,Actor _castor=null, int _ctrl_effect_id=0)
    {
        IUnderControl effect=null;
        // Frozen, Imprison, Hold, SpecailSkill and ReturnHome receive no effect id, and Taunted
        // receives the caster as its mocker. Any type not listed returns null.
        switch (_effectType)
        {
            case UnderControl.Morphing:
                effect = new Morphing(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.Blind:
                effect = new Blind(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.Frozen:
                effect = new Frozen(this, _castor);
                break;
            case UnderControl.Fear:
                effect = new Fear(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.Imprison:
                effect = new Imprison(this, _castor);
                break;
            case UnderControl.Silent:
                effect = new Silent(this,_castor, _ctrl_effect_id);
                break;
            case UnderControl.Stun:
                effect = new Stun(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.Tangled:
                effect = new Tangled(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.Hold:
                effect = new Hold(this,_castor);
                break;
            case UnderControl.Taunted:
                effect = new Taunted(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.SpecailSkill:
                effect = new SpecailSkill(this,_castor);
                break;
            case UnderControl.Betray:
                effect = new Betray(this, _castor, _ctrl_effect_id);
                break;
            case UnderControl.ReturnHome:
                effect = new ReturnHome(this, _castor);
                break;
        }
        return effect;
    }
    bool NeedMorphingWalk()
    {
        // True only on the ground, with Morphing active and none of Fear, Tangled, Frozen,
        // Imprison, Stun, Hold or Taunted. Fear therefore takes over the wandering, because
        // NeedFearRun does not check Morphing.
        return actorCache.IsGround() && HasUnderControl(UnderControl.Morphing) && !HasUnderControl(UnderControl.Fear) &&
           !HasUnderControl(UnderControl.Tangled) && !HasUnderControl(UnderControl.Frozen) && !HasUnderControl(UnderControl.Imprison) &&
           !HasUnderControl(UnderControl.Stun) && !HasUnderControl(UnderControl.Hold) && !HasUnderControl(UnderControl.Taunted);
    }
    bool NeedFearRun()
    {
        // True only on the ground, with Fear active and none of Tangled, Frozen, Imprison, Stun,
        // Hold or Taunted.
        return actorCache.IsGround() && HasUnderControl(UnderControl.Fear) &&
              !HasUnderControl(UnderControl.Tangled) && !HasUnderControl(UnderControl.Frozen) && !HasUnderControl(UnderControl.Imprison) &&
              !HasUnderControl(UnderControl.Stun) && !HasUnderControl(UnderControl.Hold) && !HasUnderControl(UnderControl.Taunted);
    }
    /// <summary>
    /// 持续时间，单位ms
    /// </summary>
    public void AddUnderControl(UnderControl _effectType, float _duration, Actor _castor = null, int _ctrl_effect_id = 0)
    {
        // Invincible actors, actors without data, dead actors and the None type are ignored, and
        // no slot changes.
        if (actorCache.IsInvincible())
        {
            return;
        }
        if (actorCache.ActorData==null || actorCache.ActorData.IsDead())
        {
            return;
        }
        if (_effectType == UnderControl.None)
        {
            return;
        }
        bool isCoefNotValid = false;
        // Scale factor in ten-thousandths: 10000 keeps the duration, 5000 halves it and -1 makes
        // the actor immune. Hold and any type not listed keep 10000.
        int coef = 10000;
        switch (_effectType)
        {
            case UnderControl.Morphing:
                //变形
                coef = actorCache.ActorData.Refdata.morphingCoef;
                break;
            case UnderControl.Blind:
                coef=actorCache.ActorData.Refdata.blindCoef;
                break;
            case UnderControl.Frozen:
                coef = actorCache.ActorData.Refdata.frozenCoef;
                break;
            case UnderControl.Fear:
                coef = actorCache.ActorData.Refdata.fearCoef;
                break;
            case UnderControl.Imprison:
                coef = actorCache.ActorData.Refdata.imprisonCoef;
                break;
            case UnderControl.Silent:
                coef = actorCache.ActorData.Refdata.silentCoef;
                break;
            case UnderControl.Stun:
                coef = actorCache.ActorData.Refdata.stunCoef;
                break;
            case UnderControl.Tangled:
                coef = actorCache.ActorData.Refdata.tangledCoef;
                break;
            case UnderControl.Hold:
                break;
            case UnderControl.Taunted:
                coef = actorCache.ActorData.Refdata.tauntCoef;
                break;
        }
        isCoefNotValid = coef == -1;  //-1 的时候 免疫相关控制
        if (isCoefNotValid)
        {
            return;
        }
        // Worked numbers: a 2000 ms request with coef 5000 gives 2000 * 0.5 = 1000 ms, which is
        // passed on as 1 second.
        float full_duration = _duration * ((float)coef * 0.0001f);
        // Reapplying an active control only resets its clock to the new duration, which may be
        // shorter than the time left. Enter does not run again, and the new caster and effect id
        // are not used.
        if (HasUnderControl(_effectType))
        {
            UnderControlArray[(int)_effectType].RefreshDuration(full_duration/1000f);
        }
        else
        {
            IUnderControl underControl = CreateNewEffect(_effectType, _castor, _ctrl_effect_id);
            // The slot is filled before Enter runs, so HasUnderControl already reports this type
            // during Enter.
            UnderControlArray[(int)_effectType] = underControl;
            underControl.Enter(full_duration/1000f);
        }
    }

    public void DelUnderControl(UnderControl _effectType)
    {
        if (HasUnderControl(_effectType))
        {
            IUnderControl tempEffect = UnderControlArray[(int)_effectType];
            // Exit runs before the slot is cleared, so during Exit HasUnderControl still sees this
            // control.
            tempEffect.Exit();
            UnderControlArray[(int)_effectType]=null;
        }
    }
    public void DellAllUnderControl()
    {
        // Walks indexes from 1 up to Control_Count; slot 0 is never visited.
        for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
        {
            DelUnderControl((UnderControl)i);
        }
    }
    /// <summary>
    /// 在Actor 逻辑中调用
    /// </summary>
    public void Process()
    {
        // Each active control is either removed, which calls its Exit, or processed. A control
        // that is Over on this frame gets no Process call. Removing during the loop is fine
        // because slots never shift.
        for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
        {
            IUnderControl tempEffect = UnderControlArray[i];
            if (tempEffect != null)
            {
                if (tempEffect.Over)
                {
                    DelUnderControl(tempEffect.EffectType);
                }
                else
                {
                    tempEffect.Process();
                }
            }
        }
    }
    /// <summary>
    /// Actor 是否支持指定输入控制
    /// 如强制释放只能支持 普通攻击，普通技能，大招，组合技。
    /// </summary>
    public bool SuportInputHandler(ICatGameInputHandler _input)
    {
        // Move handlers and any input type not listed are always allowed. Normal attacks follow
        // CanNormalAtk, and the four skill handler kinds follow CanCastSkill.
        bool result = true;
        if (_input is ICatMoveHandler)
        {
            result = true;
        }
        else if (_input is INormalAttackHandler)
        {
            result = CanNormalAtk;
        }
        else if (_input is ISkillHandler || _input is IRageSkillHandler|| _input is ISpecialSkillHandler || _input is ITeamSkillHandler)
        {
            result = CanCastSkill;
        }
        return result;
    }
    public bool CanAcceptMoveInput
    {
        get
        {
            // Off the ground no move input is accepted, whatever controls are active. On the
            // ground every active control must allow it, and the first refusal ends the loop.
            bool result = actorCache.IsGround();
            if (result)
            {
                for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
                {
                    IUnderControl tempEffect = UnderControlArray[i];
                    if (tempEffect != null)
                    {
                        result&=tempEffect.CanAcceptMoveInput;
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
    public bool CanAcceptRotInput
    {
        get
        {
            // Same rule as move input: the actor must be on the ground and every active control
            // must allow rotation.
            bool result = actorCache.IsGround();
            if (result)
            {
                for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
                {
                    IUnderControl tempEffect = UnderControlArray[i];
                    if (tempEffect != null)
                    {
                        result &= tempEffect.CanAcceptRotInput;
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
    public bool CanMove
    {
        get
        {
            // True when no control is active. A single control returning false makes the whole
            // result false.
            bool result = true;
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result &= tempEffect.CanMove;
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
            
    }
    public bool CanNormalAtk
    {
        get
        {
            // Every active control must allow normal attacks; the first refusal ends the loop.
            bool result = true;
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result &= tempEffect.CanNormalAtk;
                    if (!result)
                    {
                        break;
                    }
                 }
                }
            return result;
        }
    }
    public bool CanCastSkill
    {
        get
        {
            // Every active control must allow skills; SpecailSkill and Taunted can still permit
            // them.
            bool result = true;
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result &= tempEffect.CanCastSkill;
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
    //是否接受击中的特效
    public bool IsAcceptHitEffect
    {
        get
        {
            // Any active control that refuses hit effects, such as Frozen or Imprison, makes this
            // false.
            bool result = true;
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result &= tempEffect.IsAcceptHitEffect;
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
    public bool IsStopAnimator
    {
        get
        {
            // Any active effect that stops the animator, such as a freeze, makes this true.
            bool result = false;
            // Unlike the other flags this is an OR, so the first control reporting true ends the
            // loop.
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result |= tempEffect.IsStopAnimator;
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
    public bool CanSwitchCaptain
    {
        get
        {
            // Most controls refuse captain switching; only SpecailSkill and Taunted allow it.
            bool result = true;
            for (int i = 1; i < (int)(UnderControl.Control_Count); i++)
            {
                IUnderControl tempEffect = UnderControlArray[i];
                if (tempEffect != null)
                {
                    result &= tempEffect.CanSwitchCaptain;
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
}
