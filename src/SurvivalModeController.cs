/*
 * Ends a survival stage after a fixed time. Once Init supplies the stage's OverTime, Update adds
 * frame time and sends DungeonPass a single time when the total reaches it.
 */
using UnityEngine;

public class SurvivalModeController : MonoBehaviour 
{
    private bool __isInitialized = false;

    private bool isOver;
    private float curTime;
    private float overTime;

    public void Init(StageData _stageData)
    {
        __isInitialized = true;
        isOver = false;
        overTime = _stageData.OverTime;
    }

    void OnDestroy()
    {
       
    }

    void Update()
    {
        if (!__isInitialized || isOver)
        {
            return;
        }
        curTime += Time.deltaTime;
        if (curTime >= overTime)
        {
            MsgSender.SendMsg(SendType.DungeonPass);
            isOver = true;
        }
    }
}
