/// <summary>
/// 分支控制节点，根据条件结果判断执行不同行为节点
/// </summary>
public class AIAction_BranchNode : AIActionNode, IHasChildNode
{
    /// <summary>
    /// Decides which branch runs. While it is null, CheckCondition reports a pass, so the success
    /// branch runs.
    /// </summary>
    [UnityEngine.SerializeField]
    public AIConditionNode Condition = null;
    [UnityEngine.SerializeField]
    public AIActionNode CndSucceedNode = null;
    [UnityEngine.SerializeField]
    public AIActionNode CndFailedNode = null;

    /// <summary>
    /// The initial children go through SetCondition and SetAction rather than straight into the
    /// fields. That way each one gets this node as Parent, and each action gets its branch tag.
    /// </summary>
    protected AIAction_BranchNode(string name, AIConditionNode _cndNode = null, AIActionNode _sucNode = null, AIActionNode _failNode = null)
        :base(name)
	{
        this.SetCondition(_cndNode);
        this.SetAction(_sucNode, true);
        this.SetAction(_failNode, false);
	}

    public AIAction_BranchNode()
        :this("AIAction_BranchNode", null, null, null)
    { }

    public static AIAction_BranchNode Create(
        string _name, 
        AIConditionNode _cndNode = null, AIActionNode _sucNode = null, AIActionNode _failNode = null)
    {
        return new AIAction_BranchNode(_name, _cndNode, _sucNode, _failNode);
    }

    //============
    public override BaseActorAINode Copy()
    {
        // Makes a deep copy: each present child is copied through its own Copy and reattached by
        // the constructor. The copy keeps the name but not the Tag, Parent or ActorData.
        return new AIAction_BranchNode(
            this.NodeName,
            this.Condition == null ? null : this.Condition.Copy() as AIConditionNode,
            this.CndSucceedNode == null ? null : this.CndSucceedNode.Copy() as AIActionNode,
            this.CndFailedNode == null ? null : this.CndFailedNode.Copy() as AIActionNode);
    }

    public override void Reset()
    {
        if (this.Condition != null)
        {
            this.Condition.Reset();
        }
        if (this.CndSucceedNode != null)
        {
            this.CndSucceedNode.Reset();
        }
        if (this.CndFailedNode != null)
        {
            this.CndFailedNode.Reset();
        }
    }

    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        if(_node is AIConditionNode)
        {
            return this.SetCondition(_node as AIConditionNode);
        }
        else if (_node is AIActionNode)
        {
            // Action nodes are routed by tag text, ignoring case. "Fail", "<false>" or "cndFALSE"
            // go to the failure slot; anything else, including an empty tag, goes to the success
            // slot. The "<false>" tag that SetAction writes therefore routes back to the same
            // slot.
            if(_tag.ToLower().Contains("false") || _tag.ToLower().Contains("fail"))
            {
                return this.SetAction(_node as AIActionNode, false);
            }
            else
            {
                return this.SetAction(_node as AIActionNode, true);
            }
        }
        return false;
    }

    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        if (_node is AIConditionNode)
        {
            return this.SetCondition(null);
        }
        else if (_node is AIActionNode)
        {
            // The node argument only picks which slot to clear. The slot is emptied whatever node
            // it holds, and the result is true.
            if (_tag.ToLower().Contains("false") || _tag.ToLower().Contains("fail"))
            {
                return this.SetAction(null, false);
            }
            else
            {
                return this.SetAction(null, true);
            }
        }
        return false;
    }

    public bool SetCondition(AIConditionNode _node)
    {
        // The outgoing condition is detached first so it no longer points here. Passing null
        // simply empties the slot.
        if(this.Condition != null)
        {
            this.Condition.Parent = null;
        }
        this.Condition = _node;
        if(this.Condition != null)
        {
            this.Condition.Parent = this;
        }

        return true;
    }

    public virtual bool CheckCondition()
    {
        bool passed = true;
        if (this.Condition != null)
        {
            // The condition is bound to this node's actor on every check, because CheckCondition
            // returns false when no actor is bound.
            this.Condition.ActorData = this.ActorData;
            passed = this.Condition.CheckCondition();
        }
        return passed;
    }

    public bool SetAction(AIActionNode _node, bool _addToConditionTrue = true)
    {
        if (_addToConditionTrue)
        {
            if (this.CndSucceedNode != null)
            {
                this.CndSucceedNode.Parent = null;
            }
            this.CndSucceedNode = _node;
            if (this.CndSucceedNode != null)
            {
                this.CndSucceedNode.Parent = this;
                this.CndSucceedNode.Tag = "<true>";
            }
        }
        else
        {
            if (this.CndFailedNode != null)
            {
                this.CndFailedNode.Parent = null;
            }
            this.CndFailedNode = _node;
            if (this.CndFailedNode != null)
            {
                this.CndFailedNode.Parent = this;
                this.CndFailedNode.Tag = "<false>";
            }
        }

        return true;
    }

    //=================================
    protected override bool DoExecuteEnter()
    {
        // The enter and completed hooks do nothing here; only DoExecuteAction does work.
        return true;
    }

    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }

    protected override bool DoExecuteAction()
    {
        bool conditionRst = this.CheckCondition();

        // If the condition fails and CndFailedNode is null, nothing runs and the node still
        // reports true. Otherwise the result is the chosen child's ExecuteAction.
        AIActionNode nextNode = conditionRst ? this.CndSucceedNode : this.CndFailedNode;
        bool resultAction = true;
        if (nextNode != null)
        {
            nextNode.ActorData = this.ActorData;
            resultAction = nextNode.ExecuteAction();
        }

        return resultAction;
    }
}
