/*
 * Scrolls system chat messages one at a time from right to left across a masked background bar,
 * then shows the next message or closes the window. OnInitGUI finds the bar and the text.
 * AddSubscribe takes the biz, records half the bar's width and starts the ShowContent coroutine,
 * which moves the text each frame and restarts itself for each further message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MarqueeWin : UIBaseWindow
{
    #region method

	/// <summary>
	/// 聊天文本
	/// </summary>
    private Text Txt_Content;
	/// <summary>
    /// 背景图片
    /// </summary>
    private RectTransform Img_Bg;
    //系统中间公告

	/// <summary>
	/// 给聊天的Biz赋值
	/// </summary>
    private MarqueeWinBiz Biz;
	/// <summary>
	/// 黑框宽度的一半
	/// </summary>
    private float blackboxWight;
	/// <summary>
	/// 右边视线
	/// </summary>
    private float rightmost;

	/// <summary>
	/// 这个窗口的初始化
	/// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Img_Bg = UGUITool.GetChildControl<RectTransform>(this.gameObject, "Go_Mask/Img_Bg");
        Txt_Content = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Mask/Img_Bg/Txt_Content");
    }

	/// <summary>
	/// 窗口打开之后调用
	/// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
	/// <summary>
	/// 窗口关闭之前的动作
	/// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
	/// <summary>
	/// 添加订阅
	/// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        this.Biz = this.windowBiz as MarqueeWinBiz;

		// 做差值用的宽度
        this.blackboxWight = this.Img_Bg.rect.width / 2f;

        StartCoroutine("ShowContent");
    }

    IEnumerator ShowContent()
    {
        ChatData CurData = Biz.GetSysChat();
        if (CurData != null)
        {
            Txt_Content.text = CurData.ChatContent;
            // The text's rect width is read only after this 0.1 s hidden pause, not right after
            // the new content is assigned.
            Txt_Content.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            Txt_Content.gameObject.SetActive(true);
            rightmost = Txt_Content.rectTransform.rect.width;
            Vector3 startPos = Txt_Content.transform.localPosition.SetX(rightmost * 0.5f + blackboxWight);
            Vector3 endpoint = Txt_Content.transform.localPosition.SetX(-(rightmost * 0.5f + blackboxWight));
            Txt_Content.transform.localPosition = startPos;
            float duration = 10f;
            float timer = 0;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                // Clamping lets the final frame reach t = 1 exactly, even when deltaTime
                // overshoots the 10 s duration.
                timer = Mathf.Clamp(timer, 0, duration);
                Txt_Content.transform.localPosition = Vector3.Lerp(startPos, endpoint, timer / duration);
                yield return null;
            }
            // Each further message runs in a new coroutine. A null message ends the coroutine
            // without moving the text or closing the window.
            if (Biz.ContinueShow())
            {
                StartCoroutine("ShowContent");
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("MarqueeWin");
            }
        }
    }

    #endregion
}
