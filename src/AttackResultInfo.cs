/*
 * Holds the outcome of one attack: the result kind, the hurt and shield amounts, control and hit
 * effects, and lists of buff, dot and shield ids for both target and caster. Clear resets every
 * field so that one instance can be reused.
 */
using System.Collections.Generic;

public class AttackResultInfo
{
    public EAttackResult attackResult;
    public int hurt;
    public int shieldPhyHurt = 0;		//呆睫艮『搓添
    public int shieldMagHurt = 0;		//呆睫耽『搓添
    public int superArmorDamage;
    public UnderControl underControl;
    public EHitEffect hitEffect;
    public float controlDurationSec;
    public int leech;
    public int reflect;
    public bool dead;
    public bool casterDead;
    public List<int> buffIds = new List<int>();
    public List<int> dotIds = new List<int>();
    public List<int> shieldsIds = new List<int>();
    public List<int> enhanceDamageBuffId = new List<int>();
    public List<int> casterBuffIds = new List<int>();
    public List<int> casterDotIds = new List<int>();
    public List<int> casterShieldsIds = new List<int>();

    /// <summary>
    /// Any result other than Failed counts as success, so an instance just after Clear reports
    /// failure.
    /// </summary>
    public bool IsSucceed()
    {
        return attackResult != EAttackResult.Failed;
    }

    public void Clear()
    {
        // Failed is the reset value, so IsSucceed stays false until a caller sets a result.
        attackResult = EAttackResult.Failed;

        hurt = 0;
        shieldPhyHurt = 0;
        shieldMagHurt = 0;
        // The lists are emptied in place rather than replaced, so any reference to them held
        // elsewhere also sees them empty.
        buffIds.Clear();
        dotIds.Clear();
        shieldsIds.Clear();

        superArmorDamage = 0;
        underControl = UnderControl.None;
        hitEffect = EHitEffect.None;
        controlDurationSec = 0f;
        leech = 0;
        reflect = 0;

        enhanceDamageBuffId.Clear();

        casterBuffIds.Clear();
        casterDotIds.Clear();
        casterShieldsIds.Clear();

        dead = false;
        casterDead = false;
    }


}
