/*
 * Shows the result of a unique-weapon upgrade: the weapon before and after, and the attribute
 * bonus the new level adds. AddSubscribe reads the business object and fills both views. InitInfo
 * then starts a timed effect chain, and only after it ends does a click anywhere close the window.
 * On close, the hero's properties are recalculated and the four effects are stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Widgets of one weapon view; SignList holds one level mark per possible level, found as Img_Sign0
/// upward under Go_Sign. The struct is passed by value, but its images and list are references, so
/// edits through a copy reach the shown widgets.
/// </summary>
public struct EquipUniqueItem
{
    public GameObject Parent;
    public Image Img_Icon;
    public Image Img_Frame;
    public Image Img_Bg;
    Transform Go_Sign;
    public List<Image> SignList;

    public EquipUniqueItem(GameObject _parent)
    {
        Parent = _parent;
        Img_Icon = UGUITool.GetChildControl<Image>(_parent, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(_parent, "Img_Frame");
        Img_Bg = UGUITool.GetChildControl<Image>(_parent, "Img_Bg");
        Go_Sign = _parent.transform.Find("Go_Sign");

        SignList = new List<Image>();
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.MaxUniqueLevel; i++)
        {
            SignList.Add(Go_Sign.Find(string.Format("Img_Sign{0}", i)).GetComponent<Image>());
        }
    }
}
public class UniqueEquipUpgradeSuccessWin : UIBaseWindow, IPointerClickHandler 
{

 #region Variable

    Text txtAttribute;// 加成属性;
    EquipUniqueItem goNextEquip;//下一级的神兵信息
    EquipUniqueItem goCurEquip;//当前神兵信息
    Image imgArrow;

    UniqueEquipBiz biz;
    /// <summary>
    /// False until PlayEffect finishes; reset on every open.
    /// </summary>
    bool isCanClosed;

    int heroID;
    #endregion

    #region Init

    #region GUI
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtAttribute = UGUITool.GetChildControl<Text>(gameObject, "Go_UpgradeSuccess/Go_AttributeBonus/Txt_Attribute");
        goNextEquip = new EquipUniqueItem(transform.Find("Go_UpgradeSuccess/Go_UniqueEquip/Go_NextEquip").gameObject);
        goCurEquip = new EquipUniqueItem(transform.Find("Go_UpgradeSuccess/Go_UniqueEquip/Go_CurEquip").gameObject);

        imgArrow = UGUITool.GetChildControl<Image>(gameObject, "Go_UpgradeSuccess/Go_UniqueEquip/Img_Arrow");
    }
    #endregion

    #region AfterOpen
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1, true, winInfo.windowType);
    }
    #endregion

    #region PreClose
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Recalculates properties for the hero stored by InitInfo.
        HeroModule.BizHero.CalculateProperties(heroID, false);
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_BuildingItemDrop_1");
        Singleton<SFXPlay>.Instance.Stop(goCurEquip.Img_Icon.gameObject, "E_WeaponEvolution_2");
        Singleton<SFXPlay>.Instance.Stop(imgArrow.gameObject, "E_WeaponEvolution_4");
        Singleton<SFXPlay>.Instance.Stop(goNextEquip.Img_Icon.gameObject, "E_WeaponEvolution_2_1");
    }
    #endregion

    #region AddSubscribe
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as UniqueEquipBiz;
        isCanClosed = false;
        InitInfo();
    }
    #endregion

    #endregion

    #region Methods

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isCanClosed)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipUpgradeSuccessWin", true);
        } 
    }

    void InitInfo()
    {
        heroID = biz.ActorId;
        RefUniformItem cur = RefUniformItem.GetRefdata(biz.UniqueEquipId);
        // The "current" view shows the level just below the business object's level, clamped at 0.
        // For level 3 it reads the row for level 2 and takes id+1 as the next row, which relies on
        // consecutive ids.
        int curLevel = Mathf.Clamp(biz.UniqueEquiLevel - 1, 0, int.MaxValue);
        int curID = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, curLevel);
        RefUniqueWeaponConf curCofNfo = RefUniqueWeaponConf.GetRefData(curID);

        int maxLevel = RefGeneral.GetIntValue("UniqueMaxLevel", 0);
        RefUniqueWeaponConf nexteCofNfo = RefUniqueWeaponConf.GetRefData(curID + 1);

        InitEquipUniqueItem(goCurEquip, cur, curCofNfo);
        InitEquipUniqueItem(goNextEquip, cur, nexteCofNfo);

        // Without a property row, the method returns before the text is set and the effect chain
        // starts.
        RefProperties proRef = RefProperties.GetRefData((int)nexteCofNfo.attributeList[0]);

        if (proRef == null)
        {
            return;
        }

        // When isPercent is 1 the value is in hundredths of a percent, so 150 shows as 1.5%.
        string attrValueText = nexteCofNfo.isPercent != 1 ? nexteCofNfo.attrValue.ToString() : string.Format("{0}%", nexteCofNfo.attrValue * 0.01);
        txtAttribute.text = string.Format("{0}+{1}", GameMessage.GetLang(proRef.Name), attrValueText);

        StartCoroutine("PlayEffect");
    }

    /// <summary>
    /// Plays the effects on the current icon, the arrow and the next icon, staggered after 0.5, 0.2
    /// and 0.2 s; clicks close the window 1.1 s after the start.
    /// </summary>
    IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(0.5f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goCurEquip.Img_Icon.gameObject, "E_WeaponEvolution_2", 1, true, WindowType.Flag);

        yield return new WaitForSeconds(0.2f);

        Singleton<SFXPlay>.Instance.PlayUIEffect(imgArrow.gameObject, "E_WeaponEvolution_4", 1, true, WindowType.Flag);

        yield return new WaitForSeconds(0.2f);

        Singleton<SFXPlay>.Instance.PlayUIEffect(goNextEquip.Img_Icon.gameObject, "E_WeaponEvolution_2_1", 1, true, WindowType.Flag);

        yield return new WaitForSeconds(0.2f);

        isCanClosed = true;
    }

    /// <summary>
    /// Shows one mark per level, using the sprite for quality minus one, and hides the rest; level
    /// 2 at quality 3 shows Img_Sign0 and Img_Sign1 with UniqueEquipQuality2.
    /// </summary>
    void InitEquipUniqueItem(EquipUniqueItem _curitem, RefUniformItem _item, RefUniqueWeaponConf _info)
    {
        RefIcon.SetSprite(_curitem.Img_Icon, _info.uniWeaponIcon);
        RefIcon.SetSprite(_curitem.Img_Bg, string.Format("equipQualityBG_{0}", _info.quality));
        RefIcon.SetSprite(_curitem.Img_Frame, string.Format("equipQualityFrame_{0}", _info.quality));

        for (int i = 0; i < _curitem.SignList.Count; i++)
        {
            if (i < _info.level)
            {
                RefIcon.SetSprite(_curitem.SignList[i], string.Format("UniqueEquipQuality{0}", _info.quality - 1));
            }

            _curitem.SignList[i].gameObject.SetActive(i < _info.level);
        }
    }
    #endregion
}
