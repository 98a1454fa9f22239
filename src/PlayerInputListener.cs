/*
 * Bridges joystick finger events to the main player. While enabled, it subscribes to CNJoystick,
 * turns stick offsets into camera-relative ground directions plus a 0–1 strength for the player's
 * move handler, and records whether a finger is down. Touching pauses auto-fight and cancels a
 * pending leader change. Lifting stops movement and, if the touch paused auto-fight, restarts it
 * through the player's ReturnToFire coroutine. All three handlers do nothing once the current
 * dungeon stage is completed.
 */
using UnityEngine;

public class PlayerInputListener : SingletonMonoBehaviour<PlayerInputListener>
{ 
    private bool isTouched = false;
    public bool IsTouched
    {
        get
        {
            return isTouched;
        }
    }

    private Actor player;
    public Actor MainPlayer
    {
        get
        {
            return player;
        }
        set
        {
            // Setting a player also retargets the orbit camera; setting null leaves the camera on
            // its old target.
            player = value;
            if(player != null)
            {
                SetCameraTarget(player.transform);
            }
        }
    }

    public OrbitFollowCameraCtrl cameraCtrl;

    public CNJoystick joystick;

    public void SetCameraTarget(Transform _target)
    {
        if(cameraCtrl != null)
        {
            cameraCtrl.traceTarget = _target;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        CNJoystick.Instance.FingerTouchedEvent += OnFingerTouched;
        CNJoystick.Instance.ControllerMovedEvent += OnFingerTouchMove;
        CNJoystick.Instance.FingerLiftedEvent += OnFingerLifted;

        // The effective drag radius is scaled by MoveSensitivity, so at 0.3 a stick pushed 30% of
        // its radius already gives full strength. It is computed only on enable, so later
        // MoveSensitivity changes take effect after the next enable.
        dragRadiusFix = CNJoystick.Instance.DragRadius * MoveSensitivity;
    }

    private void OnDisable()
    {
        CNJoystick.Instance.FingerTouchedEvent -= OnFingerTouched;
        CNJoystick.Instance.ControllerMovedEvent -= OnFingerTouchMove;
        CNJoystick.Instance.FingerLiftedEvent -= OnFingerLifted;
    }

    private Vector3 joystickDir = Vector3.zero;

    public float MoveSensitivity = 0.3f;

    public Vector3 JoystickDir
    {
        get
        {
            return joystickDir;
        }
    }

    public Vector3 GetMoveVector(Vector3 _input)
    {
        // Stick y becomes world z. The vector is rotated into camera space and flattened, so a
        // tilted camera adds no vertical movement; pushing up moves toward where the camera faces
        // on the ground.
        Vector3 moveVector = new Vector3(_input.x, 0, _input.y);
        moveVector = cameraCtrl.cam.transform.TransformDirection(moveVector);
        moveVector.y = 0;

        // The normalized direction is also kept for JoystickDir; a zero input gives a zero vector.
        joystickDir = moveVector.normalized;

        return joystickDir;
    }

    private float dragRadiusFix;
    public void ProcessJoystickMovementInput(Vector3 _input)
    {
        if(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }
        
        Vector3 dir = GetMoveVector(_input);

        if (player != null)
		{
		    // With DragRadius 100 and sensitivity 0.3, dragRadiusFix is 30. An input magnitude of
		    // 15 then gives a factor of 0.5, and 45 gives 1.
		    float factor = Mathf.Clamp01(_input.magnitude / dragRadiusFix);//摇杆的拉伸幅度

            //多人本不受影响
            if((Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) != null)
            {
                factor = 1;
            }

		    // A near-zero push sends no input to the handler.
		    if (factor < 0.001f)
			    return;
            
		    ICatMoveHandler handler = player.GetMoveHandler();

		    if (handler != null)
		    {
			    // Manual stick input turns pathfinding off.
			    player.UsePathFinding = false;
			    handler.OnMoveInput(dir, factor);
		    }
        }
    }

    protected void OnFingerTouched(CNAbstractController _dPad)
    {
        if(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }
        isTouched = true;
        if(player != null && player.GetMoveHandler() != null)
        {
            player.MoveSpeed = player.WalkSpeed;
        }

        // 摇杆选中中断挂机自动战斗

        if (Singleton<AutoFightMgr>.Instance.IsAutoFire)
        {
            // 关闭挂机自动战斗
            Singleton<AutoFightMgr>.Instance.IsolderAutoFire = Singleton<AutoFightMgr>.Instance.IsAutoFire;
            // IsolderAutoFire, set just above, remembers that auto-fight was on so that
            // OnFingerLifted can restart it.
            Singleton<AutoFightMgr>.Instance.Closedfire();
        }

        if (Singleton<PlayerMgr>.Instance.IsChangeLeader)
        {
            // Touching cancels a pending leader change by clearing the flag and removing both
            // per-frame check callbacks.
            player.UsePathFinding = false;
            Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
            GameTimer.Instance.UpdateCallBack.Del(Singleton<PlayerMgr>.Instance.CheckChaneNow);
            GameTimer.Instance.UpdateCallBack.Del(Singleton<PlayerMgr>.Instance.CheckChaneOld);
        }
    }

    protected void OnFingerLifted(CNAbstractController _dPad)
    {
        if(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }
        isTouched = false;
        joystickDir = Vector3.zero;

        ICatMoveHandler handler = player != null ? player.GetMoveHandler() : null;
        if (handler != null)
        {
            handler.OnStopMoveInput();
        }

        // 恢复挂机自动战斗

        if (Singleton<AutoFightMgr>.Instance.IsolderAutoFire)
        {
            // 开启挂机自动战斗
            Singleton<AutoFightMgr>.Instance.IsolderAutoFire = false;
            // Any running ReturnToFire is stopped before starting it again, so only one instance
            // runs.
            player.StopCoroutine("ReturnToFire");
            player.StartCoroutine("ReturnToFire");
        }
    }

    private void OnFingerTouchMove(Vector3 _input, CNAbstractController _dPad)
    {
        ProcessJoystickMovementInput(_input);       
    }
}
