/*
 * Offers to skip the tutorial after a touch is held in the upper-right quarter of the screen for
 * more than 15 seconds. Counting happens only in the novice stage, or in the main stage while a
 * guide runs; then a skip confirm box opens with PassNoviceStage or SkipAllGuide as its action,
 * and either one sets the static isDone flag that halts all further checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkipGuide : MonoBehaviour
{
    int halfWidth;
    int halfHeight;
    private float touchTime = 0;
    private float totalTime = 15;

    void Start()
    {
        // Integer division, so an odd width such as 1081 gives 540; the zone test uses these as
        // strict lower bounds.
        halfWidth = Screen.width / 2;
        halfHeight = Screen.height / 2;
    }
    void PassNoviceStage()
    {
        if (Singleton<StageMgr>.Instance.Stage is NoviceStage)
        {
            (Singleton<StageMgr>.Instance.Stage as NoviceStage).FastPassNoviceStage();
            Singleton<GameGuideManager>.Instance.SaveAllPoint();
            isDone = true;
        }
 
    }

    void SkipAllGuide()
    {
        Singleton<GameGuideManager>.Instance.SaveAllPoint();
        isDone = true;
    }

    /// <summary>
    /// Static, so it also stops instances created later.
    /// </summary>
    static bool isDone = false;
    string content;
    string confirm;
    string cancel;
    void Update()
    {
        if (isDone)
            return; 

        if (NewGuideSkipConfirmBox.opening)
            return;
        if (Singleton<StageMgr>.Instance.Stage is NoviceStage)
        {
            TouchCaptured();
            if (touchTime > totalTime)
            {
                NewGuideSkipConfirmBox msgBox = NewGuideSkipConfirmBox.OpenSkipMsgBox();
                msgBox.SetAction(PassNoviceStage, null);
                touchTime = 0;
            }
        }
        else if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            if ( Singleton<GameGuideManager>.Instance.InGuiding)
            {
                TouchCaptured();
                if (touchTime > totalTime)
                {
                    // The active guide is closed before the box opens.
                    Singleton<GameGuideManager>.Instance.CloseGuide();
                    NewGuideSkipConfirmBox msgBox = NewGuideSkipConfirmBox.OpenSkipMsgBox();
                    msgBox.SetAction(SkipAllGuide, null);                    
                    touchTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Every touch in the array either adds this frame's deltaTime or resets the total, so the last
    /// touch decides the outcome: two fingers in the zone add twice per frame, and a finger
    /// lifting, phase Ended, resets it to zero.
    /// </summary>
    private float TouchCaptured()
    {
        if (Input.touchCount > 0 && EventSystem.current != null)
        {
            foreach (var touch in Input.touches)
            {
                var isTouch = touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
                var touchPos = touch.position;
                if (isTouch && IsTouchInZone(touchPos))
                {
                    touchTime += Time.deltaTime;
                }
                else
                {
                    touchTime = 0;
                }
            }
        }
        return touchTime;
    }

    private bool IsTouchInZone(Vector2 touchPosition)
    {

        // Unity screen positions start at the bottom left, so this is the upper-right quarter,
        // excluding its edges.
        return touchPosition.x > halfWidth && touchPosition.y > halfHeight;
    }
}
