/*
 * Moves a pooled effect object in a straight line from where it sits to a UI target over a
 * configured time. It then runs a completion action once, stops its sound and returns itself to
 * LuckDrawEffectFlyCtrlMgr's pool. StartUp must run before each flight, because it resets the
 * stage, timer and both positions.
 */
using System;
using UnityEngine;

public class LuckDrawEffectFlyCtrl : MonoBehaviour
{
    public enum Stage
    {
        StageFly,
        StageEnd,
    }

    public float Duration = 1f;
    Stage stage;
    float timer;
    Vector3 startPos;
    Vector3 endPos;
    Action callBack;

    public void StartUp(LuckDrawType _type, Vector3 _targetPos, Action _callBack)
    {
        // The configured interval replaces the inspector value of Duration on every start.
        Duration = RefGeneral.GetFloatValue("LuckDrawResultItemShowInterval");
        stage = Stage.StageFly;
        startPos = this.transform.position;
        // The UI point is placed in the world at the same distance from the main city camera as
        // the state machine object.
        var distance = Vector3.Distance(CameraManager.MainCityCamera.transform.position, LuckDrawStateMachine.Instance.transform.position);
        endPos = UI3DWidgetManager.UguiToWorld(CameraManager.MainCityCamera, _targetPos, distance);

        timer = 0f;

        // Only gold and diamond play a sound; other types fly silently.
        switch (_type)
        {
            case LuckDrawType.gold:
                Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_Chouka_Qiu_1", 1.0f);
                break;
            case LuckDrawType.diamond:
                Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_Chouka_Qiu_2", 1.0f);
                break;
        }


        callBack = _callBack;
    }

    private void Update()
    {
        switch (stage)
        {
            case Stage.StageFly:
                if (timer < Duration)
                {
                    // With Duration 0.5 and 0.2-second frames, the timer reads 0.2, 0.4 and then
                    // 0.6. The third frame clamps to 1, lands on endPos and switches to StageEnd,
                    // so the callback runs on the next frame.
                    timer += Time.deltaTime;
                    if(timer >= Duration)
                    {
                        stage = Stage.StageEnd;
                    }

                    var normalizedTime = Mathf.Clamp01(timer / Duration);  
                    transform.position = Vector3.Lerp(startPos, endPos, normalizedTime);
                }
                break;
            case Stage.StageEnd:
                if (callBack != null)
                {
                    callBack();
                    callBack = null;
                }
                Singleton<SFXPlay>.Instance.Stop(this.gameObject);
                LuckDrawEffectFlyCtrlMgr.Recyle(this);
                break;
        }
    }
}
