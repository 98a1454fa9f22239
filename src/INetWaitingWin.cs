/// <summary>
/// Opens and closes a waiting window, each call taking an int.
/// </summary>
public interface INetWaitingWin
{
    void OpenWaitting(int _res);
    void CloseWaitting(int _res);
}
