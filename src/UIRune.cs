/*
 * Drives one rune cell in two modes. Material cells show owned over needed count, and path cells
 * show a selection highlight. Both modes go through SetRune, which binds the child controls once,
 * sets the icon and quality frame from reference data, and rewires the button. A click publishes
 * the cell's item to RuneOperationWin.CurrentSelectRune, and DoDestory removes the listener and
 * forgets the item.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 符文合成界面中的一个符文格：中间一排显示材料（拥有/需要），顶部一排显示合成路径。
/// 点击后把该节点设为当前合成目标。
/// </summary>
public class UIRune : MonoBehaviour
{
    private RelationQueueItem __item;
    private Button __btn;
    private Image __icon;
    private Image __quality;
    private Text __count;
    private GameObject __selected;

    private void BindController()
    {
        // The button reference doubles as the "already bound" flag, so the child lookups run only
        // on the first SetRune.
        if (__btn != null)
        {
            return;
        }
        __btn = UGUITool.AddMissingComponent<Button>(transform);
        __icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        __quality = UGUITool.GetChildControl<Image>(gameObject, "Img_Quality");
        __count = UGUITool.GetChildControl<Text>(gameObject, "Txt_Count");
        // The prefab must have an Img_Selected child, because the lookup result is used without a
        // null check.
        __selected = UGUITool.GetChildControl<Transform>(gameObject, "Img_Selected").gameObject;
    }

    /// <summary>
    /// 材料格：数量不足时显示红色，_showCount 为假时不显示数量
    /// </summary>
    public void SetComposeMidRune(RelationQueueItem _item, int _needCount, bool _showCount)
    {
        SetRune(_item);
        __selected.SetActive(false);
        __count.gameObject.SetActive(_showCount);
        int own = Singleton<ItemManager>.Instance.GetItemNum(_item.id);
        // For example, owning 3 of 5 shows "3/5" in red, and owning 5 or more shows white.
        __count.text = string.Format("{0}/{1}", own, _needCount);
        __count.color = own >= _needCount ? Color.white : Color.red;
    }

    /// <summary>
    /// 路径格：_isCurrent 为当前正在合成的符文
    /// </summary>
    public void SetComposeTopRune(RelationQueueItem _item, bool _isCurrent)
    {
        SetRune(_item);
        __selected.SetActive(_isCurrent);
        __count.gameObject.SetActive(false);
    }

    public void DoDestory()
    {
        if (__btn != null)
        {
            __btn.onClick.RemoveAllListeners();
        }
        __item = null;
    }

    private void SetRune(RelationQueueItem _item)
    {
        BindController();
        __item = _item;
        RefUniformItem refItem = RefUniformItem.GetRefdata(_item.id);
        RefIcon.SetSprite(__icon, refItem.Icon);
        // The frame sprite name is built from the quality value, so quality 4 gives
        // "equipQualityFrame_4".
        RefIcon.SetSprite(__quality, "equipQualityFrame_" + refItem.Quality);
        // Clearing first keeps exactly one OnClick listener when the same cell is set again.
        __btn.onClick.RemoveAllListeners();
        __btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Nothing happens when the cell has been cleared or its item is already the current
        // selection.
        if (__item == null || RuneOperationWin.CurrentSelectRune.Value == __item)
        {
            return;
        }
        RuneOperationWin.CurrentSelectRune.Value = __item;
    }
}
