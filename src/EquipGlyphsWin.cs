/*
 * Shows the glyph slots of the equipment held in ItemManager's CurShowEquip and unlocks the next
 * locked slot. OnInitGUI finds the slot rows once, one per GlyphyMaxCount. Every value
 * CurShowEquip pushes re-runs RefreshUI, which also stores the piece in equip for the unlock
 * button. An unlock checks team level and materials locally and sends the request; on success it
 * marks the slot unlocked in memory and redraws.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备铭刻界面：显示当前装备（CurShowEquip）的铭刻槽，解锁下一个槽
/// </summary>
public class EquipGlyphsWin : UIBaseWindow, IEscapeClickHandler
{
    #region 控件
    private Text Txt_EquipName;
    private Button Btn_Unlock;
    /// <summary>
    /// Row i shows slot i of the piece. RefreshUI reads EquipGlyphs[i] for every row, so a piece
    /// must have at least GlyphyMaxCount slots.
    /// </summary>
    private List<GlyphsProperties> glyphsList = new List<GlyphsProperties>();
    #endregion

    /// <summary>
    /// Set by RefreshUI on every change of CurShowEquip, null included; the unlock click works on
    /// it.
    /// </summary>
    private HeroEquip equip;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_EquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipGlyphs/Go_EquipName/Txt_EquipName");
        Btn_Unlock = UGUITool.GetChildControl<Button>(gameObject, "Go_EquipGlyphs/Btn_Unlock");
        // One row per glyph slot of a piece, in slot order.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.GlyphyMaxCount; i++)
        {
            glyphsList.Add(new GlyphsProperties(transform.Find(string.Format("Go_EquipGlyphs/Go_Properties/Go_Properties{0}", i)).gameObject));
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Unlock.onClick.AddListener(Btn_Unlock_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Unlock.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            RefreshUI();
        }));
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Closing also sends HideAllEquipButtonSelectState; when the window is not open,
            // nothing happens and false is returned.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 刷新铭刻槽：解锁的槽点亮，镶有铭文的槽显示其等级、属性与数值
    /// </summary>
    private void RefreshUI()
    {
        equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (equip == null)
        {
            return;
        }
        Txt_EquipName.text = GameMessage.GetLang(equip.Item.UniformRefdata.Name);
        // The quality number indexes Constant.QualityColor directly.
        Txt_EquipName.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        for (int i = 0; i < glyphsList.Count; i++)
        {
            EquipSlotGlyphs slot = equip.EquipGlyphs[i];
            glyphsList[i].Img_Bg_Activate.gameObject.SetActive(slot.IsUnlock);
            // A SlotItemID of 0 means an empty slot. An unlocked empty slot shows the lit
            // background with no text, and a locked one shows neither.
            bool hasGlyphs = slot.SlotItemID != 0;
            glyphsList[i].Txt_Level.gameObject.SetActive(hasGlyphs);
            glyphsList[i].Txt_PropertiesName.gameObject.SetActive(hasGlyphs);
            glyphsList[i].Txt_Num.gameObject.SetActive(hasGlyphs);
            if (hasGlyphs)
            {
                RefGlyphs glyphs = RefGlyphs.GetRefData(slot.SlotItemID);
                glyphsList[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), slot.Level);
                glyphsList[i].Txt_PropertiesName.text = GameMessage.GetLang(glyphs.attr.ToString());
                // A percent glyph keeps its value in hundredths of a percent.
                glyphsList[i].Txt_Num.text = glyphs.ifPer == 1 ? string.Format("+{0}%", glyphs.value * 0.01f) : string.Format("+{0}", glyphs.value);
            }
        }
    }

    /// <summary>
    /// 解锁第一个未解锁的槽：队伍等级与材料（RefGlyphsUnlock）不足时提示
    /// </summary>
    private void Btn_Unlock_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Unlock.gameObject, 0.5f);
        // Slots unlock in list order: the first locked one is the target, and when none is locked
        // the click does nothing.
        int index = equip.EquipGlyphs.FindIndex(x => !x.IsUnlock);
        if (index < 0)
        {
            return;
        }
        // The cost is looked up by the piece's quality and the 1-based slot number, so the third
        // slot (index 2) uses number 3.
        RefGlyphsUnlock unlockData = RefGlyphsUnlock.GetRefData(equip.Item.UniformRefdata.Quality, index + 1);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < unlockData.teamLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipGlyphsLock"), 200f, 1f);
            return;
        }
        // costid and costNum are parallel lists. Every material must be held in full, and the
        // first one that falls short stops the unlock with a tip.
        for (int i = 0; i < unlockData.costid.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(unlockData.costid[i]) < unlockData.costNum[i])
            {
                GameMessage.TipsMessage(GameMessage.GetLang("MaterialLack"), 200f, 1f);
                return;
            }
        }
        // The piece is captured now, so the reply updates the piece that was sent even if
        // CurShowEquip changes before it arrives; index is captured too.
        HeroEquip unlockEquip = equip;
        // The server gets the instance id as a uint and the slot's own SlotID as a byte, not the
        // list index.
        ProtoSender.Send_EquipGlyphsSlotUnlock((uint)unlockEquip.InstanceId, (byte)equip.EquipGlyphs[index].SlotID, (_protoSend, _protoRecv) =>
        {
            if (_protoRecv.InCode == InCodes.OpOk)
            {
                // Only an OpOk reply changes local state. The slot is marked unlocked,
                // UnlockSlotLevel rises by one, and RefreshUI redraws whatever CurShowEquip holds
                // at that point.
                unlockEquip.EquipGlyphs[index].IsUnlock = true;
                unlockEquip.UnlockSlotLevel += 1;
                RefreshUI();
            }
        });
    }
}
