using LuaFramework;
using UnityEngine;

/// <summary>
/// Base of the framework's behaviours, with the facade and the Lua manager at hand.
/// </summary>
public class Base : MonoBehaviour
{
    protected AppFacade facade
    {
        get { return AppFacade.Instance; }
    }

    protected LuaManager LuaManager
    {
        get { return facade.GetManager<LuaManager>(ManagerName.Lua); }
    }
}
