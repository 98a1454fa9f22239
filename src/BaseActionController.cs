using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an actor's commands through one handler per ActionType. A pushed command runs at once when
/// nothing is running, otherwise it waits in the queue; a command with waitForFinish stays running,
/// its handler called every frame, until it completes or its handler fails.
/// </summary>
public class BaseActionController : MonoBehaviour, IActionController
{
    private readonly Dictionary<ActionType, Func<ActionCmd, bool>> commandFuncs = new Dictionary<ActionType, Func<ActionCmd, bool>>();
    private readonly List<ActionCmd> commandQueue = new List<ActionCmd>();
    private ActionCmd runningCmd;

    /// <summary>
    /// Commands run only once the controller has started; dying or leaving the stage stops it. A
    /// stopped controller (its actor taken again from the pool) starts anew on its next update.
    /// </summary>
    public bool IsStarted { get; set; }

    protected void Awake()
    {
        OnInit();
        InitCommandDic();
    }

    protected void Start()
    {
        OnStart();
        IsStarted = true;
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void InitCommandDic()
    {
    }

    protected void AddCommandFunc(ActionType _type, Func<ActionCmd, bool> _func)
    {
        commandFuncs[_type] = _func;
    }

    public bool ExecuteCommand(ActionCmd _cmd)
    {
        runningCmd = null;
        return Run(_cmd);
    }

    public bool PushCommand(ActionCmd _cmd)
    {
        if (_cmd.commandType == ActionType.Stop)
        {
            Stop();
        }
        if (!IsStarted || runningCmd != null)
        {
            commandQueue.Add(_cmd);
            return true;
        }
        return Run(_cmd);
    }

    public void CancelCommand(ActionCmd _cmd)
    {
        commandQueue.Remove(_cmd);
    }

    public void ClearCommand()
    {
        commandQueue.Clear();
    }

    /// <summary>
    /// Drops the running command and every waiting one.
    /// </summary>
    public void Stop()
    {
        runningCmd = null;
        commandQueue.Clear();
    }

    public void Update()
    {
        if (!IsStarted)
        {
            OnStart();
            IsStarted = true;
        }
        if (runningCmd != null && !runningCmd.IsComplete && !Handle(runningCmd))
        {
            runningCmd.SetComplete();
        }
        if (runningCmd != null && runningCmd.IsComplete)
        {
            runningCmd = null;
        }
        while (runningCmd == null && commandQueue.Count > 0)
        {
            ActionCmd cmd = commandQueue[0];
            commandQueue.RemoveAt(0);
            Run(cmd);
        }
    }

    private bool Handle(ActionCmd _cmd)
    {
        Func<ActionCmd, bool> func;
        return commandFuncs.TryGetValue(_cmd.commandType, out func) && func(_cmd);
    }

    private bool Run(ActionCmd _cmd)
    {
        bool result = Handle(_cmd);
        if (result && _cmd.waitForFinish && !_cmd.IsComplete)
        {
            runningCmd = _cmd;
        }
        else
        {
            _cmd.SetComplete();
        }
        return result;
    }
}
