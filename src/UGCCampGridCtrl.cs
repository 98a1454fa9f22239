/*
 * Shows or hides the assigned grid object, and does nothing when none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UGCCampGridCtrl : MonoBehaviour 
{
	public GameObject grid;
	
	public void ShowGrid(bool _show)
	{
		if(grid != null)
		{
			grid.SetActive(_show);
		}
	}
}
