/*
 * Animates a small resource part that flies from a world position to the UI counter for its
 * resource type. StartUp places the part, picks a random drift, and looks up the matching
 * end-point singleton and looping sound. Update then runs three stages: a rise that slows down, a
 * timed glide towards the end point projected into the world, and a final step. The final step
 * fires the callback, stops the sound, notifies the end point and hands the part back to
 * FlySmallPartMgr.
 */
using System;
using UnityEngine;


public class FlySmallPartCtrl : MonoBehaviour
{
    public enum Stage
    {
        Stage01,
        Stage02,
        Stage03,
    }

    public enum TargetType
    {
        Crystal = 0,
        Gold,
        Diamond,
        Vigor,
        Energy
    }
    public TargetType m_TargetType;
    public float InitialVelocitySize;
    public Vector2 VelocityRandomArea;
    public float StopVelocityStage01;
    public float AccelerationStage02;
    public float DurationStage02;
    /// <summary>
    /// How much the Stage01 rise speed drops per second.
    /// </summary>
    public float GravityScale = 10;
    private float tempVelocity;
    private Vector3 randomVelocity;
    private Vector3 targetPos;

    // stage02
    private Vector3 startPosStage02;
    private float timerStage02 = 0;
    private Stage stage;

    /// <summary>
    /// UI end point chosen in StartUp from m_TargetType. Stage02 flies towards it, and Stage03
    /// casts it back to its concrete type.
    /// </summary>
    private MonoBehaviour endPos;
    System.Action onEndEvent;
    /// <summary>
    /// 起点
    /// </summary>
    /// <param name="_startPos"></param>
    /// <param name="_onEndEvent">结束回调</param>
    public void StartUp(Vector3 _startPos, System.Action _onEndEvent = null)
    {
        stage = Stage.Stage01;
        transform.position = _startPos;
        onEndEvent = _onEndEvent;
        tempVelocity = InitialVelocitySize;
        // The drift takes its x and z components from the extents in VelocityRandomArea and has no
        // vertical component.
        float x = -VelocityRandomArea.x;
        float y = -VelocityRandomArea.y;
        randomVelocity = new Vector3(UnityEngine.Random.Range(-x, x), 0, UnityEngine.Random.Range(-y, y));
        // Reset so a pooled part reused for a new flight starts its glide from zero.
        timerStage02 = 0;
        switch (m_TargetType)
        {
            case TargetType.Crystal:
                endPos = SingletonMonoBehaviour<CrystalEndPos>.Instance;
                Singleton<SFXPlay>.Instance.Play(gameObject, "Resource_Crystal", 1, true);
                break;
            case TargetType.Gold:
                endPos = SingletonMonoBehaviour<GoldEndPos>.Instance;
                Singleton<SFXPlay>.Instance.Play(gameObject, "E_Resource_Gold", 1, true);
                break;
            case TargetType.Diamond:
                break;
            case TargetType.Vigor:
                endPos = SingletonMonoBehaviour<VigorEndPos>.Instance;
                Singleton<SFXPlay>.Instance.Play(gameObject, "Resource_Springcollection_1", 1, true);
                break;
            case TargetType.Energy:
                endPos = SingletonMonoBehaviour<EnergyEndPos>.Instance;
                Singleton<SFXPlay>.Instance.Play(gameObject, "E_Resource_Energy", 1, true);
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        switch (stage)
        {
            case Stage.Stage01:
                // The rise runs only while speed is above the stop speed. E.g. starting at 5 with
                // a stop speed of 1 and GravityScale 10, speed drops by 10 per second, so the part
                // switches to Stage02 after about 0.4 s.
                if (tempVelocity > StopVelocityStage01)
                {
                    tempVelocity -= Time.deltaTime * GravityScale;
                    transform.position += Vector3.up * tempVelocity * Time.deltaTime;
                    transform.position += randomVelocity * Time.deltaTime;
                    if (tempVelocity < StopVelocityStage01)
                    {
                        stage = Stage.Stage02;
                        // Records where the glide starts; the Lerp in Stage02 interpolates from
                        // this point.
                        startPosStage02 = transform.position;
                    }
                }
                break;
            case Stage.Stage02:
                timerStage02 += Time.deltaTime;
                if (timerStage02 > DurationStage02)
                {
                    stage = Stage.Stage03;
                }
                // Clamping keeps the Lerp factor within 0..1, so the last frame lands exactly on
                // the target. With DurationStage02 at 0.5, the part is halfway after 0.25 s.
                timerStage02 = Mathf.Clamp(timerStage02, 0, DurationStage02);
                var dist = Vector3.Distance(CameraManager.MainCityCamera.transform.position, transform.position);
                // The target is recomputed every frame from the UI element's position at the
                // part's current distance from the camera, so the part keeps following the element
                // if the camera moves.
                targetPos = UI3DWidgetManager.UguiToWorld(CameraManager.MainCityCamera, endPos.transform.position, dist);
                transform.position = Vector3.Lerp(startPosStage02, targetPos, timerStage02 / DurationStage02);
                break;
            case Stage.Stage03:
                // Stage03 runs on a single frame: the callback fires first, then the sound started
                // in StartUp is stopped before the part is handed back.
                if (onEndEvent != null) onEndEvent();
                Singleton<SFXPlay>.Instance.Stop(gameObject);
                switch (m_TargetType)
                {
                    case TargetType.Crystal:
                        FlySmallPartMgr.RecycleCrystal(this);
                        CrystalEndPos scrystal = endPos as CrystalEndPos;
                        scrystal.OnGet();
                        break;
                    case TargetType.Vigor:
                        VigorEndPos svigor = endPos as VigorEndPos;
                        svigor.OnGet();
                        FlySmallPartMgr.RecycleVigor(this);
                        break;
                    case TargetType.Gold:
                        GoldEndPos sgold = endPos as GoldEndPos;
                        sgold.OnGet();
                        FlySmallPartMgr.RecycleGold(this);
                        break;
                    case TargetType.Energy:
                        EnergyEndPos senergy = endPos as EnergyEndPos;
                        senergy.OnGet();
                        FlySmallPartMgr.RecycleEnergy(this);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
}
