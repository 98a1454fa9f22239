/*
 * Defines the node hierarchy. BaseActorAINode carries the name, tag, parent link and actor
 * binding. AIConditionNode wraps DoCheckCondition with a null-actor guard, current-node tracking
 * and negation. AIActionNode wraps DoExecuteAction with enter and completed hooks and a body-state
 * gate. Subclasses implement only the Do methods. Parents must assign ActorData before calling
 * CheckCondition or ExecuteAction, since both return false when no actor is bound.
 */
using System;
using UnityEngine;

//=====【BaseActorAINode】================
public abstract class BaseActorAINode
{
    [NonSerialized]
    private ActorInfo actorData;
    [NonSerialized]
    private Actor actorObj;

    [UnityEngine.SerializeField]
    public string NodeName;
    [UnityEngine.SerializeField]
    public string Tag;

    [NonSerialized]
    private BaseActorAINode parent;

    [SerializeField, HideInInspector]
    public string __ClassTypeName__;
	
    //====================================
    public BaseActorAINode(string _name)
    {
        this.NodeName = _name;
        this.Tag = string.Empty;

        // ToString, unless overridden, gives the full name of the runtime subclass, because this
        // constructor runs on the derived instance.
        __ClassTypeName__ = this.ToString();
    }
    public BaseActorAINode()
        : this(string.Empty)
    { }

    public ActorInfo ActorData
    {
        get { return this.actorData; }
        // Setting the data also caches its Actor, so ActorObj follows ActorData and is null
        // whenever ActorData is null.
        set
        {
            this.actorData = value;
            if(this.actorData != null)
            {
                this.actorObj = this.ActorData.Actor;
            }
            else
            {
                this.actorObj = null;
            }
        }
    }

    public Actor ActorObj
    {
        get { return this.actorObj; }
    }

    public BaseActorAINode Parent
    {
        get{ return this.parent; }
        set{ this.parent = value; }
    }

    public abstract void Reset();

    /// <summary>
    /// The reflection copy used by nodes without their own Copy. A new instance comes from the
    /// public parameterless constructor. Public and protected instance fields without NonSerialized
    /// are then copied by reference, skipping null values so constructor defaults stay. Private
    /// fields, including Parent and the actor binding, are not copied.
    /// </summary>
    public virtual BaseActorAINode Copy()
    {
        Type type = this.GetType();
        BaseActorAINode copy = Activator.CreateInstance(type) as BaseActorAINode;

        System.Reflection.FieldInfo[] infos = type.GetFields(
            System.Reflection.BindingFlags.FlattenHierarchy 
            | System.Reflection.BindingFlags.NonPublic 
            | System.Reflection.BindingFlags.Public 
            | System.Reflection.BindingFlags.Instance);

        System.Reflection.FieldInfo info;
        object value;

        for (int i = 0; i < infos.Length; ++i)
        {
            info = infos[i];
            if (info.IsNotSerialized || info.IsPrivate)
            {
                continue;
            }

            value = info.GetValue(this);
            if (value != null)
            {
                info.SetValue(copy, value);
            }
        }
        return copy;
    }
}
//********************************************************************
public abstract class AIConditionNode : BaseActorAINode
{
    [UnityEngine.SerializeField]
    public bool Negtive;

    public AIConditionNode(string _name, bool _negtive = false)
        : base(_name)
    {
        this.Negtive = _negtive;
    }

    public override void Reset()
    {
        //NOOP
    }

    public bool CheckCondition()
    {
        // Returns false without evaluating when no actor is bound, whatever Negtive says.
        // Otherwise the node records itself as the AI's current condition before evaluating.
        if(this.ActorObj == null )
        {
            CatDebugger.LogError(string.Format("AIConditionNode.CheckCondition: {0}, actor is null!", this.NodeName));
            return false;
        }

        ActorData.Actor.AI.CurConditionNode = this;

        // Negation is applied here, so subclasses never handle Negtive themselves.
        if (Negtive)
        {
            return !DoCheckCondition();
        }
        else
        {
            return DoCheckCondition();
        }
    }
    
    protected abstract bool DoCheckCondition();
}
//********************************************************************
public abstract class AIActionNode : BaseActorAINode
{
    public AIActionNode(string _name)
        : base(_name)
    { }

    public override void Reset()
    {
        //NOOP
    }

    public bool ExecuteAction()
    {
        // Returns false when no actor is bound.
        if(this.ActorObj == null)
        {
            CatDebugger.LogError(string.Format("AIActionNode.ExecuteAction: {0}, actor is null!", this.NodeName));
            return false;
        }

        // When control moves to a different action node, the previous node gets its completed hook
        // and the new node gets its enter hook.
        if (ActorData.Actor.AI.CurActionNode != null && !object.ReferenceEquals(ActorData.Actor.AI.CurActionNode, this))
        {
            ActorData.Actor.AI.CurActionNode.DoExecuteActionCompleted();
            this.DoExecuteEnter();
        }

        // The node becomes current before the body-state check, so it counts as current even when
        // the action is then refused. On the very first action there is no previous node, and
        // neither hook runs.
        ActorData.Actor.AI.CurActionNode = this;

        // Only the Normal and Combined body states let the action run.
        if (ActorObj.ActorState != EActorBodyState.Normal && ActorObj.ActorState != EActorBodyState.Combined)
        {
            return false;
        }

        return DoExecuteAction();
    }


    protected abstract bool DoExecuteEnter();
    protected abstract bool DoExecuteAction();
    protected abstract bool DoExecuteActionCompleted();
}
