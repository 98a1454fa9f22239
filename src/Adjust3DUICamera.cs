/*
 * Multiplies the attached camera's field of view once at Start by a screen scale factor.
 */
using UnityEngine;

public class Adjust3DUICamera : MonoBehaviour {
	void Start()
    {
        Camera c = GetComponent<Camera>(); 
        c.fieldOfView = c.fieldOfView * CatMathUtil.CalculateScreenScale();
    }
}
