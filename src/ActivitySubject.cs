/*
 * Opens the activity UI: closes every window, sends the Lua-side UI message for Activity with
 * true, then reopens ResourceWin.
 */
using BuildingShow;

/// <summary>
/// 活动
/// </summary>
public class ActivitySubject : IBuildingHandle, IActivity
{
    public ActivitySubject()
	{
		
	}

    public void Execute(BuildingBase _building)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Activity", true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null);
    }
}
