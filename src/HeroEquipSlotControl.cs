/*
 * Shows one equipment slot on screen. ShowEquip sets the icon and quality frame for an equip, or
 * hides the icon when there is none. ShowTips places at most one pooled hint marker from
 * LittleImageTipMgr on the slot, chosen by a HeroEquipSlot.SlotState. Each marker taken from the
 * pool is kept in its own field so it can be returned with the same colour, both when the state
 * changes and when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;


public class HeroEquipSlotControl : MonoBehaviour
{
    public Button btnThis;
    public Image imgFrame;
    public Image imgIcon;
    public Image imgQualityFrame;
    /// <summary>
    /// Each marker field is non-null only while this slot holds that marker from the pool.
    /// </summary>
    private Image plusSign;
    private Image redArrow;
    private Image greenArrow;
    private Image blueArrow;
    private Image orangeArrow;

    public void ShowEquip(HeroEquip _heroEquip)
    {
        // Null hides only the icon; the quality frame keeps its last sprite.
        if (_heroEquip == null)
        {
            imgIcon.gameObject.SetActive(false);
            return;
        }

        imgIcon.gameObject.SetActive(true);
        RefUniformItem _equip = _heroEquip.Item.UniformRefdata;

        if (_equip.Icon != null)
        {
            RefIcon.SetSprite(imgIcon, _equip.Icon);

            // Frame types other than Normal and Shard leave the frame sprite unchanged.
            switch ((ItemFrameType)_equip.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", _equip.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", _equip.Quality));
                    break;
                default:
                    break;
            }
        }
    }

    public void ShowTips(HeroEquipSlot.SlotState _state)
    {
        // Every held marker is recycled first, so calling ShowTips again, even with the same
        // state, never stacks markers.
        if (plusSign != null)
        {
            LittleImageTipMgr.RecyclePlusSign(plusSign, LittleImageTipMgr.PlusColor.GREEN);
            plusSign = null;
        }
        if (redArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(redArrow, LittleImageTipMgr.ArrowColor.RED);
            redArrow = null;
        }
        if (greenArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(greenArrow, LittleImageTipMgr.ArrowColor.GREEN);
            greenArrow = null;
        }
        if (blueArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(blueArrow, LittleImageTipMgr.ArrowColor.BLUE);
            blueArrow = null;
        }
        if (orangeArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(orangeArrow, LittleImageTipMgr.ArrowColor.ORANGE);
            orangeArrow = null;
        }

        // Equipable gets a green plus; UpQualityable gets a red arrow, UpStarLvable blue,
        // Enchantable green and UpGemable orange; None shows nothing.
        switch (_state)
        {
            case HeroEquipSlot.SlotState.None:
                break;
            case HeroEquipSlot.SlotState.Equipable:
                plusSign = LittleImageTipMgr.RequirePlusSign(this.transform as RectTransform, LittleImageTipMgr.PlusColor.GREEN);
                break;
            case HeroEquipSlot.SlotState.UpQualityable:
                redArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.RED);
                break;
            case HeroEquipSlot.SlotState.UpStarLvable:
                blueArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.BLUE);
                break;
            case HeroEquipSlot.SlotState.Enchantable:
                greenArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.GREEN);
                break;
            case HeroEquipSlot.SlotState.UpGemable:
                orangeArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.ORANGE);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns any held markers to the pool with the colour they were taken with, so the pool gets
    /// them back when this slot goes away.
    /// </summary>
    void OnDestroy()
    {
        if (plusSign != null)
        {
            LittleImageTipMgr.RecyclePlusSign(plusSign, LittleImageTipMgr.PlusColor.GREEN);
            plusSign = null;
        }
        if (redArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(redArrow, LittleImageTipMgr.ArrowColor.RED);
            redArrow = null;
        }
        if (greenArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(greenArrow, LittleImageTipMgr.ArrowColor.GREEN);
            greenArrow = null;
        }
        if (blueArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(blueArrow, LittleImageTipMgr.ArrowColor.BLUE);
            blueArrow = null;
        }
        if (orangeArrow != null)
        {
            LittleImageTipMgr.RecycleArrow(orangeArrow, LittleImageTipMgr.ArrowColor.ORANGE);
            orangeArrow = null;
        }
    }
}
