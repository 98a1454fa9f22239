/*
 * Tints a guide plane's material green or red to show whether building is allowed at its spot.
 * Each enable resets it to the forbidden color, and SetAllowState changes the color only when the
 * state flips.
 */
using UnityEngine;

public class UGCConstructableGuidePlane: MonoBehaviour
{
	private MeshRenderer meshRenderer;

	public Color AllowColor = Color.green;
	public Color ForbidColor = Color.red;

	private bool curAllow;

	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
	}

	void OnEnable()
	{
		curAllow = false;
		meshRenderer.material.SetColor("_Color", ForbidColor);
	}

	/// <summary>
	/// Skipping an unchanged state avoids setting the material color every call.
	/// </summary>
	public void SetAllowState(bool _value)
	{
		if(curAllow == _value)
		{
			return;
		}

		if(_value)
		{
			meshRenderer.material.SetColor("_Color", AllowColor); 
		}
		else
		{
            meshRenderer.material.SetColor("_Color", ForbidColor);
		}

		curAllow = _value;
	} 
}
