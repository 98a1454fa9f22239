/*
 * Watches the actors to be defended and ends the stage in failure. Init copies the targets and
 * starts monitoring. Update adds up elapsed time and fails the stage once OverTime is reached. It
 * also removes dead targets with a tower-death message each and posts HP warning tips. When no
 * targets remain it shows a tip, waits 2 seconds and sends DungeonFail. isOver stops all later
 * processing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefendModeController : MonoBehaviour
{
    private bool __isInitialized = false;

    private List<ActorInfo> DefendMode_targetList = new List<ActorInfo>();
    /// <summary>
    /// Shared by every target and removed once used, so each threshold fires once per stage, not
    /// once per target.
    /// </summary>
    private List<float> hpTipValue = new List<float>() { 0.5f, 0.3f, 0.1f};

    private bool isOver;

	private StageData StageData;
    private float curTime = 0;
    public void Init(List<ActorInfo> targetList, StageData _stageData)
    {
        __isInitialized = true;
		this.StageData = _stageData;
        for (int i = 0; i < targetList.Count; i++)
        {
            DefendMode_targetList.Add(targetList[i]);
            targetList[i].Actor.ShowModel(true, false);
        }
        isOver = false;
    }

    void OnDestroy()
    {
        DefendMode_targetList.Clear();
    }

    void Update()
    {
        if (__isInitialized == false || isOver == true)
        {
            return;
        }


		curTime +=Time.deltaTime;
		// An OverTime of 0 or less turns off the time limit.
		if(this.StageData.OverTime > 0 && this.curTime >= this.StageData.OverTime)
		{
			MsgSender.SendMsg(SendType.DungeonFail);
			isOver = true;
			return;
		}

		for (int i = DefendMode_targetList.Count - 1; i >= 0; i--)
        {
            if (DefendMode_targetList[i].IsDead())
            {
                DefendMode_targetList.Remove(DefendMode_targetList[i]);
                MsgSender.SendMsg(SendType.DefendTowerDeath);
                continue;
            }

            // For example, 300 HP of 1000 gives 0.3, which first matches 0.5. The 0.3 tip then
            // follows on the next frame, because each frame breaks after one tip.
            float curHpValue = (float)DefendMode_targetList[i].Properties.Hp.Value / (float)DefendMode_targetList[i].Properties.MaxHp.Value;
            for (int j = 0; j < hpTipValue.Count; ++j)
            {
                if (curHpValue <= hpTipValue[j])
                {
                    MsgSender.SendMsg(SendType.DungeonStageMessageTip, string.Format(GameMessage.GetLang("StageTips03"), GameMessage.GetLang(DefendMode_targetList[i].Refdata.Name), (int)(hpTipValue[j] * 100)));
                    hpTipValue.Remove(hpTipValue[j]);
                    break;
                }
            }

        }

        // Checked after removal, so the frame that loses the last target starts the failure
        // coroutine.
        if (DefendMode_targetList.Count == 0)
        {
            StartCoroutine(WaitingAndSendMsg());
            isOver = true;
            return;
        }
    }

    IEnumerator WaitingAndSendMsg()
    {
        MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips01"));
        yield return new WaitForSeconds(2f);
        MsgSender.SendMsg(SendType.DungeonFail);
    }
}
