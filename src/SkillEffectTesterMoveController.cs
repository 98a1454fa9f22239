/*
 * Drives a test actor from a virtual joystick, the mouse button or the keyboard each frame. Start
 * finds the orbit camera controller, takes its traced target as the actor and its camera, caches
 * the actor's Actor component and base move speed, then builds a speed curve callback from the
 * walk-to-run curve info. Update routes input to the joystick path while the left mouse button is
 * held or the stick is deflected. Otherwise it stops a moving actor and reads keys only while the
 * actor is idle. The joystick path turns stick input into a camera-relative ground direction and
 * scales run speed through the curve.
 */
using UnityEngine;

public class SkillEffectTesterMoveController : MonoBehaviour
{
	private bool movingBack;
	private bool isMoving;
	private Camera mainCamera;
	public Transform actor = null;
	
	private int gameState;

	Vector3 moveDirection = Vector3.zero;
	int moveSpeed = 5;
	
	
	private int rotateSpeed = 150;

	Actor actorCache;
	
	public CatJoyStick joystick;
	
	/// <summary>
	/// 走->跑[转换]曲线名称
	/// </summary>
	public string Walk2RunCurvesName;
	/// <summary>
	/// 走->跑[转换]曲线信息
	/// </summary>
	public exTimebasedCurveInfo w2rCurveInfo;
	
	/// <summary>
	/// Maps a normalized stick deflection to a speed factor; it stays null when the curve info is
	/// missing, and then the joystick path never calls Run.
	/// </summary>
	private exEase.easeCallback callback;
	
	/// <summary>
	/// Unscaled speed read once in Start; scaling starts from it because
	/// ProcessJoystickMovementInput overwrites actorCache.MoveSpeed every frame.
	/// </summary>
	float RunSpeed = 0f;
	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		// If this object is absent, actor, mainCamera and actorCache stay unset.
		GameObject cameraController = GameObject.Find("OrbitCameraCtrl");
		if(cameraController != null)
		{
			actor = cameraController.GetComponent<OrbitFollowCameraCtrl>().traceTarget;
			moveDirection = actor.TransformDirection(Vector3.forward);	
			mainCamera = cameraController.GetComponent<OrbitFollowCameraCtrl>().cam;
			
			actorCache = actor.GetComponent<Actor>();
			
			RunSpeed = actorCache.MoveSpeed;
		}
		
		if(w2rCurveInfo == null){
			CatDebugger.LogError(string.Format("曲线{0}不存在！",Walk2RunCurvesName));
			return;
		}
		
