/*
 * An AI action node that leads the actor through the stage's MonsterNavigationPath groups, one
 * group at a time. For each group it picks a random point, tracks toward it, and moves to the next
 * group once the point is reached. After the last group it stops pathfinding, plays an effect and
 * sets IsFinish. It then counts FinishTime down and removes the actor. The node never reports
 * success.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_Trial : AIActionNode
{
    [SerializeField]
    DungeonStage stage;
    /// <summary>
    /// Fixed position the actor is moved to just before DeadBySelf when the finish countdown runs
    /// out.
    /// </summary>
    Vector3 portal = new Vector3(10000f, 0f, 10000f);
    public AIAction_Trial(string _name) : base(_name)
    {
    }

    public AIAction_Trial() : this("AIAction_Trial")
    {
    }

    protected override bool DoExecuteEnter()
    {
        // Marked finished so the first DoExecuteAction call issues a tracking request toward the
        // first chosen point.
        ActorObj.PathFindingAI.IsPathFindingFinished = true;
        return true;
    }

    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }

    protected override bool DoExecuteAction()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (ActorObj.AI.IsFinish)
        {
            if (ActorObj.AI.FinishTime>0)
            {
                // Each call subtracts the frame time plus 0.2, so a FinishTime of 1.0 at 60 fps
                // runs out after about five calls.
                ActorObj.AI.FinishTime -= Time.deltaTime + 0.2f;
                if (ActorObj.AI.FinishTime < 0)
                {
                    ActorObj.Position = portal;
                    ActorObj.ActorData.DeadBySelf();
                }
            }
            return  false;
        }
        // A point is chosen only once per group; IsTrialInit stays true until that point is
        // reached, then clears so the next group gets a point.
        if (ActorObj.AI.CurTrialIndex < stage.MonsterNavigationPath.Count&&!ActorObj.AI.IsTrialInit)
        {
            ActorObj.AI.Trialpos = stage.MonsterNavigationPath[ActorObj.AI.CurTrialIndex][Random.Range(0, stage.MonsterNavigationPath[ActorObj.AI.CurTrialIndex].Count - 1)];
            if (PF.MovingObject.GetPointInPolygonIndex(ActorObj.AI.Trialpos)==-1)
            {
                CatDebugger.Log("点不在多边形内");
            }
            ActorObj.AI.IsTrialInit = true;
        }

        float sqrtrialPo = Vector3.SqrMagnitude(ActorObj.AI.Trialpos - ActorObj.Position);

        if (ActorObj.AI.CurTrialIndex == stage.MonsterNavigationPath.Count - 1)
        {
            ActorObj.AI.TrialDis = 2;
        }

        // The squared distance to the point is checked against the actor radius plus TrialDis,
        // which is forced to 2 for the last group.
        if (sqrtrialPo <= (ActorObj.GetRadius() + ActorObj.AI.TrialDis)&& ActorObj.AI.IsTrialInit)
        {
            ActorObj.AI.IsTrialInit = false;
            ActorObj.AI.CurTrialIndex++;
            if (ActorObj.AI.CurTrialIndex == stage.MonsterNavigationPath.Count)
            {
                ActorObj.PathFindingAI.Stop();
                Singleton<SFXPlay>.Instance.Play(ActorObj.gameObject, "E_Getway_2", new Vector3(0f, ActorObj.GetHeight(), 0f), ActorObj.transform.localScale.y, true);
                ActorObj.AI.IsFinish = true;
            }
        }
        else
        {
            if (ActorObj.PathFindingAI.IsPathFindingFinished)
            {
                ActorObj.TrackingTargetPosition(ActorObj.AI.Trialpos);
            }
        }
        return false;
    }

}
