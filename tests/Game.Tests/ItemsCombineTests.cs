using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The combining takes five pieces from the bag, so its class has the server's account of the
// player, kept for the run, to itself.
[Collection("PlayerLoop")]
public class ItemsCombineTests
{
    // The pieces in _slots of hero _index's equipment (0: hero 1, 1: hero 3) taken off in their tip,
    // through the main window's hero list and the hero's page; then back to the city.
    static void TakeOff(int _index, params string[] _slots)
    {
        GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Hero");
        ItemsTests.Until(() => GameRun.IsOpen("HeroListWin") && GameRun.Find("HeroListWin", "Panel_HeroList").GetComponentsInChildren<HeroListItem>().Length > _index);
        GameRun.Tap(GameRun.Find("HeroListWin", "Panel_HeroList").GetComponentsInChildren<HeroListItem>()[_index].gameObject);
        ItemsTests.Until(() => GameRun.IsOpen("HeroInfoWin") && HeroInfoWin.GetShowHero() != null);
        GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_Equip");
        ItemsTests.Until(() => GameRun.IsOpen("HeroEquipWin"));
        foreach (string slot in _slots)
        {
            int spare = Singleton<ItemManager>.Instance.EquipBackpackDict.Count;
            GameRun.Click("HeroEquipWin", "Img_Mask/Go_EquipSlots/" + slot + "/Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", "Img_Mask/Go_EquipSlots/" + slot + "/Go_EquipBtnList/Btn_Info");
            ItemsTests.Until(() => GameRun.IsOpen("HeroEquipToolTipWin"));
            GameRun.Click("HeroEquipToolTipWin", "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Demount");
            ItemsTests.Until(() => Singleton<ItemManager>.Instance.EquipBackpackDict.Count == spare + 1);
        }
        GameRun.Click("HeroInfoWin", "Go_Title/Btn_Back");
        ItemsTests.Until(() => GameRun.IsOpen("HeroListWin"));
        GameRun.Click("HeroListWin", "Btn_Back");
        ItemsTests.Until(ItemsTests.InTheCity);
    }

    // From the start: the smelter opens on its combining, which lists the bag's spare pieces; fewer
    // than five are refused with a tip. With the armour and boots hero 3 wears taken off, adding all
    // puts five in the slots at their quality's cost; combining sends them, they leave the bag and
    // the piece the server gives shows as the result.
    [Fact]
    public void FromTheStartFivePiecesAreCombinedInTheSmelter()
    {
        ItemsTests.FromTheStart(() =>
        {
            ItemManager items = Singleton<ItemManager>.Instance;
            ItemsTests.TapBuilding(BuildingType.Smelter);
            ItemsTests.Until(() => GameRun.IsOpen("SmelterViewWin") && GameRun.IsOpen("CombineWin"));
            GameRun.Click("CombineWin", "Go_AddEquip/Go_EquipList/Btn_AddAll");
            Assert.InRange(Singleton<BackpackManager>.Instance.EquipFiltration().Count, 1, 4);
            GameRun.Click("CombineWin", "Go_Combine/Btn_Compound");
            Assert.Equal("Not enough materials to compose.", ItemsTests.Tip());
            GameRun.Click("SmelterViewWin", "Go_SmelterView/Btn_Back");
            ItemsTests.Until(() => ItemsTests.InTheCity() && !GameRun.IsOpen("SmelterViewWin"));

            TakeOff(1, "Go_EquipSlot_2", "Go_EquipSlot_3");
            GameRun.Frames(40, () => false);
            ItemsTests.TapBuilding(BuildingType.Smelter);
            ItemsTests.Until(() => GameRun.IsOpen("CombineWin"));
            GameRun.Click("CombineWin", "Go_AddEquip/Go_EquipList/Btn_AddAll");
            List<ItemStack> five = Enumerable.Range(0, 5).Select(_slot => GameRun.Find("CombineWin", "Go_Combine/Go_ItemList/Go_CombineItem" + _slot).GetComponent<Go_CombineItem>().Euqip.Value).ToList();
            Assert.DoesNotContain(null, five);
            Assert.Equal("500", GameRun.Label("CombineWin", "Go_Combine/Go_ItemList/Go_Cost/Txt_Price"));

            GameRun.Click("CombineWin", "Go_Combine/Btn_Compound");
            ItemsTests.Until(() => five.All(_piece => !items.EquipBackpackDict.ContainsValue((HeroEquip)_piece)));
            Go_CombineItem result = GameRun.Find("CombineWin", "Go_Combine/Go_ItemList/Go_CombineResult").GetComponent<Go_CombineItem>();
            ItemsTests.Until(() => result.Euqip.Value != null);
            Assert.Contains(items.EquipBackpackDict.Values, _piece => _piece.Item.UniformRefdata.ItemID == result.Euqip.Value.Item.UniformRefdata.ItemID);
        });
    }
}
