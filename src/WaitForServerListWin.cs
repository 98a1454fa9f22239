/*
 * Waiting screen shown while the server list loads. It works the same way as the network-link
 * waiting window, but uses the "WaitForServerList" text. Update tracks real elapsed time and
 * cycles a one- to four-dot suffix into the hint every half second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 联网上特殊场景画面
/// </summary>
public class WaitForServerListWin : UIBaseWindow {
    private GameObject goBackgroundContainer;
    private Image imgCircelRing;
    private GameObject goHitMessage;
    private Text txtHitMessage;
    /// <summary>
    /// 文字动画列表序号
    /// </summary>
    private int index = 0;
    private float timer = 0;
    private float timeAtLastFrame = 0.0f;
    private float deltaTime = 0.0f;
    /// <summary>
    /// 文字动画刷新时间
    /// </summary>
    private float interval = 0.5f;
    private string[] hitMessagePostfix = new string[] { ".", "..", "...", "...." };
    private string msg = string.Empty;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        goBackgroundContainer = transform.Find("GO_BackGround").gameObject;
        imgCircelRing = UGUITool.GetChildControl<Image>(goBackgroundContainer, "Img_CircleRing");
        goHitMessage = transform.Find("GO_HitMessage").gameObject;
        txtHitMessage = UGUITool.GetChildControl<Text>(goHitMessage, "Txt_HitMessage");
        // 准备大厅数据中
        msg = GameMessage.GetLang("WaitForServerList");
    }

    protected override void Update() {
        base.Update();
        // The timing comes from realtimeSinceStartup, so Time.timeScale does not affect the
        // animation; the large first-frame delta forces an immediate first update.
        deltaTime = Time.realtimeSinceStartup - timeAtLastFrame;
        timeAtLastFrame = Time.realtimeSinceStartup;
        timer -= deltaTime;
        if (timer < 0.0f)
        {
            timer = interval;
            // The localized string supplies the layout, and {0} receives the current dot suffix.
            txtHitMessage.text = string.Format(msg, hitMessagePostfix[index]);
            index++;
            // Resets to the first suffix after the fourth, so the cycle repeats every 2 s.
            if (index >= hitMessagePostfix.Length)
            {
                index = 0;
            }
        }
    }
}
