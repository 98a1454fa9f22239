using UnityEngine;

 [System.Serializable]
 public class AIAction_NpcGetAway : AIActionNode
 {
    DungeonStage stage;
    public AIAction_NpcGetAway() : base("AIAction_NpcGetAway")
     {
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
         stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        Vector3 playerposition = stage.StageData.playerPosition;
        ActorObj.IsProtecting = true;
        // Within 2 units counts as arrived; otherwise a stand-tracking command with a 1.5
        // tolerance is pushed again.
        if (ActorObj.IsArrivePosition(playerposition, 2))
        {
            ActorObj.gameObject.SetActive(false);
            ActorObj.ActorData.DeadBySelf();
            return true;
        }
        else
        {
            return ActorObj.PushAct(ActionCmd.TrackingPositionStand(playerposition, 1.5f));
        }
    }
 }
