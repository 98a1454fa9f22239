/*
 * Empty Unity component, with no fields or methods of its own.
 */
using UnityEngine;

public class MipMapBiasFix : MonoBehaviour {
	
	
}
