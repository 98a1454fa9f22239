/*
 * Lets the player spend up to five materials on the equipment piece in ItemManager.CurShowEquip to
 * raise its EnchantLvl. The selection lives in ItemManager.SelectedPyxUpMaterialList as encoded
 * ints: id*10+1 for an experience stone and instanceId*10+2 for a backpack equip, so stone 38
 * becomes 381. A new CurShowEquip value triggers RefreshUI, which snapshots attribute values,
 * clears the selection and redraws. The buttons fill or submit the list. The PyxUpSuccess message
 * starts an animation chain (ChangePgb_Shards, then ShowLevelUpTip and TipMove on a level gain)
 * during which isButtonCanClick stays false.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SoulCraftStrengthWin : UIBaseWindow, IEscapeClickHandler
{
    #region 属性

    private Text Txt_EquipName;
    private Text Txt_Level;
    /// <summary>
    /// Bar showing experience toward the next level; during an upgrade it animates and shows only
    /// the fractional part of its target.
    /// </summary>
    private Slider Pgb_Shards;
    /// <summary>
    /// Preview bar showing current experience plus the experience of the selected materials, set in
    /// RefreshExp.
    /// </summary>
    private Slider Pgb_ShardsBase;
    private Image Img_Equipquality;
    private Image Img_EquipIcon;
    private Image Img_EquipQualityFrame;
    private GameObject Go_Attribute_Before;
    private GameObject Go_Attribute_After;
    private Text Txt_Tip1;
    private Text Txt_Tip2;
    private Text Txt_Tip;
    private Text Txt_BaseNum;
    private Text Txt_AddNum;
    private Text Txt_TotalNum;

    private Button Btn_Strength;
    private Button Btn_Auto;

    private ImageEffect IE_Btn_Strength;
    private ImageEffect IE_Btn_Auto;

    private GameObject Go_ItemList_root;
    /// <summary>
    /// Five slots; Btn_Auto_OnClick also stops at five entries, so every auto-added entry has a
    /// slot.
    /// </summary>
    private GameObject[] Go_ItemList = new GameObject[5];
    private Go_PyxMaterialButton[] Btn_ItemList = new Go_PyxMaterialButton[5];
    /// <summary>
    /// Equipment being strengthened, copied from CurShowEquip in RefreshUI; most methods read this
    /// field rather than their parameters, so RefreshUI must run before them.
    /// </summary>
    private HeroEquip Equip;
    /// <summary>
    /// Highest EnchantLvl allowed, set in OnPreOpen from the team level.
    /// </summary>
    private int MaxStrengthLv;
    /// <summary>
    /// Floating tip shown on a level gain; created once and moved between this window and the tips
    /// canvas.
    /// </summary>
    private GameObject Go_Tip;

    /// <summary>
    /// World position of the equipment icon.
    /// </summary>
    public Vector3 EquipPostion
    {
        get { return Img_EquipIcon.gameObject.transform.position; }
    }
    //专属强化经验石道具ID
    private int[] pyxExpStoneID = { 36,37,38,39};

    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Txt_EquipName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_EquipName/Txt_EquipName");
        Txt_Level = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_EquipName/Txt_Level");
        Pgb_Shards = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Win/Go_Strength/Pgb_Shards");
        Pgb_ShardsBase = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Win/Go_Strength/Pgb_Shards/Pgb_ShardsBase");
        Img_Equipquality = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Win/Go_Strength/Go_Equip/Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Win/Go_Strength/Go_Equip/Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Win/Go_Strength/Go_Equip/Img_EquipQualityFrame");
        Go_Attribute_Before = transform.Find("Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Go_Attribute_Before").gameObject;
        Go_Attribute_After = transform.Find("Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Go_Attribute_After").gameObject;
        Txt_Tip1 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Txt_Tip1");
        Txt_Tip2 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Txt_Tip2");
        Txt_Tip = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Txt_Tip");
        Txt_BaseNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_BaseNum");
        Txt_AddNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_AddNum");
        Txt_TotalNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_TotalNum");
        Btn_Strength = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Win/Go_Strength/Btn_Strength");
        Btn_Auto = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Win/Go_Strength/Btn_Auto");

        Go_ItemList_root = transform.Find("Go_Win/Go_Strength/Go_ItemList").gameObject;

        for (int i = 0; i < Go_ItemList.Length; i++)
        {
            // Slot objects are numbered from 1, so index 0 finds Go_ItemIcon1.
            Go_ItemList[i] = transform.Find(string.Format("Go_Win/Go_Strength/Go_ItemList/Go_ItemIcon{0}", i + 1)).gameObject;
            Btn_ItemList[i] = UGUITool.AddMissingComponent<Go_PyxMaterialButton>(Go_ItemList[i]);
            Btn_ItemList[i].Init(this);
        }

        IE_Btn_Strength = UGUITool.AddMissingComponent<ImageEffect>(Btn_Strength.gameObject);
        IE_Btn_Auto = UGUITool.AddMissingComponent<ImageEffect>(Btn_Auto.gameObject);
        // The tip prefab is instantiated once here and kept under this window until a level-up
        // moves it.
        Go_Tip = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true)) as GameObject;
        Go_Tip.transform.SetParent(transform);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // These additions pair with the removals in OnPreClose, so handlers are not stacked across
        // reopenings.
        Btn_Strength.onClick.AddListener(Btn_Strength_OnClick);
        Btn_Auto.onClick.AddListener(Btn_Auto_OnClick);

        // While the equipment window is open, this window takes its sibling index, which sets its
        // drawing order among siblings.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened(typeof(HeroEquipWin).Name))
        {
            gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
        }

        // Half the team level, floored: team level 37 gives a limit of 18.
        MaxStrengthLv = Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2f);

        Go_Tip.SetActive(false);
        // Reopens the gate, because a close during an animation stops the coroutines that would
        // reset it.
        isButtonCanClick = true;

        WinMsg.RegisterMsg(WinMsgType.SendPyxUpmaterialId, OnPyxUpMaterialIdChange);
        WinMsg.RegisterMsg(WinMsgType.PyxUpSuccess, OnPyxUpSuccess);
        // Clears effects, coroutines and the tip left over from a previous opening.
        StopAllUIEffect();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Strength.onClick.RemoveAllListeners();
        Btn_Auto.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.SendPyxUpmaterialId, OnPyxUpMaterialIdChange);
        WinMsg.UnregisterMsg(WinMsgType.PyxUpSuccess, OnPyxUpSuccess);
        GameMessage.ClosePressTips();
        StopAllUIEffect();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Each new CurShowEquip value rebuilds the whole window through RefreshUI.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(
            x =>
            {
                RefreshUI();
            }));
    }

    public bool OnEscapeClick()
    {
        // Closes the window and clears the equip buttons' selection state only while opened,
        // returning true only then.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(SoulCraftStrengthWin).Name, true);
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 强化.
    /// </summary>
    private void Btn_Strength_OnClick()
    {
        // Runs before any check, so it also applies to clicks that are then rejected.
        UGUITool.IgnoreRaycast(Btn_Strength.gameObject, 0.5f);
        if (!isButtonCanClick)
        {
            return;
        }

        // No submission once the equip has reached the team-level limit.
        if (MaxStrengthLv <= Equip.EnchantLvl.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftUpgradeLevelMax"), 200f);
            return;
        }

        if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeTip"), 200f);
            return;
        }

        // Decodes each entry by its last digit: 381 puts item id 38 in itemIdList, 12342 puts
        // instance id 1234 in equipIdList; other endings are dropped.
        List<uint> itemIdList = new List<uint>();
        List<uint> equipIdList = new List<uint>();
        for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 1)
            {
                itemIdList.Add((uint)(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10));
            }
            else if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 2)
            {
                equipIdList.Add((uint)(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10));
            }
        }
        // The result comes back as the PyxUpSuccess message, handled by OnPyxUpSuccess.
        Singleton<ItemManager>.Instance.DoPyxStrengthening(itemIdList, equipIdList);

    }

    /// <summary>
    /// Scratch list of encoded candidates, rebuilt on each auto-fill click.
    /// </summary>
    private List<int> materialIdList = new List<int>();
    /// <summary>
    /// False while an upgrade animation runs; both buttons return early then.
    /// </summary>
    private bool isButtonCanClick = true;

    /// <summary>
    /// 自动添加强化材料.
    /// </summary>
    private void Btn_Auto_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Auto.gameObject, 0.5f);
        if (!isButtonCanClick)
        {
            return;
        }

        if (MaxStrengthLv <= Equip.EnchantLvl.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftUpgradeLevelMax"), 200f);
            return;
        }
        // Candidates are built stones first, then equips, so stones take free slots before equips.
        materialIdList.Clear();

        //先加入专属经验道具
        for (int i = pyxExpStoneID.Length - 1; i >= 0; i--)
        {
            // Walks pyxExpStoneID from its last id down and adds one entry per owned unit, so
            // owning 3 of stone 39 adds 391 three times.
            for (int j = 0; j < Singleton<ItemManager>.Instance.GetItemNum(pyxExpStoneID[i]); j++)
            {
                materialIdList.Add(pyxExpStoneID[i] * 10 + 1);
            }
        }

        //再加入专属装备list
        var equipList = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality);
        // Equips come from GetPyx1AndPyx2ListFromBackpack for the shown equip's quality.
        for (int i = 0; i < equipList.Count; i++)
        {
            materialIdList.Add(equipList[i].InstanceId * 10 + 2);
        }

        //剔除已选择的列表
        for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
        {
            // Each selected entry removes at most one matching candidate: two selected 391 entries
            // remove two of three 391 candidates, leaving one.
            for (int j = 0; j < materialIdList.Count; j++)
            {
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] == materialIdList[j])
                {
                    materialIdList.Remove(materialIdList[j]);
                    break;
                }
            }
        }

        // An empty list here means nothing new can be added, even if the backpack still holds
        // selected materials.
        if (materialIdList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeItemLack"), 200f);
            return;
        }

        for (int i = 0; i < materialIdList.Count; i++)
        {
            // Appends candidates in order until the shared list holds five entries.
            if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count >= 5)
            {
                break;
            }
            Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Add(materialIdList[i]);
        }

        RefreshItem();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshUI()
    {
        //UI基础信息
        Equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // With no equip shown, the window keeps its previous contents.
        if (Equip == null)
        {
            return;
        }

        StopAllUIEffect();
        isButtonCanClick = true;
        // Snapshots current attribute values so SetAttribute sees no change on a fresh refresh;
        // later comparisons and ShowLevelUpTip use this snapshot.
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            oldAttribute[i] = (int)Equip.refEquipData.GetPyxBasePropertyValue(i,Equip.EnchantLvl.Value,Equip.PyxBreakLv.Value);
        }
        // Switching equipment discards previously selected materials.
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Clear();
        RefreshItem();
        Txt_EquipName.text = RefLanguage.GetLanguage(Equip.Item.UniformRefdata.Name).Content;
        Txt_EquipName.color = Constant.QualityColor[Equip.Item.UniformRefdata.Quality];
        // Row for the current quality and level; its CostExp is the experience needed to leave
        // this level. PyxExp 40 with CostExp 100 sets the bar to 0.4.
        RefPyxUp nextRefData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        Pgb_Shards.value = (float) Equip.PyxExp.Value/nextRefData.CostExp;
        RefIcon.SetSprite(Img_Equipquality, "equipQualityBG_" + Equip.Item.UniformRefdata.Quality);
        RefIcon.SetSprite(Img_EquipIcon, Equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_EquipQualityFrame, "equipQualityFrame_" + Equip.Item.UniformRefdata.Quality);
        Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
        Txt_AddNum.gameObject.SetActive(false);
        Txt_TotalNum.text = string.Format("/{0}",nextRefData.CostExp);

        SetAttribute(Equip,nextRefData);
    }

    /// <summary>
    /// 刷新限域材料界面.
    /// </summary>
    private void RefreshItem()
    {
        // Slot i shows the i-th selected entry; slots past the end of the list are emptied.
        for (int i = 0; i < Btn_ItemList.Length; i++)
        {
            if (i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count)
            {
                Btn_ItemList[i].DrawItem(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]);
            }
            else
            {
                Btn_ItemList[i].RemoveItem();
            }
        }
        RefreshExp();
    }

    /// <summary>
    /// 设置装备属性面板.
    /// </summary>
    private void SetAttribute(HeroEquip _equip, RefPyxUp _refineData)
    {
        if (_equip == null || _refineData == null)
        { return; }
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);
        Txt_Tip1.gameObject.SetActive(false);
        Txt_Tip2.gameObject.SetActive(false);
        // The level text is hidden at level 0; otherwise it shows the localized prefix followed by
        // the level.
        if (Equip.EnchantLvl.Value != 0)
        {
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), Equip.EnchantLvl.Value);
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.color = Constant.QualityColor[Equip.Item.UniformRefdata.Quality];
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }

        // At the limit, both buttons are grayed and the tip shows EnchantLvl*2+2, the team level
        // that raises the limit: level 18 shows 38, and 38 / 2 = 19.
        if (Equip.EnchantLvl.Value >= MaxStrengthLv)
        {
            IE_Btn_Auto.BeginGray();
            IE_Btn_Strength.BeginGray();
            Txt_Tip.gameObject.SetActive(true);
            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_SoulCraftStrength_04"), Equip.EnchantLvl.Value * 2 + 2);
        }
        else
        {
            IE_Btn_Auto.EndGray();
            IE_Btn_Strength.EndGray();
            Txt_Tip.gameObject.SetActive(false);
        }

        // Plays an effect on each attribute value whose value differs from the snapshot and
        // updates the snapshot, so each change animates once.
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            if (oldAttribute[i] != (int)Equip.refEquipData.GetPyxBasePropertyValue(i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value))
            {
                oldAttribute[i] = (int) Equip.refEquipData.GetPyxBasePropertyValue(i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value);
                Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject, "E_UI_SoulCraftStrength_4", 1f, true,winInfo.windowType);
            }    
        }
        
        // Both branches fill the before and after panels with the current and next level; only the
        // material slots differ, hidden at the limit.
        if (_equip.EnchantLvl.Value >= MaxStrengthLv)
        {
            SetDetailAttribute(Go_Attribute_Before, _equip.EnchantLvl.Value);
            SetDetailAttribute(Go_Attribute_After, _equip.EnchantLvl.Value + 1);
            Go_ItemList_root.SetActive(false);
        }
        else
        {
            SetDetailAttribute(Go_Attribute_Before, _equip.EnchantLvl.Value);
            SetDetailAttribute(Go_Attribute_After, _equip.EnchantLvl.Value + 1);
            Go_ItemList_root.SetActive(true);
        }
    }

    /// <summary>
    /// 设置面板属性数值.
    /// </summary>
    private void SetDetailAttribute(GameObject _go, int _level)
    {
        if (_go == null)
        { return; }

        _go.gameObject.SetActive(true);
        // Text children are numbered from 2, so attribute 0 uses Txt_attribute_2 and Txt_num_2; a
        // missing name text is skipped, but the value text is always written.
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            var txt_Name = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_attribute_{0}", i + 2));
            var txt_Value = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_num_{0}", i + 2));
            if (txt_Name != null)
            {
                txt_Name.text = GameMessage.GetLang(Equip.refEquipData.BaseAttributeType[i].ToString());
            }
            txt_Value.text = "+" + (int)Equip.refEquipData.GetPyxBasePropertyValue(i, _level, Equip.PyxBreakLv.Value);
        }
    }

    /// <summary>
    /// Upgrade result from the PyxUpSuccess payload: experience gained, levels gained, and the
    /// value the progress bar animates to.
    /// </summary>
    private class ExpData
    {
        public int addExp;
        public int addLevel;
        public float addParValue;

        public ExpData(int _addExp, int _addLevel,float _addParValue)
        {
            addExp = _addExp;
            addLevel = _addLevel;
            addParValue = _addParValue;
        }
    }

    /// <summary>
    /// Last shown value per base attribute, with room for two; compared in SetAttribute and
    /// subtracted in ShowLevelUpTip.
    /// </summary>
    private int[] oldAttribute = new int[2];

    private void OnPyxUpSuccess(params object[] _objs)
    {
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Clear();
        // Reads payload elements 1 to 3 as int, int and float; a null or shorter payload only
        // clears the selection.
        if (_objs != null && _objs.Length >= 4)
        {
            ExpData _data = new ExpData((int)_objs[1], (int)_objs[2],(float)_objs[3]);
            IE_Btn_Auto.BeginGray();
            IE_Btn_Strength.BeginGray();
            // Started by name so StopAllUIEffect can stop it by name.
            StartCoroutine("ChangePgb_Shards",_data);
        }
    }

    private IEnumerator ChangePgb_Shards(ExpData _data)
    {
        // Closes the click gate until the chain ends, and each slot plays its effect and is
        // emptied.
        isButtonCanClick = false;
        for (int i = 0; i < Btn_ItemList.Length; i++)
        {
            Btn_ItemList[i].ShowEffect();
            Btn_ItemList[i].RemoveItem();
        }
        yield return new WaitForSeconds(1f);
        if (_data.addLevel == 0)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxUpGradeSuccess"), _data.addExp), 200f);
        }
        else
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxUpGradeLvUp"), _data.addExp, _data.addLevel), 200f);
        }
        float time = 0.5f;
        float to = _data.addParValue;
        float from = Pgb_Shards.value;
        float value = 0;
        // Over 0.5 seconds the value moves from the old bar value to addParValue, and only its
        // fractional part is shown, so the bar wraps at each whole unit: from 0.6 to 1.3 it fills,
        // restarts at 0 and ends near 0.3.
        while (time > 0)
        {
            time -= Time.deltaTime;
            value = Mathf.Lerp(to, from, time / 0.5f);
            Pgb_Shards.value = value - Mathf.FloorToInt(value);            
            yield return null;
        }
        // The final value is recomputed from the equip's own experience and cost.
        Pgb_Shards.value = (float)Equip.PyxExp.Value/RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value).CostExp;
        // On a level gain, ShowLevelUpTip and TipMove finish the chain; the buttons lose their
        // gray here, but clicks stay blocked until TipMove reopens the gate.
        if(_data.addLevel != 0)
        {
            ShowLevelUpTip();
            IE_Btn_Auto.EndGray();
            IE_Btn_Strength.EndGray();
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_EquipIcon.gameObject, "E_UI_SoulCraftStrength_3", 1f, true,winInfo.windowType);
        }
        else
        {
            RefPyxUp refData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
            SetAttribute(Equip, refData);
            RefreshExp();
            isButtonCanClick = true;
        }
    }

    /// <summary>
    /// 当道具ID发生修改.
    /// </summary>
    private void OnPyxUpMaterialIdChange(params object[] _objs)
    {
        RefreshItem();
    }

    public void RefreshExp()
    {
        // Adds up the experience of the selection: a stone gives its RefPyxExp Exp, and a backpack
        // equip gives the Exp of the RefPyxUp row for its quality and enchant level. PyxExp 40,
        // CostExp 100 and two stones worth 30 each show 40, +60 and /100, with the preview bar at
        // 1.0.
        RefPyxUp nextRefData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        int addExp = 0;
        if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count > 0)
        {
            for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
            {
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]%10 == 1)
                {
                    addExp = addExp + RefPyxExp.GetRefData(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]/10).Exp;
                }
                else if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]%10 == 2)
                {
                    HeroEquip equip = Singleton<ItemManager>.Instance.GetEquipFromBackpack(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]/10);
                    addExp = addExp + RefPyxUp.GetRefData(equip.Item.UniformRefdata.Quality,equip.EnchantLvl.Value).Exp;
                }
            }
            Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
            
            Txt_AddNum.gameObject.SetActive(true);
            Txt_AddNum.text = string.Format("+{0}", addExp);
 
            Txt_TotalNum.text = string.Format("/{0}", nextRefData.CostExp);
            Pgb_ShardsBase.value = (float)(Equip.PyxExp.Value + addExp) / nextRefData.CostExp;
        }
        else
        {
            // With nothing selected, the added text is hidden and the preview bar matches current
            // progress.
            Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
            Txt_AddNum.gameObject.SetActive(false);
            Txt_TotalNum.text = string.Format("/{0}", nextRefData.CostExp);
            Pgb_ShardsBase.value = (float)(Equip.PyxExp.Value + addExp) / nextRefData.CostExp;
        }
    }

    /// <summary>
    /// 升级提示
    /// </summary>
    private void ShowLevelUpTip()
    {
        if (Equip == null)
        {
            return;
        }

        string[] attributeFirst = new string[2];
        string[] attribute = new string[2];

        // Each increase is the current value minus the snapshot, so this must run before
        // SetAttribute refreshes oldAttribute, which TipMove does afterwards.
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            attribute[i] = GameMessage.GetLang(Equip.refEquipData.BaseAttributeType[i].ToString());
            attributeFirst[i] = string.Format(
                "+{0}",
                (int)Equip.refEquipData.GetPyxBasePropertyValue(i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value) - oldAttribute[i]);
        }

        // Moves the tip onto the tips canvas for the animation; TipMove and StopAllUIEffect move
        // it back under this window.
        Go_Tip.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        Go_Tip.transform.position = new Vector3(2.2f, 2.5f, HeroEquipWin.Transform.position.z);
        Go_Tip.transform.localScale = Vector3.one * 0.8f;
        Go_Tip.GetComponent<TxtHikeup>().Initinfo(attribute, attributeFirst);

        Go_Tip.SetActive(true);
        iTween.Stop(Go_Tip);
        // ScaleAdd adds the current scale over 0.2 seconds, growing the tip from 0.8 toward 1.6.
        iTween.ScaleAdd(Go_Tip, Go_Tip.transform.localScale, 0.2f);
        StartCoroutine("TipMove", Go_Tip);     
    }

    private IEnumerator TipMove(GameObject _go)
    {
        // Waits out the grow step, then shrinks the tip to zero while it flies to the before panel
        // over 0.4 seconds.
        yield return new WaitForSeconds(0.2f);
        iTween.ScaleTo(_go, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "EaseType", iTween.EaseType.easeInOutQuad));
        iTween.MoveTo(_go, iTween.Hash("position", Go_Attribute_Before.transform.position, "EaseType", iTween.EaseType.easeInOutQuad, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget",
                this.gameObject, "oncompleteparams", _go));
        yield return new WaitForSeconds(0.4f);
        iTween.Stop(_go);
        _go.SetActive(false);
        Go_Tip.transform.SetParent(gameObject.transform);

        // After hiding the tip, refreshes panels and experience for the new level and reopens the
        // gate, ending the upgrade chain.
        RefPyxUp refData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        
        IE_Btn_Auto.EndGray();
        IE_Btn_Strength.EndGray();
        SetAttribute(Equip, refData);
        RefreshExp();
        isButtonCanClick = true;
    }

    private void StopAllUIEffect()
    {
        // Stops effects on the icon, on two attribute values and on the five slots, then both
        // named coroutines and the tip's tween, and hides the tip back under this window.
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject);
        for (int i = 0; i < 2; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject);
        }

        for (int i = 0; i < Go_ItemList.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(Go_ItemList[i]);
        }
        StopCoroutine("ChangePgb_Shards");
        StopCoroutine("TipMove");
        iTween.Stop(Go_Tip);

        Go_Tip.transform.SetParent(gameObject.transform);
        Go_Tip.SetActive(false);
    }
}
