/*
 * Fails the dungeon once the stage's OverTime has elapsed after Init, sending DungeonFail a single
 * time; an OverTime of zero or less disables the timer. Update does nothing before Init.
 */
using UnityEngine;

public class RescueModeController : MonoBehaviour
{
    private bool isInit;
    private bool isOver;
    private ActorInfo actorInfo1;
    private ActorInfo actorInfo2;

    private float overTime;

    private float curTime;

	public void Init(ActorInfo _actorInfo1,ActorInfo _actorInfo2,ActorInfo _player1,ActorInfo _player2,StageData _data)
    {
        isInit=true;
        isOver=false;
        actorInfo1=_actorInfo1;
        actorInfo2=_actorInfo2;
        overTime=_data.OverTime;
        curTime=0f;
        
    }

	void Update () 
    {
        if(!isInit||isOver)
        {
            return;
        }
        if(actorInfo1!=null&&actorInfo1.IsDead())
        {
            
        }
        if(actorInfo2!=null&&actorInfo2.IsDead())
        {
           
        }

        // Example: with OverTime 90, the dungeon fails on the first frame where accumulated time
        // reaches 90 seconds, and isOver stops any repeat.
        if(overTime>0)
        {
            curTime+=Time.deltaTime;
            if(curTime >=overTime)
            {
                MsgSender.SendMsg(SendType.DungeonFail);
                isOver=true;
            }
        }
        
	}

}
