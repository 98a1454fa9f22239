/*
 * Shows a speech bubble that follows an actor's mount point and hands itself back to its pool when
 * its lifetime runs out. The manager takes a bubble from the pool and calls SetDialogueContent,
 * which binds the actor, resets the three-second timer and sizes the background to fit the text.
 * After that, LateUpdate moves the bubble every frame and counts the timer down. The object's
 * layer decides whether the bubble is placed on the screen-space canvas or as a world-space
 * billboard.
 */
using UnityEngine;
using UnityEngine.UI;


public class DialogueDbubble : FollowGameObject
{
    private Image imgBg = null;
    private Text MText = null;
    private RectTransform rectBg = null;
    private RectTransform rectTxt = null;
    private Font font = null;
    private int fontSize;
    /// <summary>
    /// Scratch value reused for each glyph lookup while the text width is measured.
    /// </summary>
    private CharacterInfo characterInfo;
    private string content = string.Empty;
    private float width ;
    /// <summary>
    /// Seconds left before the bubble recycles itself; every SetDialogueContent call resets it to
    /// 3.
    /// </summary>
    private float lifeTime = 3;


    protected override void OnAwake()
    {
        base.OnAwake();
        imgBg = GetComponentInChildren<Image>();
        rectBg = imgBg.GetComponent<RectTransform>();

        MText = GetComponentInChildren<Text>();
        rectTxt = MText.GetComponent<RectTransform>();
        font = MText.font;
        fontSize = MText.fontSize;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (followObj != null)
        {
            if (gameObject.layer == Layer.UILayer)
            {
                transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset);
                // Zeroing local z keeps the bubble flat on the canvas plane, whatever depth the
                // conversion produced.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            }
            else if(gameObject.layer == Layer.UI3DLayer)
            {
                transform.position = followObj.position + offset;
                // Copying the camera's rotation keeps the bubble facing the camera.
                transform.rotation = CameraManager.MainCamera.transform.rotation;
            }
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            // Lifetime is over, so the bubble is handed back to the pool intact for reuse.
            Recycle();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A bubble destroyed outright is still handed back to the pool.
        DialogueDbubbleMgr.Recycle(this);
    }
    /// <summary>
    /// 设置气泡信息
    /// </summary>
    /// <param name="_actor">绑定Actor</param>
    /// <param name="_offset">绑定Actor的偏移量</param>
    /// <param name="_content">文字信息 内容</param>
    public void SetDialogueContent(Actor _actor, Vector3 _offset, string _content)
    {
        followObj = _actor.MountPoint;
        offset = _offset;
        width = 0;
        lifeTime = 3;
        MText.text = _content;
        string s = _content;
        // Glyphs must be in the font texture before GetCharacterInfo can report their widths.
        font.RequestCharactersInTexture(s, fontSize, FontStyle.Normal);
        for (int i = 0; i < s.Length; i++)
        {
            font.GetCharacterInfo(s[i], out characterInfo, fontSize);
            width += characterInfo.width;
        }
        // Background width is the summed glyph width plus the absolute left and right insets of
        // the text rect, e.g. 120 + 10 + 10 = 140. The background height is left unchanged.
        rectBg.sizeDelta = new Vector2(width + Mathf.Abs(rectTxt.offsetMin.x) + Mathf.Abs(rectTxt.offsetMax.x), rectBg.sizeDelta.y);

    }

    public void Recycle()
    {
        DialogueDbubbleMgr.Recycle(this);
    }
}
