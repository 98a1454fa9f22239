/*
 * A debug panel of persisted on/off switches. Each static property reads and writes a LocalSave
 * boolean under a key equal to its own name. The values therefore outlast the session, and other
 * code can read them without the panel being open. ShowOpen draws the toggles in one column at
 * MJDebug's shared position and size, and writes each toggle's result back through its property
 * every time it is drawn.
 */
using UnityEngine;

public class DebugFunction : MonoBehaviour
{
	/// <summary>
	/// 当前debug功能窗口是否打开
	/// </summary>
	public static bool isOpen = false;

	/// <summary>
	/// 当进入显示场景时开启摄像机漫游
	/// </summary>
	public static bool ShowRoam
	{
		get
		{
			return LocalSave.GetBool("ShowRoam");
		}
		set
		{
			LocalSave.SetBool("ShowRoam", value);
		}
	}

	/// <summary>
	/// 窗口打开后GC
	/// </summary>
	public static bool GCAfterWinOpen
	{
		get
		{
			return LocalSave.GetBool("GCAfterWinOpen");
		}
		set
		{
			LocalSave.SetBool("GCAfterWinOpen", value);
		}
	}

	/// <summary>
	/// 使用全键盘操作
	/// </summary>
	public static bool FullKeyboardOperation
	{
		get
		{
			return LocalSave.GetBool("FullKeyboardOperation");
		}
		set
		{
			LocalSave.SetBool("FullKeyboardOperation", value);
		}
	}

	/// <summary>
	/// 开启团队奥义技能领域特效
	/// </summary>
	public static bool UseTeamSkillTerritory
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillTerritory");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillTerritory", value);
		}
	}

	/// <summary>
	/// 开启团队奥义技能镜头推进效果
	/// </summary>
	public static bool UseTeamSkillCamera
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillCamera");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillCamera", value);
		}
	}

	/// <summary>
	/// 开启团队奥义技能黑幕效果
	/// </summary>
	public static bool UseTeamSkillBlackDrop
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillBlackDrop");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillBlackDrop", value);
		}
	}


	#region ui
	public void OnGUI()
	{

		if (isOpen)
		{
			ShowOpen();
		}

	}

	private void ShowOpen()
	{
		// _tempy is the y position of the next row. It starts at MJDebug.UI_POSY so the Close
		// button and the toggles share one column.
		int _tempy = MJDebug.UI_POSY;

		if (GUI.Button(new Rect(MJDebug.UI_POSX, MJDebug.UI_POSY, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), "Close"))
		{
			isOpen = false;
		}
		_tempy += MJDebug.UI_HEIGHT;

		// A second advance leaves one empty row between the Close button and the first toggle.
		_tempy += MJDebug.UI_HEIGHT;
		// Each assignment runs the setter on every GUI pass, so LocalSave.SetBool is called for
		// every toggle each time the panel is drawn, even when nothing changed.
		ShowRoam = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), ShowRoam, "进场景摄像机漫游");
		_tempy += MJDebug.UI_HEIGHT;
		GCAfterWinOpen = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), GCAfterWinOpen, "窗口打开后GC");
		_tempy += MJDebug.UI_HEIGHT;
		FullKeyboardOperation = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), FullKeyboardOperation, "全键盘操作");
		_tempy += MJDebug.UI_HEIGHT;
		UseTeamSkillTerritory = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), UseTeamSkillTerritory, "使用团队技能领域");
		_tempy += MJDebug.UI_HEIGHT;
		UseTeamSkillCamera = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), UseTeamSkillCamera, "使用团队技能镜头");
		_tempy += MJDebug.UI_HEIGHT;
		UseTeamSkillBlackDrop = GUI.Toggle(new Rect(MJDebug.UI_POSX, _tempy, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), UseTeamSkillBlackDrop, "使用团队技能黑幕效果");
	}
	#endregion
}
