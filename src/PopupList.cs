/*
 * Slides a panel of buttons in and out when a toggle button is clicked, using either an Animator's
 * Open and Close states or iTween moves along one axis. Start offsets the panel by its own width
 * or height in the direction set by m_SliderType and stores that as the collapsed position. Show
 * tweens that local axis to 0, and Hide tweens it back. isUnfold mirrors the open state, the mask
 * area accepts raycasts only while open, and the toggle button turns 180 degrees on open.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 弹出列表
/// </summary>
public class PopupList : MonoBehaviour
{
    /// <summary>
    /// Seconds for each iTween move, fade and button turn.
    /// </summary>
    private const float ANIMATION_TIME = 0.5f;  

    /// <summary>
    /// 展开方向枚举
    /// </summary>
    public enum SliderType
    {
        /// <summary>
        /// 水平靠左
        /// </summary>
        HorizontalLeft = 0,

        /// <summary>
        /// 水平靠右
        /// </summary>
        HorizontalRight = 1,

        /// <summary>
        /// 垂直向上
        /// </summary>
        VerticalUp = 2,

        /// <summary>
        /// 垂直向下
        /// </summary>
        VerticalDown = 3
    }

    /// <summary>
    /// 展开方向
    /// </summary>
    public SliderType m_SliderType;

    /// <summary>
    /// 展开按钮
    /// </summary>
    public Button btnUnfold;

    /// <summary>
    /// 遮罩区域
    /// </summary>
    public GameObject maskArea;

    /// <summary>
    /// 容器节点
    /// </summary>
    public RectTransform BtnParent;

    /// <summary>
    /// 是否开启，动画完成后修改
    /// </summary>
    public ReactiveProperty<bool> isUnfold = new ReactiveProperty<bool>(false);

    /// <summary>
    /// 底图
    /// </summary>
    private Image imgGridBG;

    /// <summary>
    /// When set, the panel's Image starts transparent, fades to full alpha on show and fades back
    /// on hide.
    /// </summary>
    public bool ShowBackGround;

    /// <summary>                        
    /// 记录原始位置
    /// </summary>
    private Vector3 origianlPos;


    /// <summary>
    /// When assigned, Show and Hide only play its Open and Close states and skip all iTween moves.
    /// </summary>
    public Animator animator;

    void Awake()
    {
        // BtnParent must be assigned before Awake; its Image is optional, and when it is missing
        // the background handling does nothing.
        imgGridBG = BtnParent.GetComponent<Image>();
        btnUnfold.onClick.AddListener(UnfoldBtn_Onclick);
    }

    void Start()
    {
        if (ShowBackGround)
        {
            if (imgGridBG != null)
            {
                imgGridBG.enabled = true;
                // Alpha starts at 0 so the first Show can fade it in.
                imgGridBG.color = new Color(imgGridBG.color.r, imgGridBG.color.g, imgGridBG.color.b, 0);
            }
        }
        else
        {
            if (imgGridBG != null)
            {
                imgGridBG.enabled = false;
            }
        }
        // The list starts closed, so the mask is set to ignore raycasts.
        UGUITool.IgnoreRaycast(maskArea);

        RectTransform originalParent = BtnParent.transform.parent as RectTransform;
        RectTransform trans = BtnParent.transform as RectTransform;

        UGUITool.SwitchParent(originalParent, trans);

        switch (m_SliderType)
        {
            case SliderType.HorizontalLeft:

                // Moves the panel one full width along +x from where it was placed; Show later
                // tweens it to local x 0, not back to the placed position.
                trans.localPosition += new Vector3(trans.rect.width, 0, 0);

                break;
            case SliderType.HorizontalRight:

                trans.localPosition -= new Vector3(trans.rect.width, 0, 0);

                break;
            case SliderType.VerticalUp:

                trans.localPosition -= new Vector3(0, trans.rect.height, 0);

                break;
            case SliderType.VerticalDown:

                trans.localPosition += new Vector3(0, trans.rect.height, 0);

                break;
        }
        // Collapsed position that Hide tweens back to.
        origianlPos = trans.localPosition;
    }

    /// <summary>
    /// 展开按钮点击事件
    /// </summary>
    private void UnfoldBtn_Onclick()
    {
        // The flag flips right after the show or hide call starts, not when the tween ends.
        if (isUnfold.Value)
        {
            // During a guide, a close click on a button carrying GuideMaskCtrl is ignored, so the
            // list stays open.
            if (Singleton<GameGuideManager>.Instance.InGuiding)
            {
                var ctrl = btnUnfold.GetComponent<GuideMaskCtrl>();
                if (ctrl != null)
                {
                    return;
                }
            }
            ClosePopupList();
            isUnfold.Value = false;
        }
        else
        {
            OpenPopupList();
            isUnfold.Value = true;
        }
    }

    /// <summary>
    /// 打开弹出列表
    /// </summary>
    private void OpenPopupList()
    {
        Show();
    }

    /// <summary>
    /// 关闭弹出列表
    /// </summary>
    private void ClosePopupList()
    {
        Hide();
    }

    private void Show()
    {
        UGUITool.AcceptRaycast(maskArea);
        if (animator != null)
        {
            // With an animator, the movement, fade and button turn all come from its states.
            animator.Play("Open");
            return;
        }

        switch (m_SliderType)
        {
            case SliderType.HorizontalLeft:
                // Every direction opens to 0 on its axis; only the collapsed offset set in Start
                // differs between them.
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", 0, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.HorizontalRight:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", 0, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.VerticalUp:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", 0, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.VerticalDown:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", 0, "time", ANIMATION_TIME, "islocal", true));
                break;
        }

        if (ShowBackGround)
        {
            iTween.ColorTo(BtnParent.gameObject, iTween.Hash("a", 1f, "time", ANIMATION_TIME));
        }

        // Turns the toggle button 180 degrees around Z to show the open state; Hide turns it back
        // to 0.
        iTween.RotateTo(btnUnfold.gameObject, iTween.Hash("z", 180f, "time", ANIMATION_TIME, "islocal", true));
    }

    private void Hide()
    {
        UGUITool.IgnoreRaycast(maskArea);
        if (animator != null)
        {
            animator.Play("Close");
            return;
        }

        switch (m_SliderType)
        {
            case SliderType.HorizontalLeft:
                // Returns to the collapsed position stored in Start.
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", origianlPos.x, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.HorizontalRight:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", origianlPos.x, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.VerticalUp:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", origianlPos.y, "time", ANIMATION_TIME, "islocal", true));
                break;
            case SliderType.VerticalDown:
                iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", origianlPos.y, "time", ANIMATION_TIME, "islocal", true));
                break;
        }

        if (ShowBackGround)
        {
            iTween.ColorTo(BtnParent.gameObject, iTween.Hash("a", 0f, "time", ANIMATION_TIME));
        }

        iTween.RotateTo(btnUnfold.gameObject, iTween.Hash("z", 0, "time", ANIMATION_TIME, "islocal", true));
    }
    /// <summary>
    /// Enables the background image; does nothing when BtnParent has no Image.
    /// </summary>
    void PreShowAnim()   // 展开动画进行之前打开底图
    {
        if (imgGridBG != null)
        {
            imgGridBG.enabled = true;
        }
    }
    /// <summary>
    /// Disables the background image once collapsed; does nothing when BtnParent has no Image.
    /// </summary>
    void AfterHideAnim()   // 收缩动画播放完毕关闭底图
    {
        if (imgGridBG != null)
        {
            imgGridBG.enabled = false;
        }
    }
}
