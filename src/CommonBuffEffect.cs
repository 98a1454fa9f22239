/*
 * Buff effect whose add and reset push its BuffId and Caster into the parent's BuffMgr, and whose
 * removal clears the effect by its group id rather than its BuffId.
 */
using UnityEngine;

public class CommonBuffEffect : BuffEffect
{
    public CommonBuffEffect(RefBuffInfo _refData)
        : base(_refData)
    {
    }
    protected override void OnAddEffect()
    {
        base.OnAddEffect();
        Parent.BuffMgr.ApplyBuffEffect(BuffId, Caster);
    }
    protected override void OnEffect()
    {
        base.OnEffect();
    }
    protected override void OnDelEffect()
    {
        base.OnDelEffect();
        Parent.BuffMgr.DelBuffEffect(refdata.GroupId);
    }
    protected override void OnReset(int buffId)
    {
        base.OnReset(buffId);
        Parent.BuffMgr.ApplyBuffEffect(BuffId, Caster);
    }
}
