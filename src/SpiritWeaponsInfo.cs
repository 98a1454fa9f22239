/*
 * Drives one entry in the treasure list and keeps its look in step with the shared selection held
 * in SpiritWeaponsMgr. Awake caches the child widgets, InitSpiritWeaponsInfo binds the entry to
 * one list item and subscribes to the current selection, and clicking writes that item back as the
 * new selection. Each selection change recolours the entry and shows or hides its level, and
 * OnDestroy disposes the subscriptions.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpiritWeaponsInfo : MonoBehaviour, IPointerClickHandler
{
    private Image imgWeaponsIcon;
    private Image imgLock;
    private Text txtWeaponsName;
    private Text txtWeaponsLevel;
    private GameObject goHeroInfo;
    private ClientSpiritWeapons _CurSpinfo;


    /// <summary>
    /// Holds every subscription this entry opens, so OnDestroy can dispose them and stop callbacks
    /// into a destroyed object.
    /// </summary>
    List<System.IDisposable> subscribe = new List<System.IDisposable>();

    private void Awake()
    {
        // These lookups run in Awake, so they are in place before InitSpiritWeaponsInfo uses the
        // text fields.
        imgWeaponsIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Image_WeaponsIcon");
        txtWeaponsName = UGUITool.GetChildControl<Text>(this.gameObject, "Text_WeaponsName");
        txtWeaponsLevel = UGUITool.GetChildControl<Text>(this.gameObject, "Text_WeaponsLevel");
        goHeroInfo = this.transform.Find("Go_HeroInfo").gameObject;
        imgLock = UGUITool.GetChildControl<Image>(goHeroInfo, "Image_Lock");
    }

    private void OnDestroy()
    {
        for (int i = 0; i < subscribe.Count; i++)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    /// <summary>
    /// 添加观察者
    /// </summary>
    private void AddSubscribe()
    {
        // Because a ReactiveProperty sends its current value to a new subscriber, the entry is
        // coloured and its level set as soon as it subscribes, not only on the next change.
        subscribe.Add(Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(
           x => {
               OnChaneSelcet(x);
           }));
    }
    /// <summary>
    /// 选中项变更时刷新SpiritWeaponsInfo
    /// </summary>
    /// <param name="_info">当前选中的宝具</param>
    private void OnChaneSelcet(ClientSpiritWeapons _info)
    {
        // The entry is yellow only when the newly selected item is the one it shows; every other
        // entry returns to white.
        if (_CurSpinfo != _info)
        {
            this.gameObject.GetComponent<Image>().color = Color.white;
        }
        else
        {
            this.gameObject.GetComponent<Image>().color = Color.yellow;
        }
        // The level line depends on this entry's own item, not the selected one, so every entry
        // refreshes its own level on each selection change.
        if (_CurSpinfo.IsActive.Value)
        {
            txtWeaponsLevel.gameObject.SetActive(true);
            txtWeaponsLevel.text = string.Format("等级：{0}", _CurSpinfo.Level);
            imgLock.gameObject.SetActive(false);
        }
        else
        {
            txtWeaponsLevel.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 初始化SpiritWeaponsInfo
    /// </summary>
    /// <param name="_index">下标</param>
    public void InitSpiritWeaponsInfo(int _index)
    {
        // _index must be a valid position in ClientSpiritWeaponsList, or the indexer fails before
        // anything is bound.
        ClientSpiritWeapons _info = Singleton<SpiritWeaponsMgr>.Instance.ClientSpiritWeaponsList[_index];
        _CurSpinfo = _info;
        txtWeaponsName.text = _info.Name.Value;
        AddSubscribe();
    }

    /// <summary>
    ///点击
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Setting the shared property notifies every subscribed entry and the main window at once.
        Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Value = _CurSpinfo;
    }
}
