/*
 * Lets a clicked hero model in the novice stage be selected. When the current stage is a
 * NoviceStage whose camera is not moving, it records the hero id and sends a select-hero message.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NoviceActorCtrl : MonoBehaviour, IPointerClickHandler
{
    int actorId = 0;

    public void Init(int _actorId)
    {
        actorId = _actorId;
    }

    /// <summary>
    /// Clicks are ignored while the camera moves or outside a NoviceStage.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;

        if (noviceStage != null
            && noviceStage.GetNoviceStageCameraMgr().GetIsMoving() == false)
        {
            noviceStage.SetSelectHeroId(actorId);
            MsgSender.SendMsg(SendType.NoviceStageSelectHero, actorId);
        }
    }
}
