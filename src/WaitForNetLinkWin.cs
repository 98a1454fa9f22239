/*
 * Waiting screen shown while the network link comes up. Update measures elapsed real time itself,
 * and every 0.5 s rewrites the hint text from the localized "WaitForNet" format with a suffix of
 * one to four dots, giving a cycling ellipsis.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 联网上特殊场景画面
/// </summary>
public class WaitForNetLinkWin : UIBaseWindow {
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
        msg = GameMessage.GetLang("WaitForNet");
    }

    protected override void Update() {
        base.Update();
        // Uses realtimeSinceStartup rather than Time.deltaTime, so the dots keep animating when
        // time is scaled. On the first frame timeAtLastFrame is 0, so timer goes negative and the
        // text is set at once.
        deltaTime = Time.realtimeSinceStartup - timeAtLastFrame;
        timeAtLastFrame = Time.realtimeSinceStartup;
        timer -= deltaTime;
        if (timer < 0.0f) {
            timer = interval;
            // msg needs a {0} placeholder for the dot suffix to appear.
            txtHitMessage.text = string.Format(msg, hitMessagePostfix[index]);
            index++;
            // Wraps the index, so after "...." the next frame shown is ".".
            if (index >= hitMessagePostfix.Length) {
                index = 0;
            }
        }
    }
}
