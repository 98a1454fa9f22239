/*
 * Builds the list of materials that can be picked to strengthen the shown equip: one entry per
 * owned exp stone unit, plus one per other qualifying backpack equip. Entries already in
 * ItemManager's SelectedPyxUpMaterialList are left out. On Confirm, the picks gathered in
 * tempSelectedPyxUpMaterialList are appended to that shared list and SendPyxUpmaterialId is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoulCraftStrengthMaterialsWin : UIBaseWindow, IEscapeClickHandler
{
    Button Btn_Confirm;

    PyxMaterialsScrollView pyxMaterialsScrollView;

    /// <summary>
    /// Exp stone item IDs; the build loop walks them from last to first, so entries for 39 are
    /// added first.
    /// </summary>
    int[] pyxExpStoneID = new int[] { 36, 37, 38, 39 };

    [HideInInspector]
    public List<int> tempSelectedPyxUpMaterialList = new List<int>();

    List<SoulCraftStrengthMaterial> materialIdList = new List<SoulCraftStrengthMaterial>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        pyxMaterialsScrollView = UGUITool.GetChildControl<PyxMaterialsScrollView>(gameObject, "Go_Win/Go_ScrollRect");
        Btn_Confirm = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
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
        Btn_Confirm.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Paired with RemoveAllListeners in OnPreClose; temporary picks and the entry list are
        // rebuilt from scratch here.
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);

        tempSelectedPyxUpMaterialList.Clear();
        materialIdList.Clear();
        for (int i = pyxExpStoneID.Length-1; i >=0; i--)
        {
            for (int j = 0; j < Singleton<ItemManager>.Instance.GetItemNum(pyxExpStoneID[i]); j++)
            {
                // The last digit of an ID encodes the source: stone ID times 10 plus 1; e.g. three
                // units of stone 38 give three entries with ID 381.
                materialIdList.Add(new SoulCraftStrengthMaterial(pyxExpStoneID[i] * 10 + 1, this));
            }
        }
        List<HeroEquip> equipList = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality);
        for (int i = 0; i < equipList.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.CurShowEquip.Value.InstanceId != equipList[i].InstanceId)
            {
                // Equips use instance ID times 10 plus 2, and the shown equip itself is skipped.
                materialIdList.Add(new SoulCraftStrengthMaterial(equipList[i].InstanceId * 10 + 2, this));
            }
        }
        // Each already-selected ID removes only one matching entry; e.g. with 381 selected twice,
        // two of three 381 entries drop out.
        for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
        {
            for (int j = 0; j < materialIdList.Count; j++)
            {
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] == materialIdList[j].ID)
                {
                    materialIdList.Remove(materialIdList[j]);
                    break;
                }
            }
        }
        // With nothing left to pick, a tip is shown and the window closes instead of showing an
        // empty list.
        if (materialIdList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeItemLack"));
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin");
            return;
        }
        pyxMaterialsScrollView.RefreshItem(materialIdList);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin");
            return true;
        }
        return false;
    }

    void Btn_Confirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin");
        // Appends rather than replaces, so earlier picks stay in the shared list.
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.AddRange(tempSelectedPyxUpMaterialList);
        WinMsg.SendMsg(WinMsgType.SendPyxUpmaterialId);
    }
}

public class SoulCraftStrengthMaterial
{
    //instance id 1 = exp stone
    //instance id 2 = equip
    public int ID;
    public bool IsSelected;
    public SoulCraftStrengthMaterialsWin parent;

    /// <summary>
    /// Entries start unselected and keep a reference to the window that built them.
    /// </summary>
    public SoulCraftStrengthMaterial(int _id, SoulCraftStrengthMaterialsWin _parent)
    {
        ID = _id;
        parent = _parent;
    }

    
}
