/*
 * Drives a door through open and closed states using Animator triggers, visual effects and a child
 * BoxCollider. OpenDoor and CloseDoor play the transition animation and effect, while the Complete
 * variants jump to the end state without a transition effect. An air door skips the state machine
 * and only toggles its collider, plus a looping effect when it closes. Animation events call the
 * key-frame methods to start the state's lasting effect once per transition.
 */
using UnityEngine;
using UnityEngine.Events;

public class Door: MonoBehaviour
{   
    [System.NonSerialized]
	public int doorId;
    //编辑器赋初值
    public DoorState State;
    public Animator animator;
    //关闭状态
    [System.NonSerialized]
    public DoorLocalState LocalState = DoorLocalState.None;
    //开启后删除Collider
    private bool DeleteColliderAfterOpen = false;
    //是否是气墙
    private bool IsAirDoor = false;
    //缩放
    [System.NonSerialized]
    public Vector3 Scale = new Vector3(1, 1, 1);
    private BoxCollider doorCollider;

    //门开启的时候播放的特效
    public string OpenDoorEffectName;
    //门关闭的时候播放的特效
    public string CloseDoorEffectName;
    //门开启之后不关闭之前播放的特效
    public string OpenedDoorEffectName;
    //门关闭之后不开启之前播放的特效
    public string ClosedDoorEffectName;
    //气墙循环播放的特效
    public string AirDoorEffectName;
    
    [System.NonSerialized]
    public bool IsLoopPlayEffect = false;


    //子类中不允许使用任何生命周期方法，子类的生命周期方法被覆盖，子类中重新定义生命周期方法是不起作用，（Door类不会被子类调用）

    void Awake()
    {
        animator = GetComponent<Animator>();
        // The door needs a child named DoorCollider with a BoxCollider.
        doorCollider = transform.Find("DoorCollider").GetComponent<BoxCollider>();
        
    }

	public virtual void OpenDoor()
	{
        // Any running effect on this door stops first, so the new effect replaces it.
        Singleton<SFXPlay>.Instance.Stop(this.gameObject);
        // An air door only lets things pass: its collider is disabled and its state is not
        // changed.
        if (IsAirDoor)
        {
            if (doorCollider != null)
            {
                doorCollider.enabled = false;
            }
            return;
        }
        
        // Repeated open calls do nothing once LocalState is Open, so the trigger and effect fire
        // once per change.
        if (LocalState != DoorLocalState.Open)
        {
            
			if( animator ) animator.SetTrigger("Open");

            //被打开时播放的特效
            if (OpenDoorEffectName != string.Empty)
            {
                Singleton<SFXPlay>.Instance.Play(this.gameObject, OpenDoorEffectName, Vector3.zero, this.Scale);
                // Clearing IsLoopPlayEffect lets the next key-frame method start its lasting
                // effect.
                IsLoopPlayEffect = false;
            }

            LocalState = DoorLocalState.Open;
			//打开之后自动删除Collider，一种设计需求
			if (DeleteColliderAfterOpen && doorCollider != null)
            {
                doorCollider.enabled = false;
			}
		}
	}

    public virtual void CloseDoor()
    {
        Singleton<SFXPlay>.Instance.Stop(this.gameObject);
        // An air door blocks again by enabling its collider and restarting its looping effect.
        if (IsAirDoor)
        {
            if (doorCollider != null)
            {
                doorCollider.enabled = true;
            }
            if (AirDoorEffectName.Length > 0)
            {
                Singleton<SFXPlay>.Instance.Play(this.gameObject, AirDoorEffectName, Vector3.zero, 1f);
            }
            return;
        }
        if (LocalState != DoorLocalState.Close)
        {
            if (animator)
                animator.SetTrigger("Close");

            if (CloseDoorEffectName != string.Empty)
            {
                Singleton<SFXPlay>.Instance.Play(this.gameObject, CloseDoorEffectName, Vector3.zero, 1f);
                IsLoopPlayEffect = false;
            }
            LocalState = DoorLocalState.Close;
            if (DeleteColliderAfterOpen && doorCollider != null)
            {
                doorCollider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets the final state directly with the Opened trigger and plays no transition effect or
    /// stop.
    /// </summary>
    public virtual void OpenDoorComplete()
    {
        if (IsAirDoor)
        {
            if (doorCollider != null)
            {
                doorCollider.enabled = false;
            }
            return;
        }
        if (LocalState != DoorLocalState.Open)
        {
            if (animator)
                animator.SetTrigger("Opened");
            LocalState = DoorLocalState.Open;
            if (DeleteColliderAfterOpen && doorCollider != null)
            {
                doorCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Mirror of OpenDoorComplete for the closed state, using the Closed trigger; air doors also
    /// restart their looping effect.
    /// </summary>
    public virtual void CloseDoorComplete()
    {
        if (IsAirDoor)
        {
            if (doorCollider != null)
            {
                doorCollider.enabled = true;
            }
            if (AirDoorEffectName.Length > 0)
            {
                Singleton<SFXPlay>.Instance.Play(this.gameObject, AirDoorEffectName, Vector3.zero, 1f);
            }
            return;
        }
        if (LocalState != DoorLocalState.Close)
        {
            if (animator)
                animator.SetTrigger("Closed");
            LocalState = DoorLocalState.Close;
            if (DeleteColliderAfterOpen && doorCollider != null)
            {
                doorCollider.enabled = true;
            }
        }
    }

    public virtual void SetIsDeleteCollider(bool _DeleteColliderAfterOpen)
    {
        this.DeleteColliderAfterOpen = _DeleteColliderAfterOpen;
    }

    public virtual void SetIsAirDoor(bool _IsAirDoor)
    {
        this.IsAirDoor = _IsAirDoor;
    }

    //开门动画第一帧播放目标效果
    public virtual void SetPlayClosedEffectKeyFrames()
    {
        // IsLoopPlayEffect blocks a replay until OpenDoor or CloseDoor plays its own effect and
        // clears the flag.
        if (!IsLoopPlayEffect && ClosedDoorEffectName != string.Empty)
        {
            Singleton<SFXPlay>.Instance.Play(this.gameObject, ClosedDoorEffectName, Vector3.zero, this.Scale);
            IsLoopPlayEffect = true;
        }
            
    }

    //开门动画最后一帧播放目标效果
    public virtual void SetPlayOpenedEffectKeyFrames()
    {
        if (!IsLoopPlayEffect && OpenedDoorEffectName != string.Empty)
        {
            Singleton<SFXPlay>.Instance.Play(this.gameObject, OpenedDoorEffectName, Vector3.zero, this.Scale);
            IsLoopPlayEffect = true;
        }
    }

    /// <summary>
    /// The scale is used for the open effects and the key-frame effects; close and air-door effects
    /// pass 1f instead.
    /// </summary>
    public void SatScale(Vector3 _scale)
    {
        this.Scale = _scale;
    }
}
