/*
 * Runs a three-tab window of hint lists taken from PowerUpBiz: the level-up and other tabs share
 * one scroll view, and the equip tab uses a second scroll view with quality and slot drop-down
 * filters. OnInitGUI finds controls by hierarchy path. OnAfterOpen and OnPreClose add and remove
 * the tab and drop-down listeners. AddSubscribe creates the biz object, subscribes the filter
 * buttons and resets the window to the level-up tab. The two filter indices persist between
 * clicks, and GetEquipList combines them: it picks entries by quality, removes those of other
 * slots, then sorts the result by quality and ItemID, both descending.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class PowerUpWin : UIBaseWindow,IEscapeClickHandler {
    //提升
    Button Btn_LevelUp;
    //装备
    Button Btn_Equip;
    //属性
    Button Btn_Other;
    Image Img_LevelUp_Bg;
    Image Img_Equip_Bg;
    Image Img_Other_Bg;
    Text Txt_LevelUp;
    Text Txt_Equip;
    Text Txt_Other;

    GameObject Go_Layout;
    GameObject Go_EquipLayout;
    GameObject Go_BtnList;

    Button Btn_Part;
    Button Btn_Rarity;
    Text Txt_Part;
    Text Txt_Rarity;
    Image Img_Add_Part;
    Image Img_Add_Rarity;

    GameObject Go_RarityMask;
    GameObject Go_PartMask;
    /// <summary>
    /// Seven buttons each; a button's array index is the case number GetEquipList uses for quality
    /// or slot.
    /// </summary>
    Button[] BtnList_Rarity = new Button[7];
    Button[] BtnList_Part = new Button[7];

    /// <summary>
    /// Filled with the Go_PowerUpListItem of every child under Go_List; a child without that
    /// component adds a null.
    /// </summary>
    List<Go_PowerUpListItem> ItemList = new List<Go_PowerUpListItem>();

    /// <summary>
    /// Both fields are the same type: this one lives under Go_EquipLayout and serves the equip tab.
    /// </summary>
    PowerUpEquipScrollView powerUpEquipScrollView;
    /// <summary>
    /// This one lives under Go_Layout and serves the level-up and other tabs.
    /// </summary>
    PowerUpEquipScrollView powerUpScrollView;

    //当前的装备筛选
    int curEquipQualityIndex;
    int curEquipSlotIndex;

    List<CombatPowerSecondGuideData> equipList = new List<CombatPowerSecondGuideData>();

    PowerUpBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_LevelUp = UGUITool.GetChildControl<Button>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle0");
        Btn_Equip = UGUITool.GetChildControl<Button>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle1");
        Btn_Other = UGUITool.GetChildControl<Button>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle2");

        Img_LevelUp_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle0/Checkmark");
        Img_Equip_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle1/Checkmark");
        Img_Other_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle2/Checkmark");

        Txt_LevelUp = UGUITool.GetChildControl<Text>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle0/Label");
        Txt_Equip = UGUITool.GetChildControl<Text>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle1/Label");
        Txt_Other = UGUITool.GetChildControl<Text>(gameObject, "Go_PowerUp/Go_ToggleList/Tog_Toggle2/Label");

        Go_Layout = transform.Find("Go_PowerUp/Go_Layout").gameObject;
        Go_EquipLayout = transform.Find("Go_PowerUp/Go_EquipLayout").gameObject;
        Go_BtnList = transform.Find("Go_PowerUp/Go_EquipLayout/Go_BtnList").gameObject;

        Btn_Part = UGUITool.GetChildControl<Button>(Go_BtnList, "Btn_Part");
        Btn_Rarity = UGUITool.GetChildControl<Button>(Go_BtnList, "Btn_Rarity");
        Txt_Part = UGUITool.GetChildControl<Text>(Btn_Part.gameObject, "Text");
        Txt_Rarity = UGUITool.GetChildControl<Text>(Btn_Rarity.gameObject, "Text");
        Img_Add_Part = UGUITool.GetChildControl<Image>(Btn_Part.gameObject, "Img_Add");
        Img_Add_Rarity = UGUITool.GetChildControl<Image>(Btn_Rarity.gameObject, "Img_Add");

        Go_RarityMask = transform.Find("Go_PowerUp/Go_EquipLayout/Go_RarityMask").gameObject;
        Go_PartMask = transform.Find("Go_PowerUp/Go_EquipLayout/Go_PartMask").gameObject;

        // Children named Btn_Rarity0 to Btn_Rarity6 (and Btn_Part0 to Btn_Part6 below) must exist,
        // or the array gets nulls that break AddSubscribe.
        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            BtnList_Rarity[i] = UGUITool.GetChildControl<Button>(Go_RarityMask, string.Format("Go_RarityList/Btn_Rarity{0}", i));
        }

        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            BtnList_Part[i] = UGUITool.GetChildControl<Button>(Go_PartMask, string.Format("Go_PartList/Btn_Part{0}", i));
        }

        GameObject goListTmp = Go_Layout.transform.Find("Go_ScrollRect/Go_List").gameObject;
        ItemList.Clear();
        for (int i = 0; i < goListTmp.transform.childCount; i++)
        {
            ItemList.Add(goListTmp.transform.GetChild(i).GetComponent<Go_PowerUpListItem>());
        }

        powerUpEquipScrollView = UGUITool.GetChildControl<PowerUpEquipScrollView>(Go_EquipLayout, "Go_ScrollRect");
        powerUpScrollView = UGUITool.GetChildControl<PowerUpEquipScrollView>(Go_Layout, "Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners added here on every open are cleared in OnPreClose, so they do not pile up
        // across openings.
        Btn_LevelUp.onClick.AddListener(Btn_LevelUp_OnClick);
        Btn_Equip.onClick.AddListener(Btn_Equip_OnClick);
        Btn_Other.onClick.AddListener(Btn_Other_OnClick);

        Btn_Part.onClick.AddListener(Btn_Part_OnClick);
        Btn_Rarity.onClick.AddListener(Btn_Rarity_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_LevelUp.onClick.RemoveAllListeners();
        Btn_Equip.onClick.RemoveAllListeners();
        Btn_Other.onClick.RemoveAllListeners();

        Btn_Part.onClick.RemoveAllListeners();
        Btn_Rarity.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz must exist before ReSetUi below, which reads biz.IWantUpgrade; it is created again
        // on each AddSubscribe call.
        biz = new PowerUpBiz();

        //品质 按钮列表
        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            // The observable passes the clicked Button itself, which the handler matches against
            // the array to find its index.
            subscribe.Add(BtnList_Rarity[i].OnClickAsObservable2().Subscribe(x => {
            
                OnButtonRarityClick(x);
            
            }));
        }

        //部位 按钮列表
        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            subscribe.Add(BtnList_Part[i].OnClickAsObservable2().Subscribe(x => {
            
                OnButtonPartClick(x);
            
            }));
        }

        //刷新界面状态
        ReSetUi();
    }

    public bool OnEscapeClick()
    {
        // Closes only when fully opened; otherwise returns false to report the escape press as not
        // handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("PowerUpWin", true);
            return true;
        }
        return false;
    }

    //重置界面状态
    void ReSetUi()
    {
        // Resets to the level-up tab and default filters; the equip list is rebuilt only when the
        // equip tab is chosen.
        curEquipQualityIndex = 0;
        curEquipSlotIndex = 0;

        //设置提示项的内容
        SetPagingItem(biz.IWantUpgrade);

        Go_Layout.SetActive(true);
        Go_EquipLayout.SetActive(false);

        Go_RarityMask.SetActive(false);
        Go_PartMask.SetActive(false);

        Txt_Rarity.text = GameMessage.GetLang("$Win_PowerUp_03");
        Txt_Part.text = GameMessage.GetLang("$Win_PowerUp_04");

        // An arrow rotated 180 degrees marks a closed drop-down, and 0 degrees marks an open one.
        Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 180);
        Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);

        Img_LevelUp_Bg.gameObject.SetActive(true);
        Img_Equip_Bg.gameObject.SetActive(false);
        Img_Other_Bg.gameObject.SetActive(false);

        Txt_LevelUp.color = Color.yellow;
        Txt_Equip.color = Color.white;
        Txt_Other.color = Color.white;
    }

    //点击（我想提升）
    void Btn_LevelUp_OnClick()
    {
        // Clicking the tab that is already selected does nothing, so its list is not reloaded.
        if (Img_LevelUp_Bg.gameObject.activeInHierarchy) return;

        Img_LevelUp_Bg.gameObject.SetActive(true);
        Img_Equip_Bg.gameObject.SetActive(false);
        Img_Other_Bg.gameObject.SetActive(false);

        Txt_LevelUp.color = Color.yellow;
        Txt_Equip.color = Color.white;
        Txt_Other.color = Color.white;

        SetPagingType(CombatPowerFristGuideType.LevelUp);
    }

    //点击（装备）
    void Btn_Equip_OnClick()
    {
        if (Img_Equip_Bg.gameObject.activeInHierarchy) return;

        Img_LevelUp_Bg.gameObject.SetActive(false);
        Img_Equip_Bg.gameObject.SetActive(true);
        Img_Other_Bg.gameObject.SetActive(false);

        Txt_LevelUp.color = Color.white;
        Txt_Equip.color = Color.yellow;
        Txt_Other.color = Color.white;

        SetPagingType(CombatPowerFristGuideType.Equip);
    }

    //点击（属性）
    void Btn_Other_OnClick()
    {
        if (Img_Other_Bg.gameObject.activeInHierarchy) return;

        Img_LevelUp_Bg.gameObject.SetActive(false);
        Img_Equip_Bg.gameObject.SetActive(false);
        Img_Other_Bg.gameObject.SetActive(true);

        Txt_LevelUp.color = Color.white;
        Txt_Equip.color = Color.white;
        Txt_Other.color = Color.yellow;

        SetPagingType(CombatPowerFristGuideType.Other);
    }

    //点击（部位）
    void Btn_Part_OnClick()
    {
        // Toggles only the slot drop-down; the quality drop-down is left as it is.
        if (Go_PartMask.activeInHierarchy)
        {
            Go_PartMask.SetActive(false);
            Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_PartMask.SetActive(true);
            Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }

    //点击（品质）
    void Btn_Rarity_OnClick()
    {
        if (Go_RarityMask.activeInHierarchy)
        {
            Go_RarityMask.SetActive(false);
            Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_RarityMask.SetActive(true);
            Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }

    void OnButtonRarityClick(Button _button)
    {
        // The drop-down closes even if the clicked button is not found in the array.
        Go_RarityMask.SetActive(false);
        Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);

        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            if (BtnList_Rarity[i].Equals(_button))
            {
                // The filter button's caption comes from its child "Label", and the equip list is
                // rebuilt with the current slot filter kept.
                Txt_Rarity.text = UGUITool.GetChildControl<Text>(_button.gameObject, "Label").text;

                curEquipQualityIndex = i;
                SetEquipPagingItem(GetEquipList(curEquipQualityIndex,curEquipSlotIndex));
                break;
            }
        }
    }

    void OnButtonPartClick(Button _button)
    {
        Go_PartMask.SetActive(false);
        Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 180);

        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            if (BtnList_Part[i].Equals(_button))
            {
                // Same as the quality handler, but the current quality filter is kept and the slot
                // index changes.
                Txt_Part.text = UGUITool.GetChildControl<Text>(_button.gameObject, "Label").text;

                curEquipSlotIndex = i;
                SetEquipPagingItem(GetEquipList(curEquipQualityIndex,curEquipSlotIndex));

                break;
            }
        }
    }

    //设置提示项的内容
    void SetPagingType(CombatPowerFristGuideType _type)
    {
        // LevelUp and Other both use the shared list view, with different biz lists; Equip
        // rebuilds the filtered list from the stored indices.
        switch (_type)
        {
            case CombatPowerFristGuideType.LevelUp:

                Go_Layout.SetActive(true);
                Go_EquipLayout.SetActive(false);

                SetPagingItem(biz.IWantUpgrade);

                break;

            case CombatPowerFristGuideType.Equip:

                Go_Layout.SetActive(false);
                Go_EquipLayout.SetActive(true);

                SetEquipPagingItem(GetEquipList(curEquipQualityIndex, curEquipSlotIndex));

                break;

            case CombatPowerFristGuideType.Other:

                Go_Layout.SetActive(true);
                Go_EquipLayout.SetActive(false);

                SetPagingItem(biz.IWantStrengthen);

                break;
        }
    }

    //设置提示项的内容
    void SetPagingItem(List<CombatPowerSecondGuideData> _list)
    {
        powerUpScrollView.RefreshContent(_list);
    }

    //设置提示项的内容
    void SetEquipPagingItem(List<CombatPowerSecondGuideData> _list)
    {
        powerUpEquipScrollView.RefreshContent(_list);
    }

    //获取装备列表
    List<CombatPowerSecondGuideData> GetEquipList(int _quality,int _slot)
    {
        // A new list each call, so the slot removal below changes only this copy and never the biz
        // lists.
        List<CombatPowerSecondGuideData> list = new List<CombatPowerSecondGuideData>();

        //选择品质 添加
        switch (_quality)
        {
            // Case 0 uses the recommended list, case 1 all of IWantEquip, and cases 2–6 keep
            // entries whose RefUniformItem Quality equals the case number, e.g. case 4 keeps
            // Quality 4. Any other index leaves the list empty.
            case 0://品质（推荐）
                list.AddRange(biz.EquipmentRecommend);
                break;

            case 1://品质（全部）
                list.AddRange(biz.IWantEquip);
                break;

            case 2://品质（普通）
                for (int i = 0; i < biz.IWantEquip.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(biz.IWantEquip[i].id).Quality == 2)
                    {
                        list.Add(biz.IWantEquip[i]);
                    }
                }
                break;

            case 3://品质（良好）

                for (int i = 0; i < biz.IWantEquip.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(biz.IWantEquip[i].id).Quality == 3)
                    {
                        list.Add(biz.IWantEquip[i]);
                    }
                }

                break;

            case 4://品质（精良）

                for (int i = 0; i < biz.IWantEquip.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(biz.IWantEquip[i].id).Quality == 4)
                    {
                        list.Add(biz.IWantEquip[i]);
                    }
                }

                break;

            case 5://品质（超级）

                for (int i = 0; i < biz.IWantEquip.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(biz.IWantEquip[i].id).Quality == 5)
                    {
                        list.Add(biz.IWantEquip[i]);
                    }
                }

                break;

            case 6://品质（完美）

                for (int i = 0; i < biz.IWantEquip.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(biz.IWantEquip[i].id).Quality == 6)
                    {
                        list.Add(biz.IWantEquip[i]);
                    }
                }

                break;
        }

        //选择装备部位 移除
        switch (_slot)
        {
            // Slot case n keeps only entries whose RefEquip Slot is n - 1, e.g. case 3 keeps Slot
            // 2; case 0 removes nothing.
            case 0://装备部位（全部）
                break;

            case 1://装备部位（武器）

                // Looping backwards keeps removals from shifting entries that have not been
                // checked yet.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 0)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;

            case 2://装备部位（衣服）

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 1)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;

            case 3://装备部位（裤子）

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 2)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;

            case 4://装备部位（项链）

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 3)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;

            case 5://装备部位（戒指）

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 4)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;

            case 6://装备部位（头盔）

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 5)
                    {
                        list.Remove(list[i]);
                    }
                }

                break;
        }

        // The list is sorted in place before it is handed to the scroll view.
        SortItem(list);

        return list;
    }

    void SortItem(List<CombatPowerSecondGuideData> _itemList)
    {
        // Sorts by Quality, then ItemID, both descending, e.g. a Quality 5 item comes before a
        // Quality 3 one, and at equal quality ItemID 2002 comes before 2001; each comparison looks
        // both items up again in RefUniformItem.
        _itemList.Sort((a, b) =>
        {
            RefUniformItem aInfo = RefUniformItem.GetRefdata(a.id);
            RefUniformItem bInfo = RefUniformItem.GetRefdata(b.id);
            if (aInfo.Quality > bInfo.Quality)
                return -1;
            else if (aInfo.Quality < bInfo.Quality)
                return 1;

            if (aInfo.ItemID > bInfo.ItemID)
                return -1;
            else if (aInfo.ItemID < bInfo.ItemID)
                return 1;

            return 0;
        });
    }

}
