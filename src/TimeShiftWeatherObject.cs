/*
 * A weather object that finds a TimeShiftManager in the scene when none is assigned, and hides
 * itself once the current stage enters show time; the empty Awake and OnDestroy overrides keep the
 * base versions from running.
 */
using UnityEngine;

public class TimeShiftWeatherObject : TimeShiftBaseObject
{
public SpaceTimeType spaceTimeType;
    public TimeShiftManager timeShiftManager;

    public TimeShiftWeatherObject(): base()
    {

    }

    protected override void Awake()
    {

    }

    // Start is called before the first frame update
    protected override void Start()
    {
        if (timeShiftManager == null)
        {
            timeShiftManager = FindObjectOfType<TimeShiftManager>();
        }
    }


    // Update is called once per frame
    protected override void Update()
    {
        // Does nothing until the CatGame instance exists.
        if (SingletonMonoBehaviour<CatGame>.Instance == null) 
            return;

        if (Singleton<StageMgr>.Instance.Stage != null && Singleton<StageMgr>.Instance.Stage.InShowTime.Value == true)
        {
            // After deactivation Unity stops calling Update, so the object stays hidden until
            // something enables it again.
            gameObject.SetActive(false);    
        }
    }

    protected override void OnDestroy()
    {

    }
   
}
