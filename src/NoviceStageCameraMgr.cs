/*
 * Animates a selection-stage camera between a view of all three hero models and a close-up of one.
 * Awake caches the child models, gives them GUI materials, adds a raycaster to the camera and
 * click scripts to the models, and places the camera at the all-heroes pose. Every frame, Update
 * damps the camera's position and quaternion toward desPos and desRot. When the position arrives,
 * a pending callback runs. LookHero uses these callbacks to chain moves, hide the models not
 * chosen and notify the create-role window, sending 0 when a move starts and 1 when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NoviceStageCameraMgr : MonoBehaviour 
{
	/// <summary>
	/// -1 means nothing chosen yet, 0 is the all-heroes view, and 111, 120 and 125 are the
	/// single-hero ids LookHero branches on. Starting at -1 sends the first LookHero call into the
	/// else branch, even for 0.
	/// </summary>
	private int curHeroId = -1;
	
	/// <summary>
	/// LookHero passes these Euler vectors to SetCameraPosAndRot, which converts them when each
	/// move starts.
	/// </summary>
	public Vector3 Race_111_Pos = new Vector3(150.87f, 3217.06f, -1065.01f);
	public Vector3 Race_111_Eul = new Vector3(355.24f, 208f, 354.78f);
	public Vector3 Race_120_Pos = new Vector3(150.48f, 3217.18f, -1067.66f);
	public Vector3 Race_120_Eul = new Vector3(357.09f, -217.27f, 4.32f);
	public Vector3 Race_125_Pos = new Vector3(143.84f, 3217.84f, -1068.18f);
	public Vector3 Race_125_Eul = new Vector3(11.7f, 122.83f, 9.46f);
	public Vector3 AllHero_Pos = new Vector3(151.58f, 3216.22f, -1064.03f);
	public Vector3 AllHero_Eul = new Vector3(342.99f, 194.75f, 353.52f);

	private GameObject Race_111;
	private GameObject Race_120;
	private GameObject Race_125;

	/// <summary>
	/// Public, but Awake overwrites it with the SelectionCamera child, so a reference set in the
	/// inspector is replaced.
	/// </summary>
	public GameObject CameraGo;

	private Quaternion Race_111_Rot;
	private Quaternion Race_120_Rot;
	private Quaternion Race_125_Rot;
	private Quaternion AllHero_Rot;

	public float moveCameraDamping = 0.3f;

	/// <summary>
	/// Targets that UpdatePos and UpdateRot chase every frame; only Awake and SetCameraPosAndRot
	/// assign them.
	/// </summary>
	public Vector3 desPos = new Vector3();
	public Quaternion desRot=new Quaternion();
	
	/// <summary>
	/// SmoothDamp velocities carried between frames, one per axis. They are not reset when the
	/// target changes, so a new move starts with whatever speed the previous one left.
	/// </summary>
	private float curPosXVel = 0.0f;
	private float curPosYVel = 0.0f;
	private float curPosZVel = 0.0f;
	
	private float curRotXVel = 0.0f;
	private float curRotYVel = 0.0f;
	private float curRotZVel = 0.0f;
	private float curRotWVel = 0.0f;
	
	/// <summary>
	/// True from the start of an animated switch until its final callback runs; switching to 0
	/// clears it at once.
	/// </summary>
	private bool isMoving = false;
	
	private float newPosX;
	private float newPosY;
	private float newPosZ;
	private float newRotX;
	private float newRotY;
	private float newRotZ;
	private float newRotW;
	
	/// <summary>
	/// Needs children Race_111, Race_120 and Race_125, each holding a same-named mesh child and a
	/// Race_xxx_Weapon_2 child, plus a SelectionCamera child. If one is missing, the .gameObject
	/// access throws and the rest of Awake does not run.
	/// </summary>
	void Awake()
	{
		Race_111_Rot  = Quaternion.Euler(Race_111_Eul);
		Race_120_Rot  = Quaternion.Euler(Race_120_Eul);
		Race_125_Rot  = Quaternion.Euler(Race_125_Eul);
		AllHero_Rot  = Quaternion.Euler(AllHero_Eul);
		
		Race_111 = transform.Find("Race_111").gameObject;
		Race_120 = transform.Find("Race_120").gameObject;
		Race_125 = transform.Find("Race_125").gameObject;
		
		GameObject Race_111_Weapon = Race_111.transform.Find("Race_111_Weapon_2").gameObject;
		GameObject Race_120_Weapon = Race_120.transform.Find("Race_120_Weapon_2").gameObject;
		GameObject Race_125_Weapon = Race_125.transform.Find("Race_125_Weapon_2").gameObject;
		
		Material mat111 = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_111_GUI");
		Race_111.transform.Find("Race_111").GetComponent<SkinnedMeshRenderer>().material = mat111;
		Race_111_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_111_wep_GUI_2");

		Race_120.transform.Find("Race_120").GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_120_GUI");
		Race_120_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_120_wep_GUI_2");
		
		Race_125.transform.Find("Race_125").GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_125_GUI");
		Race_125_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_125_wep_GUI_2");

		// 初始化摄像机
		CameraGo = transform.Find("SelectionCamera").gameObject;
		// A PhysicsRaycaster on this camera lets the EventSystem send pointer events to 3D
		// colliders the camera sees.
		UGUITool.AddMissingComponent<PhysicsRaycaster>(CameraGo);

		// 给每个模型挂上场景点击脚本
		UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_111.gameObject).Init(111);
		UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_120.gameObject).Init(120);
		UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_125.gameObject).Init(125);

		// 赋初值
		desPos = AllHero_Pos;
		// The camera starts exactly on its targets, so the first Update finds both distances under
		// threshold and does nothing.
		desRot = AllHero_Rot;
		CameraGo.transform.position = AllHero_Pos;
		CameraGo.transform.rotation = AllHero_Rot;
	}

	// Update is called once per frame
	void Update () 
	{
		// Position and rotation are damped independently. Arrival and the callback depend on
		// position only, so rotation can still be settling when a callback fires.
		UpdatePos();
		UpdateRot();
	}
	
	void UpdatePos()
	{
		// Within 0.1 units of the target the pending callback is taken and run once; a callback
		// may set the next one.
		if(Vector3.Distance(CameraGo.transform.position,desPos)<0.1f)
		{
			// 回调
			if (null != lookEndFunction)
			{
				System.Action endFunction = lookEndFunction;
				lookEndFunction = null;
				endFunction();
			}
			return;
		}


		
		// SmoothDamp uses the frame time internally, so speed does not depend on frame rate;
		// moveCameraDamping is its smooth time, 0.3 s by default.
		newPosX = Mathf.SmoothDamp(CameraGo.transform.position.x,desPos.x, ref curPosXVel,moveCameraDamping);
		newPosY = Mathf.SmoothDamp(CameraGo.transform.position.y,desPos.y, ref curPosYVel,moveCameraDamping);
		newPosZ = Mathf.SmoothDamp(CameraGo.transform.position.z,desPos.z, ref curPosZVel,moveCameraDamping);
		CameraGo.transform.position = new Vector3(newPosX,newPosY,newPosZ);

	}
	
	void UpdateRot()
	{
		// Compares Euler angles, which Unity reports in the 0..360 range, against a 0.01
		// threshold.
		if(Vector3.Distance(CameraGo.transform.eulerAngles,desRot.eulerAngles)<0.01f)
		{
			return;
		}
		
		// The quaternion components are damped one by one toward the target form on the same
		// side as the current rotation, and not renormalised; the result only approaches a unit
		// quaternion as it nears the target.
		Quaternion tarRot = desRot;
		// q and -q describe the same rotation. Choosing the target form with a non-negative dot
		// product keeps the component-wise damping on the short arc instead of swinging through
		// the opposite sign.
		if (Quaternion.Dot(CameraGo.transform.rotation, tarRot) < 0f)
		{
			tarRot = new Quaternion(-tarRot.x, -tarRot.y, -tarRot.z, -tarRot.w);
		}
		newRotX = Mathf.SmoothDamp(CameraGo.transform.rotation.x,tarRot.x, ref curRotXVel,moveCameraDamping);
		newRotY = Mathf.SmoothDamp(CameraGo.transform.rotation.y,tarRot.y, ref curRotYVel,moveCameraDamping);
		newRotZ = Mathf.SmoothDamp(CameraGo.transform.rotation.z,tarRot.z, ref curRotZVel,moveCameraDamping);
		newRotW = Mathf.SmoothDamp(CameraGo.transform.rotation.w,tarRot.w, ref curRotWVel,moveCameraDamping);
		CameraGo.transform.rotation = new Quaternion(newRotX,newRotY,newRotZ,newRotW);
	}
	
	/// <summary>
	/// Only sets the targets; the camera moves over later frames in Update.
	/// </summary>
	void SetCameraPosAndRot(Vector3 _pos, Vector3 _rot)
	{
		desPos = _pos;
		desRot = Quaternion.Euler(_rot);
	}

	/// <summary>
	/// At most one callback is pending. Assigning a new one drops any that has not run yet, so a
	/// new LookHero call cancels the rest of an earlier chain.
	/// </summary>
	System.Action lookEndFunction;

	/// <summary>
	/// From the all-heroes view (0), it flies straight to the chosen hero. From a hero, or from the
	/// initial -1, it first shows all three models and flies to the all-heroes pose. On arrival it
	/// flies to the new hero, and only after that second arrival does it hide the other two models,
	/// clear isMoving and send 1. Choosing 0 retargets all heroes with no callback and sends 1 at
	/// once.
	/// </summary>
	public void LookHero(int _heroId)
	{
		if (curHeroId == _heroId)
		{
			return;
		}

		if (curHeroId == 0)
		{
			// 切换成单个英雄
			isMoving = true;
			MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{0});
			if (_heroId == 111)
			{
				SetCameraPosAndRot(Race_111_Pos, Race_111_Eul);
				lookEndFunction = delegate()
				{
					Race_125.SetActive(false);
					Race_120.SetActive(false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
				};
			}
			else if (_heroId == 120)
			{
				
				SetCameraPosAndRot(Race_120_Pos, Race_120_Eul);
				lookEndFunction = delegate()
				{
					Race_111.SetActive(false);
					Race_125.SetActive(false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
				};
			}
			else if (_heroId == 125)
			{
				SetCameraPosAndRot(Race_125_Pos, Race_125_Eul);
				lookEndFunction = delegate()
				{
					Race_111.SetActive(false);
					Race_120.SetActive(false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
				};
			}
			else if (_heroId == 0)
			{
				
			}
		}
		else
		{
			if (_heroId == 111)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{0});
				// All models are reactivated first so they are visible while the camera pulls
				// back.
				Race_111.SetActive(true);
				Race_120.SetActive(true);
				Race_125.SetActive(true);
				SetCameraPosAndRot(AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate()
				{
					SetCameraPosAndRot(Race_111_Pos, Race_111_Eul);
					lookEndFunction = delegate()
					{
						Race_125.SetActive(false);
						Race_120.SetActive(false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
					};
				};
			}
			else if (_heroId == 120)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{0});
				Race_111.SetActive(true);
				Race_120.SetActive(true);
				Race_125.SetActive(true);
				SetCameraPosAndRot(AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate()
				{
					SetCameraPosAndRot(Race_120_Pos, Race_120_Eul);
					lookEndFunction = delegate()
					{
						Race_111.SetActive(false);
						Race_125.SetActive(false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
					};
				};
			}
			else if (_heroId == 125)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{0});
				Race_111.SetActive(true);
				Race_120.SetActive(true);
				Race_125.SetActive(true);
				SetCameraPosAndRot(AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate()
				{
					SetCameraPosAndRot(Race_125_Pos, Race_125_Eul);
					lookEndFunction = delegate()
					{
						Race_111.SetActive(false);
						Race_120.SetActive(false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
					};
				};
			}
			else if (_heroId == 0)
			{
				SetCameraPosAndRot(AllHero_Pos, AllHero_Eul);
				lookEndFunction = null;
				Race_111.SetActive(true);
				Race_120.SetActive(true);
				Race_125.SetActive(true);
				isMoving = false;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin,new object[]{1});
			}
		}

		// Recorded at once, before the camera arrives, so repeating the same id during a move is
		// ignored.
		curHeroId = _heroId;
	}
	
	public bool GetIsMoving()
	{
		return isMoving;
	}

}
