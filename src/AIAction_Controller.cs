/// <summary>
/// 根节点
/// </summary>
public class AIAction_Controller : AIAction_BranchNode
{

    /// <summary>
    /// Set from RefAI.Mark when the controller is loaded through LoadFromCostomRefData.
    /// </summary>
    public string SrcPath;
    /// <summary>
    /// Binds the actor data at construction. The base constructor leaves the condition and both
    /// branches empty.
    /// </summary>
    public AIAction_Controller(ActorInfo _owner, string _srcPath)
        :base("AIAction_Controller")
	{
        this.ActorData = _owner;
        this.SrcPath = _srcPath; 
	}
    public AIAction_Controller(ActorInfo _owner)
        :this(_owner, string.Empty)
    { }
    public AIAction_Controller()
        :this(null)
    { } 
    //============ [AIAction_BranchNode] ============
    public override BaseActorAINode Copy()
    {
        // The copy is rebuilt through the parameterless constructor, so it has no ActorData and an
        // empty SrcPath. Only the three children are deep-copied and reattached.
        AIAction_Controller copy = new AIAction_Controller();
        copy.SetCondition(this.Condition == null ? null : this.Condition.Copy() as AIConditionNode);
        copy.SetAction(this.CndSucceedNode == null ? null : this.CndSucceedNode.Copy() as AIActionNode, true);
        copy.SetAction(this.CndFailedNode == null ? null : this.CndFailedNode.Copy() as AIActionNode, false);
        return copy;
    }
    //==================================================
	
    public static AIAction_Controller LoadFromFile(Actor _actor, string _filePath)
    {
        // Any exception here is logged and turns into a null return. That includes a null result
        // from the helper or a missing ControledActorAI component, since both fail on the next
        // member access.
        try
        {
            AIAction_Controller aiCtrl = AiNodeHelper.LoadFromFile(_filePath);
            aiCtrl.ActorData = _actor.ActorData;

            // The loaded tree is stored on the actor's ControledActorAI component as AiCtrl.
            ControledActorAI cas = _actor.GetComponent<ControledActorAI>();
            cas.AiCtrl = aiCtrl;
            return aiCtrl;
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("LoadFromFile: could not load from file at '" + _filePath + "'\n" + e);
            return null;
        }
    }

    public static AIAction_Controller LoadFromCostomRefData(Actor _actor, RefAI _refData)
    {
        if (_refData == null)
        {
            return null;
        }
        
        string prefabPath = _refData.Key;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            if (_actor.ActorType == EActorType.Mob || _actor.ActorType == EActorType.Elite)
            {
                if (Singleton<DungeonMgr>.Instance.CurrenCompleteType != CompleteType.DefenceMode)
                {
                }
            }
        }else if( Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            // Async battles load a separate asset: a Key of "orc" becomes "orc_pvp".
            prefabPath += "_pvp";
        }

        // The as-cast yields null when the prefab holds another node type. In that case nothing is
        // assigned and null is returned.
        AIAction_Controller aaCtrl = AiNodeHelper.LoadFromPrefab(prefabPath) as AIAction_Controller;
        if (aaCtrl != null)
        {
            aaCtrl.SrcPath = _refData.Mark;
            aaCtrl.ActorData = _actor.ActorData; 

            ControledActorAI cas = _actor.GetComponent<ControledActorAI>();
            cas.AiCtrl = aaCtrl;
        }

        return aaCtrl;
    }
}
