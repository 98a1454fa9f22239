/*
 * A floating pickup tip. SetContent writes the item name and count. For items other than gold it
 * also sets quality-coloured text and the background, icon and frame sprites; gold hides all three
 * images. Update fades every text and image linearly over LifeTime while drifting the tip upward.
 * At the end, OnLifeEnd restores full alpha and returns the tip to TipMgr, so SetContent resets
 * the timer for each reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDropTipController : MonoBehaviour
{
    private Image __item_bg;
    private Image __item;
    private Image __item_frame;
    private Text __item_name;
    private Text __item_staict;
    private Text __item_count;

    //最大存在时间
    public float LifeTime = 2f;
    //计时器  消亡时间
    private float timer = 0f;
    RectTransform rect;
    public void SetContent(ItemStack _itemStack)
    {
        // Restarts the fade for a tip reused from the pool.
        timer = 0f;
        RefUniformItem refdata = _itemStack.Item.UniformRefdata;
        __item_name.text = RefLanguage.GetLanguage(refdata.Name).Content;
        __item_count.text = _itemStack.Count.ToString();
        // Gold hides the three images, and the text colours are left as they are.
        if (refdata.ItemType == ItemType.Gold)
        {
            __item_bg.gameObject.SetActive(false);
            __item.gameObject.SetActive(false);
            __item_frame.gameObject.SetActive(false);
        }
        else
        {
            __item_bg.gameObject.SetActive(true);
            __item.gameObject.SetActive(true);
            __item_frame.gameObject.SetActive(true);

            // Quality is both the index into QualityColor and the suffix of the sprite keys;
            // quality 3 gives "equipQualityBG_3" and "equipQualityFrame_3".
            __item_name.color = Constant.QualityColor[refdata.Quality];
            __item_staict.color = Constant.QualityColor[refdata.Quality];
            __item_count.color = Constant.QualityColor[refdata.Quality];
            
            RefIcon.SetSprite(__item_bg, "equipQualityBG_" + refdata.Quality);
            RefIcon.SetSprite(__item, refdata.Icon);
            RefIcon.SetSprite(__item_frame, "equipQualityFrame_" + refdata.Quality);
        }
        
    }

    void Awake()
    {
        __item_name = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_Name");
        __item_staict = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_static");
        __item_count = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_Count");

        __item_bg = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_BG");
        __item = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_ItemIcon");
        __item_frame = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_ItemFrame");

        // rect is null if this object has no RectTransform.
        rect = transform as RectTransform;
    }
    void Update()
    {
        if (timer < LifeTime)
        {
            timer += Time.deltaTime;
            // The timer is advanced before alpha is computed. With LifeTime 2, a timer of 0.5
            // gives alpha 0.75, and alpha reaches 0 as the timer reaches LifeTime.
            float alpha = (LifeTime - timer) / LifeTime;
            __item_name.color = new Color(__item_name.color.r, __item_name.color.g, __item_name.color.b, alpha);
            __item_staict.color = new Color(__item_staict.color.r, __item_staict.color.g, __item_staict.color.b, alpha);
            __item_count.color = new Color(__item_count.color.r, __item_count.color.g, __item_count.color.b, alpha);

            __item_bg.color = new Color(__item_bg.color.r, __item_bg.color.g, __item_bg.color.b, alpha);
            __item.color = new Color(__item.color.r, __item.color.g, __item.color.b, alpha);
            __item_frame.color = new Color(__item_frame.color.r, __item_frame.color.g, __item_frame.color.b, alpha);

            // The tip rises 50 units per second in anchored space while fading.
            rect.anchoredPosition3D += new Vector3(0f, 50f * Time.deltaTime, 0f);
        }
        else
        {
            OnLifeEnd();
        }
    }

    private void OnLifeEnd()
    {
        // Alpha is reset to 1 with RGB kept, so the pooled tip is visible on its next use.
        __item_name.color = new Color(__item_name.color.r, __item_name.color.g, __item_name.color.b, 1f);
        __item_staict.color = new Color(__item_staict.color.r, __item_staict.color.g, __item_staict.color.b, 1f);
        __item_count.color = new Color(__item_count.color.r, __item_count.color.g, __item_count.color.b, 1f);
        __item_bg.color = new Color(__item_bg.color.r, __item_bg.color.g, __item_bg.color.b, 1f);
        __item.color = new Color(__item.color.r, __item.color.g, __item.color.b, 1f);
        __item_frame.color = new Color(__item_frame.color.r, __item_frame.color.g, __item_frame.color.b, 1f);
        TipMgr.RecycleItemDropTip(this);
    }
}
