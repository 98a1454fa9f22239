/*
 * Main treasure window: it builds one list entry per treasure record and a fixed set of ten
 * upgrade effect lines, then redraws the attribute numbers, effect texts and action buttons
 * whenever the shared selection changes. AddSubscribe fixes the order: it selects the first
 * treasure, builds or reuses the list and text objects, and only then subscribes, so the first
 * redraw finds all ten effect texts already in place. Button listeners are added on open and all
 * removed before close.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SpiritWeaponsMainWin : UIBaseWindow
{
    /// <summary>
    /// Sets how many effect lines are made and filled; StepsEffectDescription must have at least
    /// this many entries.
    /// </summary>
    private const int MaxSpiritWeaponsEfect = 10;            //进阶效果总数
    private GameObject gocontentSpiritWeapons;               //宝物进阶列表
    private GameObject goAdvanceEffect;                      //进阶效果
    private GameObject gocontentAdvanceEffects;              //进阶效果列表
    private Text txtAddAttributeLifeNum;                     //增加生命文字
    private Text txtAddPhysicsDEFNum;                        //增加物防文字
    private Text txtAddPhysicsAtcNum;                        //增加攻击文字
    private Button btnChange;                                //更换按钮
    private Button btnUpgrade;                               //升级按钮
    private Button btnActivate;                              //激活按钮
    private Button btnFiton;                                 //装备按钮
    private List<Text> _effecttxtList = new List<Text>();    //进阶效果文本列表
    /// <summary>
    /// Entries are kept across openings and reused by index, so reopening does not duplicate them.
    /// </summary>
    private List<GameObject> _goGrouplist = new List<GameObject>(); //已创建的物品存放列表


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goAdvanceEffect = transform.Find("Go_AdvanceEffect").gameObject;
        gocontentAdvanceEffects = goAdvanceEffect.transform.Find("Panel_AdvanceEffectList/Content_AdvanceEffects").gameObject;
        gocontentSpiritWeapons = transform.Find("Plane_SpiritWeaponsList/Content_SpiritWeapons").gameObject;
        txtAddAttributeLifeNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BaseAttribute/Text_AddAttributeLife/Text_AddAttributeLifeNum");
        txtAddPhysicsDEFNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BaseAttribute/Text_AddPhysicsDEF/Text_AddPhysicsDEFNum");
        txtAddPhysicsAtcNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BaseAttribute/Text_AddPhysicsAtc/Text_AddPhysicsAtcNum");
        btnChange = UGUITool.GetChildControl<Button>(this.gameObject, "Button_Change");
        btnUpgrade = UGUITool.GetChildControl<Button>(this.gameObject, "Button_Upgrade");
        btnActivate = UGUITool.GetChildControl<Button>(this.gameObject, "Button_Activate");
        btnFiton = UGUITool.GetChildControl<Button>(this.gameObject, "Button_Fiton");

    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Paired with RemoveAllListeners in OnPreClose, so reopening does not stack handlers.
        btnChange.onClick.AddListener(ButtonChange_OnClick);
        btnUpgrade.onClick.AddListener(ButtonUpgrade_OnClick);
        btnActivate.onClick.AddListener(ButtonActivate_OnClick);
        btnFiton.onClick.AddListener(ButtonFiton_OnClick);
    }
    /// <summary>
    /// 添加观察者
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Selecting index 0 before the list is built means each new entry's subscription first
        // sees that item, so the first entry comes up highlighted; the list must not be empty.
        Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Value = Singleton<SpiritWeaponsMgr>.Instance.ClientSpiritWeaponsList[0];
        // Must come before the subscription below, because its immediate callback writes to
        // _effecttxtList.
        InitAllSpiritWeapons();

        subscribe.Add(Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(
            x => {
                OnChaneInformation(x);
            }));
    }
    /// <summary>
    /// 刷新界面信息
    /// </summary>
    /// <param name="_info">宝具信息</param>    
    private void OnChaneInformation(ClientSpiritWeapons _info)
    {
        // Base attribute slots 0, 1 and 2 are shown as life, physical defence and attack; the
        // array needs at least three values.
        txtAddAttributeLifeNum.text = _info.RefCraftEssence.BaseAttributeValue[0].ToString();
        txtAddPhysicsDEFNum.text = _info.RefCraftEssence.BaseAttributeValue[1].ToString();
        txtAddPhysicsAtcNum.text = _info.RefCraftEssence.BaseAttributeValue[2].ToString();
        for (int _index = 0; _index < MaxSpiritWeaponsEfect; _index++)
        {
            // Lines are numbered from 1, so _index 0 shows the label for step 1 with description
            // 0.
            _effecttxtList[_index].text = string.Format("进阶{0}：{1}", _index + 1, _info.RefCraftEssence.StepsEffectDescription[_index]);
        }
        // An inactive treasure shows only the activate button; an active one shows equip and
        // upgrade; change is hidden in both cases.
        if (!_info.IsActive.Value)
        {
            btnActivate.gameObject.SetActive(true);
            btnChange.gameObject.SetActive(false);
            btnFiton.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
        }
        else
        {
            btnActivate.gameObject.SetActive(false);
            btnChange.gameObject.SetActive(false);
            btnFiton.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
        }

    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnUpgrade.onClick.RemoveAllListeners();
        btnChange.onClick.RemoveAllListeners();
        btnActivate.onClick.RemoveAllListeners();
        btnFiton.onClick.RemoveAllListeners();

    }
    /// <summary>
    /// 初始化宝物列表
    /// </summary>
    private void InitAllSpiritWeapons()
    {
        GameObject _go;
        // Objects beyond the cached count are created; earlier ones are only reactivated. For
        // example, with 3 cached and GetCount() returning 5, indices 3 and 4 are instantiated and
        // bound, and 0 to 2 are set active again without rebinding.
        for (int _index = 0; _index < RefCraftEssence.GetCount(); _index++)
        {
            if (_index >= _goGrouplist.Count)
            {
                _go = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_SpiritWeapons", false, true)) as GameObject;
                _go.transform.SetParent(gocontentSpiritWeapons.transform);
                // Sets local z to 0 after reparenting, keeping the entry on the list's plane.
                _go.transform.localPosition = new Vector3(_go.transform.localPosition.x, _go.transform.localPosition.y, 0);
                _go.transform.localScale = Vector3.one;
                // InitSpiritWeaponsInfo runs only for newly created entries, so each entry
                // subscribes once for its whole life.
                SpiritWeaponsInfo _item = _go.AddMissingComponent<SpiritWeaponsInfo>();
                _item.InitSpiritWeaponsInfo(_index);
                _goGrouplist.Add(_go);
            }
            else
            {
                _goGrouplist[_index].SetActive(true);
            }
        }
        Text _txt;
        for (int _index = 0; _index < MaxSpiritWeaponsEfect; _index++)
        {
            if (_index >= _effecttxtList.Count)
            {
                // Texts start empty; OnChaneInformation fills them on the first selection
                // callback.
                _txt = UGUITool.CreateText(gocontentAdvanceEffects.transform, string.Empty, 40, Color.black);
                _effecttxtList.Add(_txt);
            }
            else
            {
                _effecttxtList[_index].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 触发变更
    /// </summary>
    private void ButtonChange_OnClick()
    {
        // Change and equip both just show the shared not-available tip.
        GameMessage.TipsMessage(RefLanguage.GetLanguage("NotAvailable").Content);
    }
    /// <summary>
    /// 触发升级
    /// </summary>
    private void ButtonUpgrade_OnClick()
    {
        // Upgrade and activate each open their own window by name.
        Singleton<UIWindowController>.Instance.OpenWindow("SpiritWeaponUpgradeWin");
    }
    /// <summary>
    /// 触发激活
    /// </summary>
    private void ButtonActivate_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("SpiritWeaponActionWin");
    }
    /// <summary>
    /// 触发装备
    /// </summary>
    private void ButtonFiton_OnClick()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("NotAvailable").Content);
    }
}
