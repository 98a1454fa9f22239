/*
 * Empty virtual Unity lifecycle hooks that subclasses override and chain through base.
 */
using UnityEngine;

public class TimeShiftBaseObject : MonoBehaviour {

	protected virtual void  Awake(){
	}

    protected virtual void Start()
    {
	}
	
	protected virtual void Update(){
	}

    protected virtual void OnDestroy()
    {
	}
}
