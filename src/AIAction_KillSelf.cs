/*
 * An AI action that kills its own actor by setting its hit points to zero, and reports success
 * even when no actor data is attached.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_KillSelf : AIActionNode
{
    public AIAction_KillSelf(string _name)
        : base(_name)
    {
    }
    public AIAction_KillSelf()
        : this("AIAction_KillSelf")
    {
    }

    protected override bool DoExecuteEnter()
    {
        return true;
    }
    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }
    protected override bool DoExecuteAction()
    {
        if (ActorData != null)
        {
            ActorData.Properties.Hp.Value = 0;
        }
        return true;
    }
}
