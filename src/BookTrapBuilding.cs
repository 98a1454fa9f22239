/*
 * A placeable building's edit behaviour: pressing the mouse on it pauses its ping-pong motion
 * until release, and every frame the guide plane is told whether placement is allowed.
 */
using CatLib;
using UnityEngine;

public class BookTrapBuilding : UGCEditTrap
{
	private Transform mountPoint;

	private UGCConstructableGuidePlane guidePlane;

	private UGCBuildingOptionCtrl confirmCancelBox;

	private UGCBuildingPingPongMove pingPongMove;

	private bool isPress;

	private bool isMoving;

	protected override void Awake()
	{
		base.Awake();
		this.guidePlane = base.transform.GetComponentInChildren<UGCConstructableGuidePlane>();
		this.mountPoint = base.transform.Find("MountPoint");
		this.pingPongMove = base.transform.GetComponent<UGCBuildingPingPongMove>();
	}

	public void AddEditTool()
	{
	}

	/// <summary>
	/// Unity sends OnMouseDown and OnMouseUp for clicks on this object's collider; together they
	/// keep isPress and the paused ping-pong mover in step.
	/// </summary>
	private void OnMouseDown()
	{
		this.isPress = true;
		this.pingPongMove.enabled = false;
	}

	private void OnMouseUp()
	{
		this.isPress = false;
		this.pingPongMove.enabled = true;
	}

	protected override void Update()
	{
		base.Update();
		// CheckContructable returns false, so the guide plane is set to the disallowed state on
		// every frame. While the mouse is held, a message is logged on each frame.
		if (this.CheckContructable())
		{
			this.guidePlane.SetAllowState(true);
		}
		else
		{
			this.guidePlane.SetAllowState(false);
		}
		if (this.isPress)
		{
			CatDebugger.Log("移动建筑物todo");
		}
	}

	private void FixedUpdate()
	{
	}

	private bool CheckContructable()
	{
		return false;
	}
}
