/*
 * An AI action node that, on each execution, queues a command to move the actor away from the AI's
 * stored FaromPos. The distance uses Radius and the actor's own radius, and the node always
 * reports success.
 */
using UnityEngine;
[System.Serializable]
public class AIAction_FarFrom : AIActionNode
{
    [SerializeField]
    public float Cnd_Interval;
    [SerializeField]
    public int Radius;
    public AIAction_FarFrom() : base("AIAction_FarFrom")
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
        ActionCmd cmd= ActionCmd.FarmFrom(ActorObj.AI.FaromPos, ActorObj.ActorRadius, Radius);
        cmd.waitForFinish = true;
        ActorObj.PushAct(cmd);
        return true;
    }
}
