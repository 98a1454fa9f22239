/// <summary>
/// An actor driven by an AI tree: the tree named by the actor's AI key runs each time the AI
/// triggers.
/// </summary>
public class ControledActorAI : ActorAI
{
    public AIAction_Controller AiCtrl;

    /// <summary>
    /// Loads the tree of the actor's AI key; an actor without one keeps no tree and stands still.
    /// </summary>
    public virtual void InitAICtrl()
    {
        if (ActorData == null || string.IsNullOrEmpty(ActorData.Refdata.AiKey))
        {
            return;
        }
        AIAction_Controller.LoadFromCostomRefData(Actor, RefAI.GetRefData(ActorData.Refdata.AiKey));
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (AiCtrl == null)
        {
            InitAICtrl();
        }
    }

    // A pooled actor may start before it is given its data: its tree is then loaded the first
    // time its AI triggers.
    protected override void OnAITrriger(float deltaTime)
    {
        if (ActorData == null || ActorData.IsDead())
        {
            return;
        }
        if (AiCtrl == null)
        {
            InitAICtrl();
        }
        if (AiCtrl == null)
        {
            return;
        }
        AiCtrl.ActorData = ActorData;
        AiCtrl.ExecuteAction();
    }
}
