/*
 * Shows the current hero's unique weapon grouped into four quality tiers. While it is open it
 * hides the hero info and training windows, and it shows them again when it closes or on escape.
 * On open and on every hero switch it loads that hero's weapon config entries, splits them by
 * quality into four preview items, and records the equipped weapon's quality in curQuality.
 * Dragging over the background rotates the hero stage. Releasing the drag or choosing a tier sends
 * a "Show" animation message, and choosing a tier also swaps the displayed weapon model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Actor属性条
/// </summary>
public struct AttributeStrip
{
    /// <summary>
    /// 属性条父物体
    /// </summary>
    public GameObject Parent;
    /// <summary>
    /// 属性条名称
    /// </summary>
    public Text Txt_Attribute;
    /// <summary>
    /// 属性等级加成
    /// </summary>
    public Text Txt_Level;
    /// <summary>
    /// 属性数值
    /// </summary>
    public Text Txt_Num;
    /// <summary>
    /// 属性类型
    /// </summary>
    public ActorPropertyType PropertyType;
    /// <summary>
    /// 初始化函数
    /// </summary>
    /// <param name="_parent"></param>
    public AttributeStrip(GameObject _parent)
    {
        Parent = _parent;
        // The lookups use fixed child names, so the parent's hierarchy must hold Txt_Attribute,
        // Txt_Num and Txt_Level. PropertyType starts at None until a caller assigns one.
        Txt_Attribute = UGUITool.GetChildControl<Text>(_parent, "Txt_Attribute");
        Txt_Num = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
        Txt_Level = UGUITool.GetChildControl<Text>(_parent, "Txt_Level");
        PropertyType = ActorPropertyType.None;
    }   
}

/// <summary>
/// Lifecycle hooks bind and unbind input in pairs: OnAfterOpen adds handlers and OnPreClose removes
/// them, so a reopened window does not stack duplicate handlers.
/// </summary>
public class UniqueEquipShowWin : UIBaseWindow ,IEscapeClickHandler
{
    private Button Btn_Back;
    private Button Btn_Arrow_0;
    private Button Btn_Arrow_1;
    private CPDHandler cpdHandler;
    private Transform heroDragPanel;
    private Transform heroShowPosition;
    /// <summary>
    /// A 1-based quality tier. It is set from the equipped weapon on open and refresh, and to
    /// _level + 1 by SetUniqueEquipShow. Items get this window in Init.
    /// </summary>
    public int curQuality;
    private HeroInfoWin heroInfoWin;
    /// <summary>
    /// Set on pointer down and cleared on pointer up, so OnDrag rotates only during a press that
    /// started on the background.
    /// </summary>
    private bool isStartDrag = false;
    /// <summary>
    /// Four fixed slots. Slot i is the child named Go_UniqueEquipPreviewListItem{i} and shows
    /// entries of quality i + 1.
    /// </summary>
    private UniqueEquipShowItemCtrl[] UniqueEquipShowItemArray = new UniqueEquipShowItemCtrl[4];
    /// <summary>
    /// Rebuilt from scratch on each open and each hero switch.
    /// </summary>
    private List<RefUniqueWeaponConf> refdataList = new List<RefUniqueWeaponConf>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Btn_Back");
        Btn_Arrow_0 = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Go_HeroInfo/Btn_Arrow_0");
        Btn_Arrow_1 = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Go_HeroInfo/Btn_Arrow_1");

        // String.Format appends the index, so the layout must contain children suffixed 0 to 3.
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i] = UGUITool.AddMissingComponent<UniqueEquipShowItemCtrl>(transform.Find(string.Format("Go_UniqueEquipShow/Go_EquipList/Go_ScrollRect/Go_Layout/Go_UniqueEquipPreviewListItem{0}", i)).gameObject);
        }
        // Pointer events come from this background image through CPDHandler.
        cpdHandler = UGUITool.AddMissingComponent<CPDHandler>(transform.Find("Go_UniqueEquipShow/Go_HeroInfo/Image_BG").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Cached here; RefreshUI and the button handlers later use this reference without a null
        // check.
        heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        if (heroInfoWin != null&& heroInfoWin.gameObject != null)
        {
            heroInfoWin.gameObject.SetActive(false);
        }
        UniqueEquipTrainWin uniqueEquipTrainWin = Singleton<UIWindowController>.Instance.GetWindow<UniqueEquipTrainWin>("UniqueEquipTrainWin");
        if (uniqueEquipTrainWin != null && uniqueEquipTrainWin.gameObject != null)
        {
            uniqueEquipTrainWin.gameObject.SetActive(false);
        }
        // Clearing first stops a reopen from appending a second copy of every entry.
        this.refdataList.Clear();
        for (int i = 1; i <= RefGeneral.GetIntValue("UniqueMaxLevel", 0); i++)
        {
            // Config IDs are hero ID * 100 + level. For example, hero 12 at level 3 gives 1203. If
            // UniqueMaxLevel is absent, the default 0 adds nothing and every slot gets an empty
            // list.
            this.refdataList.Add(RefUniqueWeaponConf.GetRefData(HeroModule.BizHero.GetCurrentHero() * 100 + i));
        }
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            List<RefUniqueWeaponConf> _tmpList = new List<RefUniqueWeaponConf>();
            for (int j = 0; j < refdataList.Count; j++)
            {
                // Grouping by quality: slot 0 collects quality 1 entries, slot 3 collects quality
                // 4 entries. Entries with any other quality go to no slot.
                if (i + 1 == refdataList[j].quality)
                {
                    _tmpList.Add(refdataList[j]);
                }               
            }
            UniqueEquipShowItemArray[i].Init(HeroModule.BizHero.GetCurrentHero(), this, i + 1, _tmpList);
        }

        // Takes the quality of the equipped weapon, resolved from the hero and weapon level,
        // before the SetSelectedBg pass below.
        curQuality = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(HeroModule.BizHero.GetCurrentHero(),HeroModule.BizHero.GetUniqueWeapon())).quality;
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // AddListener appends on every open, which is why OnPreClose must remove these before the
        // next open.
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Arrow_0.onClick.AddListener(Btn_Arrow_0_OnClick);
        Btn_Arrow_1.onClick.AddListener(Btn_Arrow_1_OnClick);
        cpdHandler.PointDownHandler.Add(OnPointerDown, false);
        cpdHandler.PointDragHandler.Add(OnDrag, false);
        cpdHandler.PointUpHandler.Add(OnPointerUp, false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The scene lookup runs once and is then cached. It depends on a GameObject named
        // HeroExhibition having UI_Model_Stage and Hero_Position children.
        if (heroDragPanel == null)
        {
            GameObject heroExhibition = GameObject.Find("HeroExhibition");
            heroDragPanel = heroExhibition.transform.Find("UI_Model_Stage");
            heroShowPosition = heroExhibition.transform.Find("Hero_Position");
        }
    }

    //窗口关闭前             
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // RemoveAllListeners also drops any other listener on these buttons, not only the ones
        // added in OnAfterOpen.
        Btn_Back.onClick.RemoveAllListeners();
        Btn_Arrow_0.onClick.RemoveAllListeners();
        Btn_Arrow_1.onClick.RemoveAllListeners();
        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Undoes the hiding done in OnPreOpen.
        HeroInfoWin heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        if (heroInfoWin != null && heroInfoWin.gameObject != null)
        {
            heroInfoWin.gameObject.SetActive(true);
        }
        UniqueEquipTrainWin uniqueEquipTrainWin = Singleton<UIWindowController>.Instance.GetWindow<UniqueEquipTrainWin>("UniqueEquipTrainWin");
        if (uniqueEquipTrainWin != null && uniqueEquipTrainWin.gameObject != null)
        {
            uniqueEquipTrainWin.gameObject.SetActive(true);
        }
    }

    public bool OnEscapeClick()
    {
        HeroInfoWin heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        // Escape is acted on only when the window is fully open and the hero model has finished
        // loading; otherwise it returns false.
        if (windowState == UIBaseWindow.WindowState.Opened && heroInfoWin.GetIsActorLoadFinished())
        {
            Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipShowWin", false);
            // Passes quality - 1 as a 0-based level. For example, quality 3 gives level 2, which
            // selects weapon model index 1 and sets curQuality back to 3.
            SetUniqueEquipShow(RefUniqueWeaponConf.GetRefData( RefUniqueWeaponConf.LevelGetQueWeaponID(HeroModule.BizHero.GetCurrentHero() ,HeroModule.BizHero.GetUniqueWeapon())).quality -1);
            if (heroInfoWin != null && heroInfoWin.gameObject != null)
            {
                heroInfoWin.gameObject.SetActive(true);
            }
            UniqueEquipTrainWin uniqueEquipTrainWin = Singleton<UIWindowController>.Instance.GetWindow<UniqueEquipTrainWin>("UniqueEquipTrainWin");
            if (uniqueEquipTrainWin != null && uniqueEquipTrainWin.gameObject != null)
            {
                uniqueEquipTrainWin.gameObject.SetActive(true);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshUI()
    {
      
        // Destroys the current hero model and loads the newly selected hero's model, then repeats
        // the same rebuild that OnPreOpen does.
        RefActor refActor = RefActor.GetRefData(HeroModule.BizHero.GetCurrentHero());       
        heroInfoWin.DoDestroyHeroGameObjec();
        heroInfoWin.DoLoadActor1(refActor);
        this.refdataList.Clear();
        for (int i = 1; i <= RefGeneral.GetIntValue("UniqueMaxLevel", 0); i++)
        {
            this.refdataList.Add(RefUniqueWeaponConf.GetRefData(HeroModule.BizHero.GetCurrentHero() * 100 + i));
        }
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            List<RefUniqueWeaponConf> _tmpList = new List<RefUniqueWeaponConf>();
            for (int j = 0; j < refdataList.Count; j++)
            {
                if (i + 1 == refdataList[j].quality)
                {
                    _tmpList.Add(refdataList[j]);
                }
            }
            UniqueEquipShowItemArray[i].Init(HeroModule.BizHero.GetCurrentHero(), this, i + 1, _tmpList);
        }

        curQuality = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(HeroModule.BizHero.GetCurrentHero(),HeroModule.BizHero.GetUniqueWeapon())).quality;
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }
    }

    /// <summary>
    /// 返回按钮点击事件
    /// </summary>
    private void Btn_Back_OnClick()
    {
        // Ignored while the actor is still loading, so the window cannot close mid-load.
        if (heroInfoWin.GetIsActorLoadFinished())
        {
            Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipShowWin", true);
            SetUniqueEquipShow(RefUniqueWeaponConf.GetRefData( RefUniqueWeaponConf.LevelGetQueWeaponID(HeroModule.BizHero.GetCurrentHero(),HeroModule.BizHero.GetUniqueWeapon())).quality - 1);
            
        }
           
    }

    private void OnPointerDown(PointerEventData eventData)
    {
        isStartDrag = true;
    }
    private void OnPointerUp(PointerEventData eventData)
    {
        // Releasing the pointer sends the same "Show" animation message as a tier change, then
        // ends the drag.
        HeroShow();
        isStartDrag = false;
    }

    private void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag)
        {
            // Horizontal drag delta becomes a Y rotation with the opposite sign; a delta.x of 5
            // turns both objects by -5 degrees. Both transforms get the same change, so they stay
            // aligned.
            heroDragPanel.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            heroShowPosition.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    private void HeroShow( )
    {
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
    }

    /// <summary>
    /// 切换英雄向左箭头
    /// </summary>
    private void Btn_Arrow_0_OnClick()
    {
        // Switching is blocked until the previous model has loaded, because RefreshUI destroys and
        // reloads the model.
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return;
        }        
        // The left arrow passes 1 to GetNeighbor, and the right arrow passes -1.
        int heroId = HeroModule.BizHero.GetNeighbor(HeroModule.BizHero.GetCurrentHero(),1);
        HeroModule.BizHero.SetCurrentHero(heroId);
        RefreshUI();
    }

    /// <summary>
    /// 切换英雄向右箭头
    /// </summary>
    private void Btn_Arrow_1_OnClick()
    {
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return;
        }
        int heroId = HeroModule.BizHero.GetNeighbor(HeroModule.BizHero.GetCurrentHero(), -1);
        HeroModule.BizHero.SetCurrentHero(heroId);
        RefreshUI();
    }
    /// <summary>
    /// 设置英雄模型
    /// </summary>
    public void SetUniqueEquipShow(int _level)
    {

        // Maps level to a weapon model index: levels 0 and 1 give 0, 2 gives 1, 3 gives 2. Any
        // other level keeps the default 0.
        int quality = 0;
        switch (_level)
        {
            case 0:
                quality = 0;
                break;
            case 1:
                quality = 0;
                break;
            case 2:
                quality = 1;
                break;
            case 3:
                quality = 2;
                break;
        }
        // curQuality comes from the level alone and does not depend on the switch, so level 3
        // gives tier 4 even though it uses model index 2.
        curQuality = _level + 1;
        RefActor refActor = RefActor.GetRefData(HeroModule.BizHero.GetCurrentHero());

        // The model is changed on the hero returned by the static HeroInfoWin.GetShowHero, using
        // the mapped index rather than the level.
        HeroInfoWin.GetShowHero().Changeweapon(refActor, quality);
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
        // Runs after curQuality is updated, so every item refreshes its selected background.
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }
    }
}
