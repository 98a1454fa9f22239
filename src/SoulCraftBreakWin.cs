/*
 * Drives the window that raises the break level of the equip currently shown by ItemManager, up to
 * level 7. Each change of CurShowEquip runs Refresh, which redraws the name, the icons, the
 * before/after attribute panels and the two cost slots (break stone and spare copies of the same
 * equip). Refresh also greys the button when a break is not possible. The click handler checks the
 * level, the team level and the costs, then calls DoPyxBreak. The PyxBreakSuccess message starts
 * ShowLevelUp, which chains to ShowLevelUpTip and TipMove, and TipMove redraws the panels once the
 * animation ends.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoulCraftBreakWin : UIBaseWindow, IEscapeClickHandler
{

    //获取物体
    Text Txt_EquipName;
    Text Txt_Level;
    Image Img_Equipquality;
    Image Img_EquipIcon;
    Image Img_EquipQualityFrame;
    GameObject Go_attribute;
    GameObject Go_Attribute_Before;
    GameObject Go_Attribute_After;
    GameObject Txt_Tip1;
    GameObject Txt_Tip2;
    GameObject Go_ItemList;
    Text Txt_Tip;
    GameObject Go_Arrow;
    GameObject Go_Item2;
    Image Img_ItemBg1;
    Image Img_ItemIcon1;
    Image Img_ItemFrame1;
    Text Text_Num1;
    Text Text_TotalNum1;

    Image Img_ItemBg2;
    Image Img_ItemIcon2;
    Image Img_ItemFrame2;
    Text Text_Num2;
    Text Text_TotalNum2;

    Button Btn_Break;

    ImageEffect IE_Btn_Break;

    /// <summary>
    /// Highest break level: at or above it the click handler refuses with a tip and the button is
    /// greyed.
    /// </summary>
    int MaxPyxBreakLeve = 7;

    /// <summary>
    /// Item ID of the break stone, used for the first cost slot's icon and count, its press tip and
    /// its acquiring window.
    /// </summary>
    int PyxBreakStoneID = 40;

    HeroEquip equip;

    /// <summary>
    /// Floating text instance that shows attribute gains after a break; it lives under this window
    /// and sits on the tips canvas only while animating.
    /// </summary>
    GameObject Go_Tip;

    bool isButtoCanClick = true;

    /// <summary>
    /// Caches child controls by path once; both cost slots share the same inner layout, so only the
    /// Go_ItemIcon1/Go_ItemIcon2 segment of the path differs.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        //基本信息
        Txt_EquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_EquipName/Txt_EquipName");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_EquipName/Txt_Level");

        //装备
        Img_Equipquality = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_EquipQualityFrame");

        //属性
        Go_Attribute_Before = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Attribute_Before").gameObject;
        Go_Attribute_After = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Attribute_After").gameObject;
        Go_Arrow = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Arrow").gameObject;
        Txt_Tip1 = transform.Find("Go_Win/Go_Break/Go_Attribute/Txt_Tip1").gameObject;
        Txt_Tip2 = transform.Find("Go_Win/Go_Break/Go_Attribute/Txt_Tip2").gameObject;

        //消耗列表
        Go_ItemList = transform.Find("Go_Win/Go_Break/Go_ItemList").gameObject;
        Txt_Tip = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Txt_Tip");
        Img_ItemBg1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1");
        Img_ItemIcon1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Img_ItemFrame");
        Text_Num1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Go_NumLayout/Text_Num");
        Text_TotalNum1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Go_NumLayout/Text_TotalNum");
        Img_ItemBg2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1");
        Img_ItemIcon2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Img_ItemFrame");
        Text_Num2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Go_NumLayout/Text_Num");
        Text_TotalNum2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Go_NumLayout/Text_TotalNum");
        Go_Item2 = transform.Find("Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2").gameObject;

        //按钮
        Btn_Break = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Go_Break/Btn_Break");

        // Pressing a cost slot opens an item tip (the stone for slot 1, the shown equip for slot
        // 2), and releasing closes it.
        UGUITool.AddMissingComponent<ImageAction>(Img_ItemBg1.gameObject).SetPressEvent(0, ShowBreakStoneTip, GameMessage.ClosePressTips);
        UGUITool.AddMissingComponent<ImageAction>(Img_ItemBg2.gameObject).SetPressEvent(0, ShowEquipTip, GameMessage.ClosePressTips);

        IE_Btn_Break = UGUITool.AddMissingComponent<ImageEffect>(Btn_Break.gameObject);

        // Created once and kept hidden; StopAllUIEffect and TipMove hand it back under this window
        // after each use.
        Go_Tip = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true)) as GameObject;

        Go_Tip.transform.SetParent(gameObject.transform);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // When the equip window is open, this window takes that window's sibling index, which
        // moves it to that position in the parent's draw order.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
        }
        Go_Tip.SetActive(false);
        isButtoCanClick = true;
        StopAllUIEffect();
        // Button listener and message registration are undone in OnPreClose, so each open adds one
        // handler of each.
        Btn_Break.onClick.AddListener(Btn_Break_OnClick);
        WinMsg.RegisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Break.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);
        GameMessage.ClosePressTips();
        // Stops effects, the tip tween and both coroutines, so a break animation cut short by
        // closing does not keep running.
        StopAllUIEffect();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Any new shown equip redraws the whole window through Refresh.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            Refresh();
        }));
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
            // Closing by escape also tells listeners to clear the selected look of the equip
            // buttons.
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }

    void Btn_Break_OnClick()
    {
        // Ignores further taps on the button for 0.5 s.
        UGUITool.IgnoreRaycast(Btn_Break.gameObject, 0.5f);
        if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxBreakLevelMax"));
            return;
        }

        // Cost row keyed by the equip's quality and its current level before the break.
        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        if (refPyxBreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxBreakLevelRequire"), refPyxBreak.teamLvNeed));
            return;
        }

        List<uint> equipList = new List<uint>();
        // Collects up to samePyxCost backpack copies with the same item ID, break level 0 and
        // enchant level 1. For example, with samePyxCost 2 and three such copies, only the first
        // two met in dictionary order are taken.
        if (refPyxBreak.samePyxCost > 0)
        {
            foreach (var item in Singleton<ItemManager>.Instance.EquipBackpackDict)
            {
                if (item.Value.Item.UniformRefdata.ItemID == equip.Item.UniformRefdata.ItemID && item.Value.PyxBreakLv.Value == 0 && item.Value.EnchantLvl.Value == 1)
                {
                    equipList.Add((uint)item.Value.InstanceId);
                    if (equipList.Count >= refPyxBreak.samePyxCost)
                        break;
                }
            }
        }

        // The stone shortage is tested before the copy shortage, so when both are short only the
        // stone's acquiring window opens.
        if (refPyxBreak.costNum > Singleton<ItemManager>.Instance.GetItemNum(refPyxBreak.costId))
        {
            ItemAcquiringWayWin.ItemId = PyxBreakStoneID;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }
        if (refPyxBreak.samePyxCost > equipList.Count)
        {
            ItemAcquiringWayWin.ItemId = equip.Item.UniformRefdata.ItemID;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }


        // Only the instance IDs of the consumed copies are passed; the window then waits for
        // PyxBreakSuccess, handled by OnPyxBreak.
        Singleton<ItemManager>.Instance.DoPyxBreak(equipList);
    }

    void Refresh()
    {
        equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // With no shown equip, equip is left null and the old display stays, so ShowEquipTip and
        // ShowLevelUpTip do nothing.
        if (equip == null) { return; }
        // Equips of quality below 4 are not handled here, so the window closes itself when such an
        // equip becomes the shown one.
        if (equip.Item.UniformRefdata.Quality < 4)
        { 
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
            return;
        }
        StopAllUIEffect();
        Txt_EquipName.text = RefLanguage.GetLanguage(equip.Item.UniformRefdata.Name).Content;
        Txt_EquipName.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];

        if (equip.PyxBreakLv.Value != 0)
        {
            Txt_Level.text = string.Format("+{0}", equip.PyxBreakLv.Value);
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }
        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);
        // Greyed at max level, when CheckPyxCanBreak fails, or when the team level is below
        // teamLvNeed; SetAttribute repeats this same test.
        if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve || !equip.CheckPyxCanBreak() || refPyxBreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            IE_Btn_Break.BeginGray();
        }
        else
        {
            IE_Btn_Break.EndGray();
        }
        RefIcon.SetSprite(Img_Equipquality, string.Format("equipQualityBG_{0}", equip.Item.UniformRefdata.Quality));
        RefIcon.SetSprite(Img_EquipIcon, equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}", equip.Item.UniformRefdata.Quality));

        // SetAttribute decides whether the cost list is visible, but both cost slots are still
        // filled afterwards even when that list is hidden.
        SetAttribute(equip);
        SetBreakStone();
        SetEquip();
    }

    void SetBreakStone()
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(PyxBreakStoneID);
        RefIcon.SetSprite(Img_ItemBg1, string.Format("equipQualityBG_{0}", refUniformItem.Quality));
        RefIcon.SetSprite(Img_ItemIcon1, refUniformItem.Icon);
        RefIcon.SetSprite(Img_ItemFrame1, string.Format("equipQualityFrame_{0}", refUniformItem.Quality));

        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);
        // Owned and needed counts go in two texts, with the owned count in red when short; e.g. 3
        // stones against costNum 5 shows a red 3 and a 5.
        Text_Num1.text = Singleton<ItemManager>.Instance.GetItemNum(PyxBreakStoneID).ToString();
        Text_TotalNum1.text = refPyxBreak.costNum.ToString();
        if (Singleton<ItemManager>.Instance.GetItemNum(PyxBreakStoneID) >= refPyxBreak.costNum)
            Text_Num1.color = Color.white;
        else
            Text_Num1.color = Color.red;
    }

    void SetEquip()
    {

        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);
        // A cost row that needs no copies hides the second slot entirely, which also makes
        // ShowLevelUp skip its effects there.
        if (refPyxBreak.samePyxCost == 0)
        {
            Go_Item2.SetActive(false);
            return;
        }
        Go_Item2.SetActive(true);
        RefIcon.SetSprite(Img_ItemBg2, string.Format("equipQualityBG_{0}", equip.Item.UniformRefdata.Quality));
        RefIcon.SetSprite(Img_ItemIcon2, equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_ItemFrame2, string.Format("equipQualityFrame_{0}", equip.Item.UniformRefdata.Quality));
        int samePyxCount = 0;
        // Counts every qualifying copy with no cap, unlike the click handler, which stops at
        // samePyxCost, so the shown count can exceed the requirement.
        foreach (var item in Singleton<ItemManager>.Instance.EquipBackpackDict)
        {
            if (item.Value.Item.UniformRefdata.ItemID == equip.Item.UniformRefdata.ItemID && item.Value.PyxBreakLv.Value == 0)
            {
                if (item.Value.EnchantLvl.Value == 1)
                    samePyxCount++;
            }
        }

        Text_Num2.text = samePyxCount.ToString();
        Text_TotalNum2.text = refPyxBreak.samePyxCost.ToString();

        if (samePyxCount >= refPyxBreak.samePyxCost)
            Text_Num2.color = Color.white;
        else
            Text_Num2.color = Color.red;
    }

    void SetAttribute(HeroEquip _equip)
    {
        if (_equip == null) { return; }

        // Both panels and tips are hidden and the arrow is shown first; each branch below turns
        // back on only what it needs.
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);
        Txt_Tip1.SetActive(false);
        Txt_Tip2.SetActive(false);
        Go_Arrow.SetActive(true);
        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);
        if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve || !equip.CheckPyxCanBreak() || refPyxBreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            IE_Btn_Break.BeginGray();
        }
        else
        {
            IE_Btn_Break.EndGray();
        }
        // The team-level shortage is tested first, so it wins over the max-level case: it shows
        // the current and next level, puts the required level in Txt_Tip and hides the cost list.
        if (refPyxBreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);
            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);
            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_SoulCraftBreak_04"), refPyxBreak.teamLvNeed);
            Txt_Tip.gameObject.SetActive(true);
            Go_ItemList.SetActive(false);
        }
        else if (equip.PyxBreakLv.Value == 0)
        {
            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);
            Go_ItemList.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
        }
        else if (equip.PyxBreakLv.Value >= 7)
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);
            Go_Arrow.SetActive(false);
            Txt_Tip2.SetActive(false);
            Go_ItemList.SetActive(false);
            Txt_Tip.text = "Max Level";
            Txt_Tip.gameObject.SetActive(true);
        }
        else
        {
            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);
            Go_ItemList.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
        }


        if (equip.PyxBreakLv.Value != 0)
        {
            Txt_Level.text = string.Format("+{0}", equip.PyxBreakLv.Value);
            Txt_Level.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
            Txt_Level.gameObject.SetActive(true);
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Fills one panel for the given break level. Rows are named from index 2 (Txt_attribute_2,
    /// Txt_num_2, …), one per entry of SpecialAttributeType, while the labels come from
    /// BaseAttributeType at the same index.
    /// </summary>
    void SetDetailAttribute(GameObject _go, int _breakLv)
    {
        if (_go == null) { return; }
        _go.gameObject.SetActive(true);
        RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, _breakLv);
        // A level with no cost row leaves the panel active but keeps its previous texts.
        if (refPyxBreak == null) { return; }

        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            Text attribute = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_attribute_{0}", i + 2));
            Text txt = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_num_{0}", i + 2));
            if (attribute != null)
            {
                attribute.text = string.Format(GameMessage.GetLang("PyxBreakBasic"), GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString()));
                
            }
            // The coefficient is scaled by 0.01 and rounded; e.g. 1240 gives 12.4, shown as +12%.
            txt.text = string.Format("+{0}%", Mathf.RoundToInt(0.01f * refPyxBreak.coefficient));
        }
    }

    void ShowBreakStoneTip()
    {
        GameMessage.OpenPressTips(PyxBreakStoneID);
    }
    void ShowEquipTip()
    {
        if (equip == null) { return; }
        GameMessage.OpenPressTips(equip.Item.UniformRefdata.ItemID);
    }
    void OnPyxBreak(params object[] _objs)
    {
        if (_objs != null && _objs.Length > 0)
        {
            // Started by name so that StopAllUIEffect can stop it by the same name; messages
            // without arguments start nothing.
            StartCoroutine("ShowLevelUp");
        }
    }

    /// <summary>
    /// Greys the button and plays effects on the cost slots, waits 0.5 s, then glides those effects
    /// into the equip icon over 0.5 s before showing the gain tip.
    /// </summary>
    IEnumerator ShowLevelUp()
    {
        IE_Btn_Break.BeginGray();
        isButtoCanClick = false;
        Singleton<SFXPlay>.Instance.PlayUIEffect(Img_ItemIcon1.gameObject, "E_UI_SoulCraftBreak_1", 1, true, winInfo.windowType);
        GameObject effect1 = Singleton<SFXPlay>.Instance.PlayUIEffect(Img_ItemIcon1.gameObject, "E_UI_SoulCraftBreak_2", 1, true, winInfo.windowType);
        GameObject effect2 = null;
        if (Go_Item2.activeInHierarchy)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Item2, "E_UI_SoulCraftBreak_1", 1, true, winInfo.windowType);
            effect2 = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Item2, "E_UI_SoulCraftBreak_2", 1, true, winInfo.windowType);
        }
            

        yield return new WaitForSeconds(0.5f);

        float time = 0.5f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            // t falls from 1 to 0 as time drains, so each effect starts on its slot and ends on
            // the equip icon; e.g. with time at 0.25, t is 0.5, halfway.
            effect1.transform.position = Vector3.Lerp(Img_EquipIcon.transform.position, Img_ItemIcon1.transform.position, time / 0.5f);
            if (effect2 != null)

                effect2.transform.position = Vector3.Lerp(Img_EquipIcon.transform.position, Go_Item2.transform.position, time / 0.5f);
            yield return null;
        }
        Singleton<SFXPlay>.Instance.PlayUIEffect(Img_EquipIcon.gameObject, "E_UI_SoulCraftBreak_3", 1, true, winInfo.windowType);
        ShowLevelUpTip();
    }

    void ShowLevelUpTip()
    {
        if (equip == null) { return; }
        // Treats the current level as the new one and the level below it as the old one when
        // computing the gain.
        RefPyxBreak refPyxBreakOld = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value - 1);
        RefPyxBreak refPyxBreakNew = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        string[] attributeValue = new string[2];
        string[] attributeName = new string[2];
        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            attributeName[i] = string.Format(GameMessage.GetLang("PyxBreakBasic"), GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString()));
            // Each gain is the difference of the two rounded percentages; e.g. coefficients 1000
            // and 1540 round to 10 and 15, giving +5%.
            attributeValue[i] = string.Format("+{0}%", Mathf.RoundToInt(0.01f * refPyxBreakNew.coefficient) - Mathf.RoundToInt(0.01f * refPyxBreakOld.coefficient));
        }

        // Moved onto the tips canvas for the animation; TipMove or StopAllUIEffect parents it back
        // under this window.
        Go_Tip.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        Go_Tip.transform.position = new Vector3(2.2f, 2.5f, HeroEquipWin.Transform.position.z);
        Go_Tip.transform.localScale = Vector3.one * 0.8f;
        Go_Tip.GetComponent<TxtHikeup>().Initinfo(attributeName, attributeValue);
        Go_Tip.SetActive(true);
        iTween.Stop(Go_Tip);
        iTween.ScaleAdd(Go_Tip, Go_Tip.transform.localScale, 0.2f);
        // Restarting by name leaves only one TipMove running if a new tip starts before the
        // previous one finishes.
        StopCoroutine("TipMove");
        StartCoroutine("TipMove", Go_Tip);
    }


    /// <summary>
    /// Holds the tip for 0.2 s, then over 0.4 s shrinks it to nothing while moving it onto the
    /// current-level panel, and then restores the window for the new level.
    /// </summary>
    IEnumerator TipMove(GameObject _go)
    {
        yield return new WaitForSeconds(0.2f);
        iTween.ScaleTo(_go, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "EaseType", iTween.EaseType.linear));
        iTween.MoveTo(_go, iTween.Hash("position", Go_Attribute_Before.transform.position, "EaseType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", _go));
        yield return new WaitForSeconds(0.4f);
        iTween.Stop(_go);
        _go.SetActive(false);
        Go_Tip.transform.SetParent(gameObject.transform);
        // The button is un-greyed here, and SetAttribute right after greys it again if the new
        // level cannot be broken, so this order must stay.
        IE_Btn_Break.EndGray();
        isButtoCanClick = true;
        ChangeTextScale();
        SetAttribute(equip);
        SetBreakStone();
        SetEquip();
        // Highlights each value text of the current-level panel, found by the same Txt_num_ naming
        // that SetDetailAttribute uses.
        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject, "E_UI_SoulCraftBreak_4", 1, true, winInfo.windowType);
        }
       
    }

    void ChangeTextScale()
    {
        iTween.ScaleTo(Txt_Level.gameObject, Vector3.one, 0.2f);
    }

    /// <summary>
    /// Cancels everything the break animation started: effects on the value texts and slots, the
    /// tip tween and both coroutines. It then hides the tip and returns it under this window.
    /// </summary>
    void StopAllUIEffect()
    {

        // Clears exactly two value rows, Txt_num_2 and Txt_num_3, whatever the attribute count.
        for (int i = 0; i < 2; i++)
        { 
            Singleton<SFXPlay>.Instance.Stop(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject);
        }
        Singleton<SFXPlay>.Instance.Stop(Img_ItemIcon1.gameObject);
        Singleton<SFXPlay>.Instance.Stop(Go_Item2);
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject);
        iTween.Stop(Go_Tip);

        Go_Tip.SetActive(false);
        Go_Tip.transform.SetParent(gameObject.transform);
        StopCoroutine("ShowLevelUp");
        StopCoroutine("TipMove");
    }
}
