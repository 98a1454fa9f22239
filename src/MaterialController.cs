/*
 * Unity component that only holds two material references set in the Inspector.
 */
using UnityEngine;

public class MaterialController : MonoBehaviour {
	
	public Material Material1;
	public Material Material2;

}
