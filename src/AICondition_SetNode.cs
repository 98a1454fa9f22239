/*
 * Combines its child conditions with AND or OR, stopping at the first child that decides the
 * result. Children are kept in a list and get this node as Parent. Each check hands this node's
 * ActorData to every child it evaluates. Negtive on this node is applied by the inherited
 * CheckCondition wrapper around DoCheckCondition.
 */
using System.Collections.Generic;

/// <summary>
/// 汇总条件节点（可包含多个条件，多个条件之间进行或与运营）
/// </summary>
public class AICondition_SetNode : AIConditionNode, IHasChildNode
{
    [UnityEngine.SerializeField]
    public EAIConditionType ContionType;
    [UnityEngine.SerializeField]
    protected List<AIConditionNode> ChildCndList;

    protected AICondition_SetNode(string _name, EAIConditionType _type = EAIConditionType.AND, bool _negtive = false)
        :base(_name, _negtive)
    {
        this.ContionType = _type;
        this.ChildCndList = new List<AIConditionNode>();
    }
    public AICondition_SetNode()
        :this("AICondition_SetNode", EAIConditionType.AND, false)
    { }

    /// <summary>
    /// All Create overloads end in the four-argument form. Null or duplicate entries in the array
    /// are dropped by AddCondition.
    /// </summary>
    public static AICondition_SetNode Create(string _name, EAIConditionType _type, params AIConditionNode[] _cndNodes)
    {
        return Create(_name, _type, false, _cndNodes);
    }
    public static AICondition_SetNode Create(string _name, params AIConditionNode[] _cndNodes)
    {
        return Create(_name, EAIConditionType.AND, false, _cndNodes);
    }
    public static AICondition_SetNode Create(string _name, EAIConditionType _type, bool _negtive, params AIConditionNode[] _cndNodes)
    {
        AICondition_SetNode setNode = new AICondition_SetNode(_name, _type, _negtive);
        foreach (AIConditionNode child in _cndNodes)
        {
            setNode.AddCondition(child);
        }
        return setNode;
    }
    //=================================
    public override BaseActorAINode Copy()
    {
        // Copies the name, type and negation, then deep-copies the children in order, so the copy
        // shares no child instances.
        AICondition_SetNode copy = new AICondition_SetNode(this.NodeName, this.ContionType, this.Negtive);
        for (int i = 0; i < this.ChildCndList.Count; i++)
        {
            copy.AddCondition(this.ChildCndList[i].Copy() as AIConditionNode);
        }

        return copy;
    }
    public override void Reset()
    {
        for (int i = 0; i < this.ChildCndList.Count; i++)
        {
            ChildCndList[i].Reset();
        }
    }

    //***********************************
    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        // The tag is ignored; list order decides evaluation order.
        if (_node is AIConditionNode)
        {
            return this.AddCondition(_node as AIConditionNode);
        }
        return false;
    }
    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        if (_node is AIConditionNode)
        {
            return this.DelCondition(_node as AIConditionNode);
        }
        return false;
    }

    public bool AddCondition(AIConditionNode _node)
    {
        if (_node == null || ChildCndList.Contains(_node))
        {
            return false;
        }

        _node.Parent = this;
        ChildCndList.Add(_node);

        return true;
    }
    public bool DelCondition(AIConditionNode _node)
    {
        if (_node == null)
        {
            return false;
        }
        bool removed = ChildCndList.Remove(_node);
        if (removed)
        {
            _node.Parent = null;
        }
        return removed;
    }

    protected override bool DoCheckCondition()
    {
        // AND returns false at the first failing child, so later children are not evaluated. An
        // empty list yields true.
        if (this.ContionType == EAIConditionType.AND)
        {
            for (int i = 0; i < this.ChildCndList.Count; i++)
            {
                AIConditionNode cnd = this.ChildCndList[i];

                cnd.ActorData = this.ActorData;
                if (!cnd.CheckCondition())
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            // Any type other than AND is evaluated as OR.
            for (int i = 0; i < this.ChildCndList.Count; i++)
            {
                AIConditionNode cnd = this.ChildCndList[i];
                cnd.ActorData = this.ActorData;
                if (cnd.CheckCondition())
                {
                    return true;
                }
            }
            // Reached only when no child passed. An empty OR counts as true; a non-empty one whose
            // children all failed gives false.
            return this.ChildCndList.Count == 0;
        }
    }
}
