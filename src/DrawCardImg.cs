/*
 * Shows one drawn reward on a clickable card, except in level-challenge dungeons. Awake finds the
 * icon, name and count children and subscribes to the draw count. A click spends one draw and
 * fills the card from the drawn equipment and items. If a count of zero arrives before any click,
 * a fixed reward appears after 1.5 seconds instead. Either path then disposes the draw-count
 * subscription, which OnDestroy also does.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UniRx;

public class DrawCardImg : MonoBehaviour ,IPointerClickHandler
{
    private Image imgItem;
    private Text txtItemName;
    private Text txtItemNum;
    private IAsyncBattleResultData iAsyncBattleResultData;

    /// <summary>
    /// Holds the draw-count subscription taken in Awake; Dispose ends every entry but leaves the
    /// entries in the list.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    private bool isget;
    /// <summary>
    /// True until a click spends a draw; while it is true, a draw count of zero schedules the fixed
    /// reward in GetRandomItem.
    /// </summary>
    private bool isRandomitem = true;

    private void Awake()
    {
        imgItem = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Item");
        txtItemName = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_ItemName");
        txtItemNum = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_ItemNum");

        // In level-challenge dungeons nothing is subscribed, and OnPointerClick does nothing
        // either, so the card stays as laid out.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
        {
            iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            subscribe.Add(iAsyncBattleResultData.GetDrawNum().Subscribe((x) => { GetRandomItem(x); }));
        }
    }

    private void GetItem(string _icon, string _name, int _num)
    {
        RefIcon.SetSprite(imgItem, _icon);
        imgItem.gameObject.SetActive(true);

        txtItemName.text = GameMessage.GetLang(_name);
        txtItemName.gameObject.SetActive(true);

        txtItemNum.text = string.Format("x{0}",_num);
        txtItemNum.gameObject.SetActive(true);
    }

    private void GetItem(ItemStack _item)
    {
        if (_item == null)
        {
            return;
        }
        RefIcon.SetSprite(imgItem, _item.Item.UniformRefdata.Icon);
        imgItem.gameObject.SetActive(true);

        txtItemName.text = GameMessage.GetLang(_item.Item.UniformRefdata.Name);
        txtItemName.gameObject.SetActive(true);

        txtItemNum.text = string.Format("x{0}", _item.Count);
        txtItemNum.gameObject.SetActive(true);
    }

    /// <summary>
    /// Acts only on a count of exactly zero while no click has happened. Invoke finds InvokeToDraw
    /// by name after 1.5 seconds, so renaming that method silently breaks the delay.
    /// </summary>
    private void GetRandomItem(int _num)
    {
        if (isRandomitem)
        {
            if (_num == 0)
            {
                Invoke("InvokeToDraw", 1.5f);
            }
        }
    }

    /// <summary>
    /// Shows the fixed reward with count 1 and stops listening to the draw count.
    /// </summary>
    private void InvokeToDraw()
    {
        GetItem("3201", "ItemName_3201", 1);
        Dispose();
    }

    private void Dispose()
    {
        for (int i = 0; i < subscribe.Count; i++)
        {
            subscribe[i].Dispose();
        }
    }

    private void OnDestroy()
    {
        Dispose();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
        {
            iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            // Reads the current count directly rather than through the subscription. With no draws
            // left the click is ignored; otherwise a count of 1, for example, becomes 0 and is
            // written back.
            int draw = iAsyncBattleResultData.GetDrawNum().Value;
            if (draw <= 0)
            {
                return;
            }
            // Cleared before SetDrawNum, so a zero the new count may push through the subscription
            // cannot also schedule the fixed reward.
            isRandomitem = false;
            draw--;
            iAsyncBattleResultData.SetDrawNum(draw);

            string iconName = string.Empty;
            string itemName = string.Empty;
            int itemNum = 0;

            Dictionary<int, HeroEquip> equips = iAsyncBattleResultData.GetEquiDraw();
            List<int> equipKeys = new List<int>(equips.Keys);
            HeroEquip heroEquip = new HeroEquip();
            // Each pass overwrites the three values. After both loops the card shows the last
            // entry of the item list, or the last equipment entry when that list is empty.
            for (int i = 0; i < equipKeys.Count; i++)
            {
                equips.TryGetValue(equipKeys[i], out heroEquip);
                iconName = heroEquip.Item.UniformRefdata.Icon;
                itemName = heroEquip.Item.UniformRefdata.Name;
                itemNum = heroEquip.Count.Value;
            }

            List<ItemStack> items = iAsyncBattleResultData.GetItemDraw();
            for (int i = 0; i < items.Count; i++)
            {
                iconName = items[i].Item.UniformRefdata.Icon;
                itemName = items[i].Item.UniformRefdata.Name;
                itemNum = items[i].Count.Value; ;
            }

            // An empty icon means both collections were empty; the card then stays blank and the
            // subscription is kept.
            if (iconName != string.Empty)
            {
                GetItem(iconName, itemName, itemNum);
                Dispose();
            }
        }
    }
}
