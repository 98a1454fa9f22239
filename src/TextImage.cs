/*
 * Sets an icon by table key on the assigned Image. When none is assigned, it uses the first Image
 * found among the children and keeps it for later calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示一个图标的格子，图标按图标表的键设置
/// </summary>
public class TextImage : MonoBehaviour
{
    public Image image;

    public void SetImage(string _iconKey)
    {
        if (image == null)
        {
            image = GetComponentInChildren<Image>();
        }
        RefIcon.SetSprite(image, _iconKey);
    }
}
