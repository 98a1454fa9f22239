/*
 * Keeps an ordered list of action nodes and runs them each time it executes, under one of three
 * policies: stop at the first success, stop at the first failure, or run them all. Children are
 * added through AddAction or the IHasChildNode methods, which keep each child's Parent pointing at
 * this node. Before each child runs, this node's ActorData is passed down to it. The node reports
 * success when at least one child succeeded.
 */
using System.Collections.Generic;

/// <summary>
/// 汇总控制节点（可执行多个行为节点）
/// </summary>
public class AIAction_SequenceNode : AIActionNode, IHasChildNode
{
    [UnityEngine.SerializeField]
    public EAIActionSequenceType SequenceType;
    [UnityEngine.SerializeField]
    public List<AIActionNode> ChildActList;

    /// <summary>
    /// Always starts with an empty list; Create fills it through AddAction.
    /// </summary>
    protected AIAction_SequenceNode(string _name, EAIActionSequenceType _type = EAIActionSequenceType.EXECUTE_ALL)
        :base(_name)
	{
        this.SequenceType = _type;
        this.ChildActList = new List<AIActionNode>();
	}
    public AIAction_SequenceNode()
        : this("AIAction_SequenceNode", EAIActionSequenceType.EXECUTE_ALL)
    { }

    public static AIAction_SequenceNode Create(string _name, EAIActionSequenceType _type, params AIActionNode[] _actNodes)
    {
        AIAction_SequenceNode rrr = new AIAction_SequenceNode(_name, _type);
        foreach (AIActionNode child in _actNodes)
        {
            rrr.AddAction(child);
        }
        return rrr;
    }
    public static AIAction_SequenceNode Create(string _name, params AIActionNode[] _actNodes)
    {
        return Create(_name, EAIActionSequenceType.EXECUTE_ALL, _actNodes);
    }
    //====================================
    public override BaseActorAINode Copy()
    {
        // Children are copied in order and reattached through AddAction, so the copy owns new
        // child instances.
        AIAction_SequenceNode copy = new AIAction_SequenceNode(this.NodeName, this.SequenceType);
        for (int i = 0; i < this.ChildActList.Count; i++)
        {
            copy.AddAction(this.ChildActList[i].Copy() as AIActionNode);
        }
        return copy;
    }
    public override void Reset()
    {
        for (int i = 0; i < this.ChildActList.Count; i++)
        {
            ChildActList[i].Reset();
        }
    }

    //====================================
    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        // The tag is ignored; list order alone decides execution order.
        if (_node is AIActionNode)
        {
            return this.AddAction(_node as AIActionNode);
        }
        return false;
    }
    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        if (_node is AIActionNode)
        {
            return this.DelAction(_node as AIActionNode);
        }
        return false;
    }

    public bool AddAction(AIActionNode _node)
    {
        // Null and already-present children are rejected with false, so a node appears at most
        // once.
        if (_node == null || ChildActList.Contains(_node))
        {
            return false;
        }

        _node.Parent = this;
        ChildActList.Add(_node);

        return true;
    }
    public bool DelAction(AIActionNode _node)
    {
        if (_node == null)
        {
            return false;
        }
        // Parent is cleared only when the node was actually in the list.
        bool removed = ChildActList.Remove(_node);
        if (removed)
        {
            _node.Parent = null;
        }
        return removed;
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
        int resultCnt = 0;

        switch (this.SequenceType)
        {
            // Stops at the first child that returns true, so the result is true if any child
            // succeeded.
            case EAIActionSequenceType.BREAK_IF_TRUE:
                for (int i = 0; i < this.ChildActList.Count; i++)
                {
                    AIActionNode act = ChildActList[i];
                    act.ActorData = this.ActorData;

                    if (act.ExecuteAction())
                    {
                        resultCnt++;
                        break;
                    }
                }
                break;
            // Stops at the first failing child, and later children do not run. For example,
            // results true, true, false give resultCnt 2 and a true result. Only a failing first
            // child makes the whole node fail.
            case EAIActionSequenceType.BREAK_IF_FALSE:
                for (int i = 0; i < this.ChildActList.Count; i++)
                {
                    AIActionNode act = ChildActList[i];
                    act.ActorData = this.ActorData;

                    if (act.ExecuteAction())
                    {
                        resultCnt++;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                break;
            // Every child runs, whatever the earlier results.
            case EAIActionSequenceType.EXECUTE_ALL:
                for (int i = 0; i < this.ChildActList.Count; i++)
                {
                    AIActionNode act = ChildActList[i];
                    act.ActorData = this.ActorData;

                    if (act.ExecuteAction())
                    {
                        resultCnt++;
                    }
                }               
                break;
        }

        // An empty list, or a SequenceType this switch does not handle, leaves resultCnt at 0 and
        // yields false.
        return resultCnt > 0;
    }
}
