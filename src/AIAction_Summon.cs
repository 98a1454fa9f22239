/*
 * Spawns up to Act_SummonCount summons at random walkable points, each axis offset within
 * Act_SummonRange of the actor. It tries at most 65 random points (i from 0 to 64) and counts each
 * walkable one. With Act_SetOwner the summon is created at once; otherwise it is created by a
 * coroutine after Act_DelayTime seconds, or at once when the delay is zero or less. Success means
 * at least one point was used.
 */
using System;
using UnityEngine;


[Serializable]
public class AIAction_Summon : AIActionNode
{
    [SerializeField]
    public int Act_SummonID;
    [SerializeField]
    public float Act_DelayTime;
    [SerializeField]
    public bool Act_SetOwner = true;
    [SerializeField]
    public int Act_SummonCount = 1;
    [SerializeField]
    public float Act_SummonRange = 10f;


    public AIAction_Summon(string _name, int _summonId, int _summonCount = 1, float _summonRange = 10f, float _delayTime = 2f, bool _isSetOwner = true)
        : base(_name)
    {
        Act_SummonID = _summonId;
        Act_SummonCount = _summonCount;
        Act_SummonRange = _summonRange;
        Act_SetOwner = _isSetOwner;
        Act_DelayTime = _delayTime;
    }
    public AIAction_Summon(int _summonId, int _summonCount = 1, float _summonRange = 10f, float _delayTime = 2f, bool _isSetOwner = true)
        : this("AIAction_Summon", _summonId, _summonCount, _summonRange, _delayTime, _isSetOwner)
    { }
    public AIAction_Summon()
        : this(0, 1, 10f, 2f, true)
    {
    }

    protected void CreateSummon(Vector3 _pos)
    {
        DungeonStage tStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null != tStage)
        {
            // The summon is created only while a dungeon stage exists, with -1 as the third
            // argument, where the owned path passes 0.
            ActorObj.ActorData.SummonMgr.CreateSummonInfo(Act_SummonID, _pos, -1f);
        }
    }


    protected System.Collections.IEnumerator CO_CreateSummon(Vector3 _pos)
    {
        // The wait runs on scaled game time through WaitForSeconds.
        yield return new WaitForSeconds(Act_DelayTime);
        CreateSummon(_pos);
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

        int count = 0;


        for (int i = 0; i <= 64; i++)
        {
            Vector3 tPos = ActorData.Position + new Vector3(UnityEngine.Random.Range(-Act_SummonRange, Act_SummonRange), 0.0f, UnityEngine.Random.Range(-Act_SummonRange, Act_SummonRange));
            if (ActorData.Actor.IsActorCanMove(tPos))
            {
                if (Act_SetOwner)
                {
                    ActorData.SummonMgr.CreateSummonInfo(Act_SummonID, tPos, 0);
                }
                else
                {

                    // A dead actor stops the loop at once and fails, even if summons were already
                    // counted.
                    if (ActorObj.ActorData.IsDead())
                    {
                        return false;
                    }
                    if (Act_DelayTime > 0)
                    {
                        CoDelegator.Coroutine(CO_CreateSummon(tPos));
                    }
                    else
                    {
                        CreateSummon(tPos);
                    }
                }
                ++count;
            }

            if (count >= Act_SummonCount)
            {
                break;
            }
        }

        return count > 0;
    }
}
