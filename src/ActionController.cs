using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An action controller on an actor: it handles stopping, standing, turning and running forward;
/// subclasses add the skill and movement commands.
/// </summary>
public class ActionController : BaseActionController
{
    protected Actor actor;
    protected BaseActionObj baseActionObj;

    protected override void OnInit()
    {
        base.OnInit();
        actor = GetComponent<Actor>();
        baseActionObj = GetComponent<BaseActionObj>();
    }

    /// <summary>
    /// The commands preset on the actor before it started (its entrance) run first.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        if (baseActionObj != null)
        {
            List<ActionCmd> presets = baseActionObj.GetPresetActionCmdList();
            for (int i = 0; i < presets.Count; i++)
            {
                PushCommand(presets[i]);
            }
            baseActionObj.ClearPresetActionCmdList();
        }
    }

    protected override void InitCommandDic()
    {
        base.InitCommandDic();

        AddCommandFunc(ActionType.Stop, CMD_Stop);
        AddCommandFunc(ActionType.Stand, CMD_Stand);
        AddCommandFunc(ActionType.FaceTo, CMD_FaceTo);
        AddCommandFunc(ActionType.RunForward, CMD_RunForward);
    }

    private bool CMD_Stop(ActionCmd _cmd)
    {
        if (actor != null && actor.PathFindingAI != null)
        {
            baseActionObj.StopMove();
            return true;
        }
        return baseActionObj.Stand();
    }

    private bool CMD_Stand(ActionCmd _cmd)
    {
        return baseActionObj.Stand();
    }

    /// <summary>
    /// args[0] set turns at once; otherwise the actor turns at its own speed.
    /// </summary>
    private bool CMD_FaceTo(ActionCmd _cmd)
    {
        if (_cmd.args[0] > 0f)
        {
            baseActionObj.FaceDirectionImmediately(_cmd.dest);
        }
        else
        {
            baseActionObj.FaceDirection(_cmd.dest);
        }
        return true;
    }

    private bool CMD_RunForward(ActionCmd _cmd)
    {
        baseActionObj.FaceDirection(baseActionObj.transform.forward);
        return baseActionObj.Run();
    }
}
