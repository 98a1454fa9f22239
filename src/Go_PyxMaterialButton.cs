/*
 * One material slot in the crystal strengthening window, showing either an add sign or a chosen
 * item or equipment piece. Init must run once before the other methods, since it looks up the
 * images and registers the click handler. Tapping an empty slot opens the materials window, and
 * tapping a filled slot removes its id from ItemManager's selection, empties the slot and has the
 * parent refresh experience.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Go_PyxMaterialButton : MonoBehaviour {

    SoulCraftStrengthWin parent;

    Button Btn_Item;
    Image Img_ItemIcon;
    Image Img_ItemFrame;
    Image Img_Bg;
    Image Img_Add;
    int Id;
    bool isAddItem;

    
    
    public void Init(SoulCraftStrengthWin _parent)
    {
        parent = _parent;
        Btn_Item = UGUITool.GetChildControl<Button>(gameObject, "Btn_ItemIcon1");
        Img_ItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_ItemFrame");
        Img_Add = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_Add");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1");
        Img_ItemIcon.gameObject.SetActive(false);
        Img_Add.gameObject.SetActive(true);
        Btn_Item.onClick.AddListener(Btn_Item_OnClick);
        isAddItem = false;
    }
    
    public void DrawItem(int _value)
    {
        // Zero means no material and leaves the slot untouched.
        if(_value == 0)
        {
            return;
        }
        Id = _value;
        // The last decimal digit tags the kind and the rest is the id: 12341 is stackable item
        // 1234, and 56782 is backpack equipment 5678.
        if(_value %10 == 1)
        {
            //可叠加道具ID
            RefUniformItem reuItem = RefUniformItem.GetRefdata(_value / 10);
            RefIcon.SetSprite(Img_ItemIcon, reuItem.Icon);
            RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", reuItem.Quality));
            RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", reuItem.Quality));
        }
        else if (_value % 10 == 2)
        {
            //装备id
            HeroEquip heroEquip = Singleton<ItemManager>.Instance.GetEquipFromBackpack(_value / 10);
            RefIcon.SetSprite(Img_ItemIcon, heroEquip.Item.UniformRefdata.Icon);
            RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", heroEquip.Item.UniformRefdata.Quality));
            RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", heroEquip.Item.UniformRefdata.Quality));
        }
        Img_ItemIcon.gameObject.SetActive(true);
        Img_Add.gameObject.SetActive(false);
        isAddItem = true;
    }

    public void RemoveItem()
    {
        Id = 0;
        Img_ItemIcon.gameObject.SetActive(false);
        // An emptied slot falls back to the quality-1 frame and background.
        RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", 1));
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", 1));
        Img_Add.gameObject.SetActive(true);
        isAddItem = false;
        parent.RefreshExp();
    }

    public void ShowEffect()
    {
        if (isAddItem)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_1", 1.0f, true, parent.winInfo.windowType, 0);
            StartCoroutine(MoveEffect(gameObject.transform.position, parent.EquipPostion));
        }
    }
    /// <summary>
    /// After 0.5 s the second effect travels over 0.5 s. Since time counts down, the lerp factor
    /// runs from 1 (at _from) to 0 (at _to), so at time 0.25 the effect is halfway.
    /// </summary>
    IEnumerator MoveEffect(Vector3 _from, Vector3 _to)
    {
        GameObject effect = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_2", 1.0f, true, parent.winInfo.windowType, 0);
        yield return new WaitForSeconds(0.5f);
        float time = 0.5f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            effect.transform.position = Vector3.Lerp(_to, _from, time / 0.5f);
            yield return null;
        }
    }

    void Btn_Item_OnClick()
    {
        if(isAddItem)
        {
            // Only the first entry equal to this slot's Id is removed, so other copies of the same
            // id stay selected.
            for(int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
            {
                if(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] == Id)
                {
                    Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Remove(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]);
                    break;
                }
            }
            RemoveItem();
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthMaterialsWin", null, null);
        }

    }
}
