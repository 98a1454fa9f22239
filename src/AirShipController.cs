/*
 * Singleton MonoBehaviour whose lifecycle methods do nothing beyond the base Awake.
 */
using UnityEngine;

public class AirShipController : SingletonMonoBehaviour<AirShipController>
{
    protected override void Awake()
    {
        base.Awake();
    }

	void Start ()
    {
		
	}

    void OnDestroy()
    {

    }
}