		// Either a preset ease function or the inspector AnimationCurve's Evaluate is used, since
		// both fit the float-to-float callback.
		if(w2rCurveInfo.useEaseCurve)
			callback = exEase.TypeToFunction(w2rCurveInfo.easeCurveType);		
		else
			callback = new exEase.easeCallback(w2rCurveInfo.animationCurve.Evaluate);		
		
	}
	
	/// <summary>
	/// Q/E and W/S directions are taken relative to the actor's facing and flattened to the ground;
	/// A/D yaw the actor. Within each pair, the first key wins when both are held.
	/// </summary>
	void KeyMover()
	{
		Vector3 direction = Vector3.zero;
		bool keyDown = false;
		//处理水平方向
		if(Input.GetKey(KeyCode.Q))
		{
			direction += Vector3.left;
			keyDown = true;
		}
		else if(Input.GetKey(KeyCode.E))
		{
			direction += Vector3.right;
			keyDown = true;
		}
			
		//前后
		if(Input.GetKey(KeyCode.W))
		{
			direction += Vector3.forward;
			keyDown = true;
		}
		else if(Input.GetKey(KeyCode.S))
		{
			direction += Vector3.back;
			keyDown = true;
		}
		
		if(keyDown)
		{
			direction = actor.TransformDirection(direction);
			direction.y = 0; //y锁定
	
			if(actorCache != null){
				actorCache.DestDir = direction;
				actorCache.Run();
			}
			else
			{
				// Example: moveSpeed 5 at a 0.02 s frame moves 0.1 units along the normalized
				// direction.
				Vector3 dest = actor.transform.position + (direction.normalized * (float)moveSpeed * Time.deltaTime); 
				if(actor.GetComponent<Actor>().IsActorCanMove(dest))
		       		actor.transform.position = dest;
			}
		}
		else
		{
			if(actorCache != null && actorCache.IsMoving)
				actorCache.Stand();
		}
		
		//处理左右旋转
		if(Input.GetKey(KeyCode.A))
		{
			float rot = -rotateSpeed * Time.deltaTime;
			// Left-multiplying applies the yaw about the world Y axis; 150 degrees per second at
			// 0.02 s turns 3 degrees per frame.
			Quaternion delta = Quaternion.Euler(0, rot, 0) * actor.transform.rotation;
			actor.rotation = delta;
			
			// Keeps the Actor's target direction matched to the new facing.
			if(actorCache != null)
				actorCache.DestDir = actor.transform.forward;
		}
		else if(Input.GetKey(KeyCode.D))
		{
			float rot = rotateSpeed * Time.deltaTime;
			Quaternion delta = Quaternion.Euler(0, rot, 0) * actor.transform.rotation;
			actor.rotation = delta;
			if(actorCache != null)
				actorCache.DestDir =actor.transform.forward;
			
		}	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButton(0))
		{
			ProcessJoystickMovementInput();
		}	
		//无按键按下，根据竖直方向的非水平偏移决定
		else if(joystick.StickDirection.magnitude != 0f)
		{
			ProcessJoystickMovementInput();
		}
		//因为要处理动画的过渡也就是切换的平滑问题，而无法用电击的方式使用OnMouseXXXX
		else
		{
			// Keys are read only once the actor reports idle.
			if(actorCache.IsMoving){
				actorCache.Stand();
			}

			if(actorCache.IsIdle){
				KeyMover();
			}
		}
	}
	
	/// <summary>
	/// 获取摇杆方向
	/// </summary>
	/// <returns>The move vector.</returns>
	protected Vector3 GetMoveVector()
	{
		// Stick x/y become x/z in camera space, and then height is dropped, so pushing up moves
		// away from the camera along the ground.
		Vector3 moveVec  = new Vector3(joystick.StickDirection.x,0,joystick.StickDirection.y);
		
		moveVec = mainCamera.transform.TransformDirection(moveVec);		
		moveVec.y = 0;
		return moveVec.normalized;
	}
	
	/// <summary>
	/// Processes the movement input.
	/// </summary>
	protected void ProcessJoystickMovementInput()
	{
		// Input is ignored outside the Normal body state or during an attack.
		if(actorCache.ActorState != EActorBodyState.Normal || actorCache.IsAttacking)
			return;

		Vector3 dir = GetMoveVector();
		// Above 30 the actor turns, and below 30 it stands. At exactly 30 it neither turns nor
		// stands and still runs.
		if(joystick.StickDirection.magnitude > 30)
		{
			actorCache.FaceDirection(dir);
		}
		
		if(joystick.StickDirection.magnitude < 30f)
		{
			actorCache.Stand();
			return;
		}
		
		if(callback != null)
		{
			// Example: magnitude 90 gives callback(0.5); a curve value of 0.8 sets speed to
			// RunSpeed * 0.8, which is also written to the Animator's Speed. Clamp01 holds the
			// factor in [0,1] if the curve overshoots.
			float tmSpeed = callback(joystick.StickDirection.magnitude / 180f);
			tmSpeed = Mathf.Clamp01(tmSpeed);
			
			actorCache.MoveSpeed = RunSpeed * tmSpeed;
			actorCache.Animator.SetFloat("Speed",actorCache.MoveSpeed);
			
			actorCache.Run();
		}

	}
}
