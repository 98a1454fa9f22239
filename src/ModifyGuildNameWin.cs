
/// <summary>
/// Empty window shell: every lifecycle hook only calls the base class, so opening it shows the
/// prefab with no behaviour of its own.
/// </summary>
public class ModifyGuildNameWin : UIBaseWindow
{
    #region method

    /// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    /// <summary>
    /// 窗口打开之前执行的动作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// 添加订阅
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    /// <summary>
    /// 窗口关闭之后执行的动作 
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion
}
