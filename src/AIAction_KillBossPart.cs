/// <summary>
/// An AI action node that calls PartActorDead and succeeds only when the actor is a CombinedActor
/// that is currently Assembled; any other actor gets false.
/// </summary>
[System.Serializable]
public class AIAction_KillBossPart : AIActionNode
{
    public AIAction_KillBossPart() : base("AIAction_KillBossPart")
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
        if (ActorObj is CombinedActor)
        {
            CombinedActor cmdAct = (CombinedActor)ActorObj;
            if (cmdAct.Assembled)
            {
                cmdAct.PartActorDead();
                return true;
            }
        }
        return false;
    }
}
