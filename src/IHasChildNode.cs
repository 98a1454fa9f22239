/// <summary>
/// Adds or removes a child AI node under a tag, returning a bool.
/// </summary>
public interface IHasChildNode
{
    bool AddChildNode(BaseActorAINode _node, string _tag);
    bool DelChildNode(BaseActorAINode _node, string _tag);
}
