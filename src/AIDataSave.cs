/*
 * A ScriptableObject asset that holds a controller reference and flat save records for AI nodes.
 * Each record stores the node's name and tag, with parent and child links kept as strings.
 * Condition records also keep the negation flag, and controller records add SrcPath.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIDataSave : ScriptableObject
{
    [System.Serializable]
    public class Save_BaseActorAINode
    {
        public string parent;
        public string NodeName;
        public string Tag;
    }
    [System.Serializable]
    public class Save_BranchNode:Save_BaseActorAINode
    {
        public string Condition;
        public string CndSucceedNode;
        public string CndFailedNode;
    }
    [System.Serializable]
    public class Save_Condition : Save_BaseActorAINode
    { 
        public bool Negtive;
    }
    [System.Serializable]
    public class Save_Alive: Save_Condition
    {
    }

    public AIAction_Controller con;

    public Save_BaseActorAINode baseactorAINode;

    public List<Save_BaseActorAINode> aa = new List<Save_BaseActorAINode>();
    
    public class Save_Controller : Save_BranchNode
    {
        public string SrcPath;
    }


}
