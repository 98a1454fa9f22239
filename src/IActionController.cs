/// <summary>
/// ExecuteCommand runs a command now and PushCommand waits behind the running one; the queue edits
/// below never touch the running command.
/// </summary>
public interface IActionController
{
    /// <summary>
    /// 立即执行指定指令
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns>false表示不排队场中有实际指令执行中，true表示执行中</returns>
    bool ExecuteCommand(ActionCmd _cmd);

    /// <summary>
    /// 把指定指令压栈，等场中指令执行结束后执行
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns>false表示不能排队，通常是场中有优先级更高的指令，true表示压栈成功</returns>
    bool PushCommand(ActionCmd _cmd);

    /// <summary>
    /// 取消指定指令（如果那条指令正在执行中，是场中的，则不受影响）
    /// </summary>
    /// <param name="_cmd"></param>
    void CancelCommand(ActionCmd _cmd);

    /// <summary>
    /// 清空指令队列（执行中的不受影响）
    /// </summary>
    void ClearCommand();
}
