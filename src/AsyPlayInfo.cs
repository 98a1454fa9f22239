/// <summary>
/// Pairs an ActorInfo with a long InstId and has no behavior.
/// </summary>
public class AsyPlayInfo
{
    public ActorInfo actorinfo;
    public long InstId;
}
