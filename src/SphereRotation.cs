/*
 * Rotates the object every frame by SpeedX, SpeedY and SpeedZ degrees per second about its local
 * axes.
 */
using UnityEngine;

public class SphereRotation : MonoBehaviour {

    public float SpeedX;
    public float SpeedY;
    public float SpeedZ;

    void Update() 
    {
        transform.Rotate(new Vector3(SpeedX * Time.deltaTime, SpeedY * Time.deltaTime, SpeedZ * Time.deltaTime));    
    }
}
