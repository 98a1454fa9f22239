/*
 * A debug panel holding a persisted ToggleGuide flag, with a window that draws a Close button.
 */
using UnityEngine;
using NetClient;

public class DebugGuide : MonoBehaviour
{
	public static bool isOpen = false;

	#region 成员属性
	public static bool ToggleGuide
	{
		get
		{
			// The first read stores false so the key exists from then on. Later reads return
			// whatever was last written.
			if (!LocalSave.HasKey("ToggleGuide"))
			{
				LocalSave.SetBool("ToggleGuide", false);
			}
			return LocalSave.GetBool("ToggleGuide");
		}

		set
		{

			if (ToggleGuide != value)
			{
				if (value)
				{
				}
			}
			LocalSave.SetBool("ToggleGuide", value);
		}
	}


	#endregion

	#region ui
	private void OnGUI()
	{
		if (!isOpen)
			return;

		Show_Open();
	}

	private void Show_Open()
	{
		int beginX = Screen.width - 150 * 1;
		int beginY = 10;
		int defaultWidth = 100 * 1;
		int defaultHeight = 40 * Screen.height / 640;

		GUIStyle style = new GUIStyle();
		style.normal.textColor = Color.green;

		if (GUI.Button(new Rect(beginX, beginY, defaultWidth, defaultHeight), "Close"))
		{
			isOpen = false;
		}
		beginY += defaultHeight * 2;
	}
	#endregion
}
