/*
 * An AI action that pushes a stand command on every execution and always reports success, keeping
 * the actor in place.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_Idle : AIActionNode
{
    public AIAction_Idle(string _name)
        : base(_name)
    {
    }
    public AIAction_Idle()
        : this("AIAction_Idle")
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
        ActorData.PushAct(ActionCmd.Stand());
        return true;
    }
}
