/*
 * Sets the sprites, colors and visibility of an icon image and a frame image. Sprite keys go to
 * RefIcon.SetSprite only when they are non-empty, so a null or empty key keeps the current sprite,
 * and calling Init without a frame key leaves the frame as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class IconAndFrame : MonoBehaviour
{
    public Image imgIcon;
    public Image imgFrame;

    public void Init(string icon, string frame = null)
    {
        if (!string.IsNullOrEmpty(icon))
        {
            RefIcon.SetSprite(imgIcon, icon);
        }
        if (!string.IsNullOrEmpty(frame))
        {
            RefIcon.SetSprite(imgFrame, frame);
        }
    }

    public void SetIconSprite(string key)
    {
        if (!string.IsNullOrEmpty(key))
        {
            RefIcon.SetSprite(imgIcon, key);
        }
    }

    public void SetFrameSprite(string key)
    {
        if (!string.IsNullOrEmpty(key))
        {
            RefIcon.SetSprite(imgFrame, key);
        }
    }

    public void SetIconColor(Color color)
    {
        imgIcon.color = color;
    }

    public void SetFrameColor(Color color)
    {
        imgFrame.color = color;
    }

    public void HideIcon()
    {
        imgIcon.gameObject.SetActiveEx(false);
    }

    public void ShowIcon()
    {
        imgIcon.gameObject.SetActiveEx(true);
    }

    public void ShowFrame()
    {
        imgFrame.gameObject.SetActiveEx(true);
    }

    public void HideFrame()
    {
        imgFrame.gameObject.SetActiveEx(false);
    }
}
