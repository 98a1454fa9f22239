/*
 * Checks the Text every frame. When its content is replaced from outside, it reveals the new
 * string from the start at charsPerSecond.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打字机效果：文本内容改变后按每秒字数逐字显示
/// </summary>
[RequireComponent(typeof(Text))]
public class TypewriterEffect : MonoBehaviour
{
    public float charsPerSecond = 20f;

    private Text mText;
    private string fullText = string.Empty;
    private float shownCount;

    void Update()
    {
        if (mText == null)
        {
            mText = GetComponent<Text>();
        }
        string current = mText.text;
        // Text equal to the prefix this effect last wrote is its own output, not new content;
        // anything else restarts the reveal from zero.
        if (current != fullText && (fullText.Length == 0 || current != fullText.Substring(0, Mathf.Min((int)shownCount, fullText.Length))))
        {
            fullText = current;
            shownCount = 0f;
        }
        if (shownCount >= fullText.Length)
        {
            return;
        }
        // Example: at 20 characters per second, 0.5 s of frames reveals 10 characters.
        shownCount += charsPerSecond * Time.deltaTime;
        mText.text = fullText.Substring(0, Mathf.Min((int)shownCount, fullText.Length));
    }
}
