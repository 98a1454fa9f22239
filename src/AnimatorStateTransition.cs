/*
 * Transition whose check fires once when trigger is set, clearing the flag. Otherwise it asks the
 * guard given to when, and with no guard it never fires.
 */
using System;

public class AnimatorStateTransition : fsm.Transition
{
    public bool trigger;
    private Func<bool> onDoCheck;

    public AnimatorStateTransition()
    {
        onCheck = OnCheck;
    }

    public AnimatorStateTransition when(Func<bool> _onCheck = null)
    {
        onDoCheck = _onCheck;
        return this;
    }

    private bool OnCheck()
    {
        if (trigger)
        {
            trigger = false;
            return true;
        }
        return onDoCheck != null && onDoCheck();
    }
}
