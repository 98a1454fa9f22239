/*
 * Drives a loading bar from an integer percentage. SetProgress moves the slider, slides a marker
 * image between a left and a right anchor, and sets the marker's scale and the background colour.
 * ResetProgressState puts them all back to the empty state. Awake must have found the child
 * controls before either method is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSliderCtrl : MonoBehaviour
{
    /// <summary>
    /// Used as an integer divisor: progress / 10 is 0 for progress 0–9 and at least 1 from 10 on.
    /// Lerp clamps t, so the marker scale is 0 below 10 and 1 from 10 on.
    /// </summary>
    private const int scaleEndProgress = 10;			//缩放完成进度（该进度一下不开始缩放）
    private const int alphaEndProgress = 20;			//渐变alpha完成度

    private Slider Prg_ResourceLoading;					//进度条
    private GameObject Go_Left;							//左边界位置控制器
    private GameObject Go_Right;						//右边界位置控制器
    private Image Img_Point;							//跳动小方片
    private Image Background;							//背景图片

    void Awake()
    {
        Prg_ResourceLoading = UGUITool.GetChildControl<Slider>(gameObject, "Prg_ResourceLoading");
        Img_Point = UGUITool.GetChildControl<Image>(gameObject, "Prg_ResourceLoading/Img_Point");
        Go_Left = transform.Find("Prg_ResourceLoading/Background/Go_Left").gameObject;
        Go_Right = transform.Find("Prg_ResourceLoading/Background/Go_Right").gameObject;
        Background = UGUITool.GetChildControl<Image>(gameObject, "Prg_ResourceLoading/Background");
    }

    public void SetProgress(int progress)
    {
        // Progress is treated as a percentage and clamped, so 150 gives 1 and -5 gives 0.
        float value = Mathf.Clamp01(progress * 0.01f);
        Prg_ResourceLoading.value = value;

        // The marker's x follows the slider value between the two anchors' world x, for example
        // halfway at 50. Its y and z come from the left anchor.
        Img_Point.transform.position = new Vector3(Mathf.Lerp(Go_Left.transform.position.x, Go_Right.transform.position.x, value),
            Go_Left.transform.position.y,
            Go_Left.transform.position.z);
        
        float scaleFactor = Mathf.Lerp(0, 1f, progress / scaleEndProgress);

        Img_Point.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

        float alphaFactor = Mathf.Lerp(0, 255f, progress / alphaEndProgress);
        Background.color = new Color(alphaFactor, alphaFactor, alphaFactor, alphaFactor);
    }

    /// <summary>
    /// Returns to the empty state: slider at 0, marker on the left anchor at zero scale, background
    /// fully transparent.
    /// </summary>
    public void ResetProgressState()
    {
        Prg_ResourceLoading.value = 0;
        Img_Point.transform.position = Go_Left.transform.position;
        Img_Point.transform.localScale = Vector3.zero;
        Background.color = new Color(0,0,0,0);

    }
}
