using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 游戏结束界面
/// </summary>
public class GameOverWin : UIBaseWindow
{
    private Button GiveupClose;

    protected override void OnInitGUI()
    {
        GiveupClose = transform.Find("Btn_GameoverSure").GetComponent<Button>();
        GiveupClose.onClick.AddListener(GiveupClose_OnClick);
    }

    void GiveupClose_OnClick()
    {
        // Reset the battle mode before leaving, so level selection starts in multiplayer mode.
        GeneralDefine.battleMode = BattleMode.MultiPlayer;
        // Close this window first, then go back to the level selection: the stage is quit, and
        // the city comes back at the chapter map, where the stages are chosen.
        Singleton<UIWindowController>.Instance.CloseWindow("GameOverWin", true);
        MsgSender.SendMsg(SendType.QuitStage);
    }
}
