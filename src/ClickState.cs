/// <summary>
/// 按键状态：按下、按住、松开
/// </summary>
public enum ClickState
{
    Press,
    Hold,
    Release,
}
