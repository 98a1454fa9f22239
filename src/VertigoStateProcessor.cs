/// <summary>
/// 眩晕状态
/// </summary>
public class VertigoStateProcessor : AttackedDealProcessorBase
{

    #region AnimatorState
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {

    }

    public override void DoAction(AnimatorState _state)
    {

    }

    /// <summary>
    /// Only exit has behaviour here, and it is handed to the base processor. Entry, per-frame
    /// action and hit presentation add nothing.
    /// </summary>
    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoExit(_enter, _exit);
    }

    #endregion

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {

    }
}
