/*
 * Switches the attached Image between a gray material and its default material, and sets its
 * sprite by key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageEffect:MonoBehaviour
{
    // 图片
    private Image image;
    //灰色材质
    private static Material grayMat;

    // Use this for initialization
    private void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// 设置为灰色
    /// </summary>
    public void BeginGray()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (grayMat == null)
        {
            // grayMat is static, so the copy is made on the first BeginGray call and reused by
            // every ImageEffect after that.
            grayMat = UGUITool.GUIGrayMaterialCopy();
        }
        //需要共用唯一的材质，否则性能会奇差
        image.material = grayMat;
    }

    /// <summary>
    /// 从灰色变回原来颜色
    /// </summary>
    public void EndGray()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        // A null material makes the Image render with its default material again.
        image.material = null;
    }

    public void SetIcon(string _spriteKey)
    {
        RefIcon.SetSprite(image, _spriteKey);
    }
}
