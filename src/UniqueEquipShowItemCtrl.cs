/*
 * Fills one row of a unique equipment list for a single quality tier: the tier's background and
 * frame, the first entry's icon, and up to four attribute lines. Each attribute line is greyed out
 * until the hero's unique weapon level reaches that entry's level. Init stores the parent window
 * and tier. SetSelectedBg and OnPointerClick later compare that tier with the parent's curQuality,
 * either to highlight the row or to ask the parent to switch to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DataTable;
using UnityEngine.EventSystems;

public class UniqueEquipShowItemCtrl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_Selected;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private int quality;
    private UniqueEquipShowWin parent;

    /// <summary>
    /// The four attribute lines, found in Awake under Go_Attribute0 to Go_Attribute3.
    /// </summary>
    private GameObject[] Go_AttributeArray = new GameObject[4];
    private void Awake()
    {
        Img_Selected = UGUITool.GetChildControl<Image>(gameObject, "Go_Background/Img_Selected");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Frame");

        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            Go_AttributeArray[i] = transform.Find(string.Format("Go_Attribute{0}", i)).gameObject;
        }
    }

    /// <summary>
    /// The first entry's icon is used when there is one; entries past four are not shown, and
    /// slots without an entry are hidden.
    /// </summary>
    public void Init(int _heroId, UniqueEquipShowWin _parent, int _quality, List<RefUniqueWeaponConf> _refdataList)
    {
        parent = _parent;
        quality = _quality;
        if (_refdataList.Count > 0)
        {
            RefIcon.SetSprite(Img_Icon, _refdataList[0].uniWeaponIcon);
        }
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", _quality));
        // Highlighted when this tier is the one the parent currently shows; SetSelectedBg repeats
        // the check after the parent changes.
        Img_Selected.gameObject.SetActive(parent.curQuality == quality);

        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            if (i < _refdataList.Count)
            {
                Go_AttributeArray[i].SetActive(true);
                // Each entry is drawn against the level returned by GetUniqueWeapon.
                SetAttribute(Go_AttributeArray[i], _refdataList[i],HeroModule.BizHero.GetUniqueWeapon());
            }
            else
            {
                Go_AttributeArray[i].SetActive(false);
            }

        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        HeroInfoWin heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        // A click switches the parent only for another tier, and only once the hero info window
        // exists and its actor has loaded. The parent receives quality minus one, so tier 3 calls
        // SetUniqueEquipShow(2).
        if (parent != null && parent.curQuality != quality && heroInfoWin!=null && heroInfoWin.GetIsActorLoadFinished())
        {
            parent.SetUniqueEquipShow(quality - 1);
        }
    }

    public void SetSelectedBg()
    {
        Img_Selected.gameObject.SetActive(parent.curQuality == quality);
    }

    private void SetAttribute(GameObject _go, RefUniqueWeaponConf _refdata, int _level)
    {
        Text Txt_Level = UGUITool.GetChildControl<Text>(_go, "Txt_Level");
        Text Txt_Attribute = UGUITool.GetChildControl<Text>(_go, "Txt_Attribute");
        Text Txt_Num = UGUITool.GetChildControl<Text>(_go, "Txt_Num");

        if(Txt_Level != null)
        {
            // Level, name and value turn grey while the passed level is below the entry's
            // reallevel; otherwise level and name are white and the value green.
            Txt_Level.color = (_level < _refdata.reallevel) ? Constant.UniquePropertyGray : Color.white;
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _refdata.reallevel);
        }
        
        if(Txt_Attribute != null)
        {
            Txt_Attribute.color = (_level < _refdata.reallevel) ? Constant.UniquePropertyGray : Color.white;
            // The name is the language text keyed by the enum name of the entry's first attribute.
            Txt_Attribute.text = GameMessage.GetLang(((ConstDefine.EquipAttributeType)_refdata.attributeList[0]).ToString());
        }
       
        if(Txt_Num != null)
        {
            Txt_Num.color = (_level < _refdata.reallevel) ? Constant.UniquePropertyGray : Color.green;
            // With isPercent 1 the value is scaled by 0.01 and shown with %, so 250 becomes +
            // 2.5%; any other flag shows it unchanged as + 250.
            if (_refdata.isPercent != 1)
            {
                Txt_Num.text = string.Format("+ {0}", _refdata.attrValue);
            }
            else
            {
                Txt_Num.text = string.Format("+ {0}%", _refdata.attrValue * 0.01);
            }
        }
     
    }
}
