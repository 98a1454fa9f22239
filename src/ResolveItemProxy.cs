/*
 * Shows one item slot with a quality background, icon, frame and count. Awake caches the child
 * controls by path, and SetData, which needs Awake to have run, fills them from the item's
 * reference data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 碎片合成物品项
/// </summary>
public class ResolveItemProxy : MonoBehaviour
{
    /// <summary>
    /// 碎片所属品质底板
    /// </summary>
    private Image imgIconBg;
    /// <summary>
    /// 碎片图标
    /// </summary>
    private Image imgIcon;
    /// <summary>
    /// 数量
    /// </summary>
    private Text txtCount;
    /// <summary>
    /// 碎片图标框
    /// </summary>
    private Image imgQualityFrame;

    void Awake()
    {
        imgIconBg = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Icon");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Frame");
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(int _uniformId, int _count)
    {
        // An unknown id hides the whole slot and leaves its controls untouched.
        RefUniformItem refItem = RefUniformItem.GetRefdata(_uniformId);
        if (refItem == null)
        {
            gameObject.SetActive(false);
            return;
        }
        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", refItem.Quality));
        // Without an icon name, the icon and frame keep their previous sprites; only the
        // background and count change.
        if (!string.IsNullOrEmpty(refItem.Icon))
        {
            RefIcon.SetSprite(imgIcon, refItem.Icon);
            // Frame types other than Normal and Shard leave the frame sprite unchanged.
            switch ((ItemFrameType)refItem.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refItem.Quality));
                    break;
            }
        }
        txtCount.text = _count.ToString();
    }
}
