/// <summary>
/// 竞技场背景窗口，竞技场各窗口打开期间垫在下面
/// </summary>
public class ArenaBgWin : UIBaseWindow
{
}
