using UnityEngine;
using XMLModels;


/// <summary>
/// Marker component with no members.
/// </summary>
public class qb_Object : MonoBehaviour {
}
