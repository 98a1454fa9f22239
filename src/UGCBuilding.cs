/*
 * Base MonoBehaviour for a building on the UGC grid. It stores type, id and grid index, and places
 * the object at a local position, turned 180° about Y, at unit scale. Both Initialize overloads do
 * this, one from plain values and one from a serialized grid record. Subclasses override the empty
 * virtual hooks for recycling, Awake, Update and pointer click, down and up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class UGCBuilding : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	public int Id;
	public UGC_BUILDING_TYPE Type;
	/// <summary>
	/// -999999 marks that no grid cell has been assigned until Initialize runs.
	/// </summary>
	protected int gridIndex = -999999;
	public NewUGCBuilding ugcBuilding;
	
	public virtual void Initialize (UGC_BUILDING_TYPE _type, int _id, Vector3 _postion,int _gridIndex)
	{
		Type = _type;
		Id = _id;
		gridIndex = _gridIndex;
		
		transform.localPosition = _postion;
		transform.localEulerAngles = new Vector3(0f, -180f, 0f);
		 
		transform.localScale = Vector3.one;
	}

	public virtual void Initialize(UGCGridSerilizeData _serilizeData){
		Type = _serilizeData.mBuildingType;
		Id = _serilizeData.mPlaceBuildingId;
		gridIndex = _serilizeData.mPosIndex;
		
		transform.localPosition = _serilizeData.mLocalPosition;
		transform.localEulerAngles = new Vector3(0f, -180f, 0f);
		transform.localScale = Vector3.one;
	}
 
	public virtual	void Recycle(){
 	}

	protected virtual void Awake(){
		 
	}
	
	protected virtual void Update(){
 		
	}
	
	public virtual void OnPointerClick (PointerEventData eventData)
    {
 	}
	
	public virtual void OnPointerDown(PointerEventData eventData){
 	}
	
	public virtual void OnPointerUp(PointerEventData eventData){
 	}
}
