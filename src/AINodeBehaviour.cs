/// <summary>
/// Component that holds an AI node. SetAiNode also caches the node's ActorObj at call time, so
/// later changes to the node's actor do not reach the actor property.
/// </summary>
public class AiNodeBehaviour : UnityEngine.MonoBehaviour
{
    public AiNodeBehaviour()
    { }

    public BaseActorAINode aiNode
    {
        get;
        set;
    }

    public Actor actor
    {
        get;
        private set;
    }

    public void SetAiNode(BaseActorAINode _aiNode)
    {
        this.aiNode = _aiNode;
        actor = _aiNode.ActorObj;    
    }
}
