/*
 * Shows one entry in a building list, either as a card or global skill panel or as a trap panel,
 * and keeps it in step with the item's level and the list's current selection. An InitInfo
 * overload picks the panel, sets IsTrap and IsShow, drops earlier subscriptions and subscribes
 * again. The level subscription redraws through Updateinfo. The selection subscription drives the
 * highlight through ChaneSelect. Clicks write the selection back to the biz and open the upgrade
 * window. The UgcCardUpgrade message refreshes only the red point. Awake must run before any
 * InitInfo, because it looks up every child control used later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using UniRx;
public class Go_UGCBuildingCardItem : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// When true, the entry is display-only: no selection subscription is made, clicks do nothing
    /// and red points stay hidden. InitInfo only ORs into it, so once true it stays true until
    /// outside code sets it false.
    /// </summary>
    public bool IsShow;

    GameObject Go_TrapItem;
    private Image Img_TrapSelected;
    private Image Img_TrapBuilding;
    private Text Txt_TrapLevel;
    private Image Img_TrapMask;
    private Image Img_TrapLevelBg;

    GameObject Go_CardItem;
    private Image Img_Selected;
    private Image Img_Frame;
    private Slider Pgb_Shard;
    private Image Foreground;
    private Image Img_Icon;
    private Text Txt_Level;
    private Image Img_IconMask;
    private Image Img_LevelBg;
    private Image Img_RoundNumbase;
    private Text Txt_RoundNum;
    private Image Img_ArrowMax;
    private Text Txt_Shard;
    private Image Img_RedPoint;
    private Image Img_TrapRedPoint;

    /// <summary>
    /// Holds every live Rx subscription so DisposeSubscribe can release them together, both on
    /// re-init and on destroy.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    UGCBuildingCardBiz Biz;
    UGCBuildingTrapBiz TrapBiz;
    UGCItem Iteminfo;

    GameObject UpgradeEffects;

    /// <summary>
    /// Chooses which panel and which biz the shared methods work on; only the InitInfo overloads
    /// set it.
    /// </summary>
    bool IsTrap = false;

    void Awake()
    {
        Go_CardItem = transform.Find("Go_CardItem").gameObject;
        Img_Frame = UGUITool.GetChildControl<Image>(Go_CardItem,"Img_Frame");
        Img_Selected = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_Selected");
        Pgb_Shard = UGUITool.GetChildControl<Slider>(Go_CardItem, "Pgb_Shard");
        Foreground = UGUITool.GetChildControl<Image>(Go_CardItem, "Pgb_Shard/Foreground");
        Img_Icon = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_Icon");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_CardItem, "Img_Levelbase/Txt_Level");
        Img_LevelBg = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_LevelBg");
        Img_RoundNumbase = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_RoundNumbase");
        Txt_RoundNum = UGUITool.GetChildControl<Text>(Go_CardItem, "Img_RoundNumbase/Txt_RoundNum");
        Img_ArrowMax = UGUITool.GetChildControl<Image>(Go_CardItem, "Pgb_Shard/Img_ArrowMax");
        Txt_Shard = UGUITool.GetChildControl<Text>(Go_CardItem, "Pgb_Shard/Txt_Shard");
        Img_IconMask = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_IconMask");
        Img_RedPoint = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_RedPoint");

        Go_TrapItem = transform.Find("Go_TrapItem").gameObject;
        Img_TrapSelected = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapSelected");
        Img_TrapBuilding = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapBuilding");
        Txt_TrapLevel = UGUITool.GetChildControl<Text>(Go_TrapItem, "Txt_TrapLevel");
        Img_TrapMask = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapMask");
        Img_TrapLevelBg = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapLevelBg");
        Img_TrapRedPoint = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapRedPoint");
        // Paired with the unregister in OnDestroy, so a destroyed entry is not called back.
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
    }

    /// <summary>
    /// Any other item that is set is treated as a trap and uses the trap red point.
    /// </summary>
    void RefreshPrompt(params object[] _objs)
    {
        // A card is tested before a global skill. With no item set yet, nothing changes.
        if (Iteminfo is UGCItemCard)
        {
            UGCItemCard Item = Iteminfo as UGCItemCard;
            Img_RedPoint.gameObject.SetActive(Item.CanUpgrade() &&  !IsShow);
        }
        else if (Iteminfo is UGCItemGlobalSkill)
        {
            UGCItemGlobalSkill Item = Iteminfo as UGCItemGlobalSkill;
            Img_RedPoint.gameObject.SetActive(Item.CanUpgrade() && !IsShow);
        }
        else if (Iteminfo != null)
        {
            UGCItemTrap Item = Iteminfo as UGCItemTrap;
            Img_TrapRedPoint.gameObject.SetActive(Item.CanUpgrade() && !IsShow);
        }
    }
    /// <summary>
    /// A biz must have been passed to InitInfo before this runs, because its CurItemCard is read
    /// here and again in OnPointerClick.
    /// </summary>
    void AddSubscribe(bool _IsTrap = false)
    {
        if (!_IsTrap)
        {
            subscribe.Add(Biz.CurItemCard.Subscribe((UGCItem x) =>
                {
                    ChaneSelect(x);
                }));
        }
        else
        {
            subscribe.Add(TrapBiz.CurItemCard.Subscribe((UGCItem x) =>
            {
                ChaneSelect(x);
            }));
        }
    }

    /// <summary>
    /// The argument is not read; the current item is redrawn instead. An inactive trap is left as
    /// InitInfo drew it.
    /// </summary>
    void Updateinfo(int _vale)
    {
        if (!IsTrap)
        {
            UpfateUGCItemCard(Iteminfo);
        }
        else
        {
            if (Iteminfo.IsActive())
            {
                UGCItemTrap Item = Iteminfo as UGCItemTrap;
                Img_TrapRedPoint.gameObject.SetActive(Item.CanUpgrade() && !IsShow);
                Txt_TrapLevel.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"),Iteminfo.mLevel.Value);
            }
        }
    }
    //**更新
    void UpfateUGCItemCard(UGCItem _info)
    {
        // Anything that is not a card is handled as a global skill in the else branch.
        if (_info is UGCItemCard)
        {
            UGCItemCard Item = _info as UGCItemCard;
            RefMosterCard Conf = Item.GetRefData();
          
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"),Item.GetItemLevel());
            Txt_Level.color = Constant.CardFontQualityColor[Conf.cardRare];
            Img_LevelBg.color = Constant.CardQualityColor[Conf.cardRare];
            Txt_RoundNum.text = Conf.cardRound.ToString();
            // The frame sprite name ends in the rarity, so rarity 3 gives
            // "Adorn_Outer_edgeFrame_03".
            RefIcon.SetSprite(Img_Frame, string.Format("Adorn_Outer_edgeFrame_0{0}", Conf.cardRare));
            RefIcon.SetSprite(Img_Icon, Conf.cardIcon);
            // Example with cardCost 50: 30 fragments give bar_02, slider 0.6 and text "30/50" with
            // no arrow. 60 fragments give bar_01 and a value of 1.2, which the Slider holds at its
            // maximum. The arrow then shows only if CanAddItemLevel is true. When no level can be
            // added, the text reads the "Max" language string.
            var bar = Item.mFragmentNum.Value < Conf.cardCost ? "Exp_progress-bar_02" : "Exp_progress-bar_01";
            RefIcon.SetSprite(Foreground, bar);
            Img_ArrowMax.gameObject.SetActive(Item.mFragmentNum.Value >= Conf.cardCost && Item.CanAddItemLevel());
            Pgb_Shard.value = (float)Item.mFragmentNum.Value / Conf.cardCost;
            Txt_Shard.text = Item.CanAddItemLevel() ? string.Format("{0}/{1}",Item.mFragmentNum.Value,Conf.cardCost) : GameMessage.GetLang("Max");
            Img_RedPoint.gameObject.SetActive(Item.CanUpgrade() && !IsShow);
        }
        else
        {
            UGCItemGlobalSkill Item = _info as UGCItemGlobalSkill;
            RefUGCGlobalSkill Conf = Item.GetRefData();

            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), Item.GetItemLevel());
            Txt_Level.color = Constant.CardFontQualityColor[Conf.skillRare];
            Img_LevelBg.color = Constant.CardQualityColor[Conf.skillRare];
            // A global skill has no round number, so its base is hidden here; for cards InitInfo
            // sets it from the active state.
            Img_RoundNumbase.gameObject.SetActive(false);
            RefIcon.SetSprite(Img_Frame, string.Format("Adorn_Outer_edgeFrame_0{0}", Conf.skillRare));
            RefIcon.SetSprite(Img_Icon, Conf.Icon);
            var bar = Item.mFragmentNum.Value < Conf.cardCost ? "Exp_progress-bar_02" : "Exp_progress-bar_01";
            RefIcon.SetSprite(Foreground, bar);
            Img_ArrowMax.gameObject.SetActive(Item.mFragmentNum.Value >= Conf.cardCost && Item.CanAddItemLevel());
            Pgb_Shard.value = (float)Item.mFragmentNum.Value / Conf.cardCost;
            Txt_Shard.text = Item.CanAddItemLevel() ? string.Format("{0}/{1}", Item.mFragmentNum.Value, Conf.cardCost) : GameMessage.GetLang("Max");
            Img_RedPoint.gameObject.SetActive(Item.CanUpgrade() && !IsShow);
        }
      
    }


    public void DisposeSubscribe()
    {
        // Disposes each subscription and then empties the list, so a second call does nothing.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    void OnDestroy()
    {
        DisposeSubscribe();
        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
    }

    //**initbuildtrap
    public void InitInfo(UGCItemTrap _iteminfo, UGCBuildingTrapBiz _biz = null)
    {
        // A null item returns early and keeps whatever the entry showed before.
        if (_iteminfo == null)
            return;
        TrapBiz = _biz;
        Iteminfo = _iteminfo;

        Go_CardItem.SetActive(false);
        Go_TrapItem.SetActive(true);

        RefUGCTrap refTrap = _iteminfo.GetRefData();
        RefIcon.SetSprite(Img_TrapBuilding,refTrap.trapIcon);

        // An active trap shows its level; an inactive one shows the mask instead.
        Txt_TrapLevel.gameObject.SetActive(Iteminfo.IsActive());
        Img_TrapLevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Img_TrapMask.gameObject.SetActive(!Iteminfo.IsActive());

        IsTrap = true;

        // An inactive item is always display-only.
        IsShow = IsShow || !Iteminfo.IsActive();

        // Dropping old subscriptions first keeps a reused entry from reacting to a previous item
        // or biz.
        DisposeSubscribe();
        if (!IsShow)
        {
            AddSubscribe(IsTrap);
        }
        // This subscription is made even for display-only entries, so the level text still
        // updates. InitInfo itself never calls Updateinfo.
        subscribe.Add(Iteminfo.mLevel.Subscribe((int x) =>
        {
            Updateinfo(Iteminfo.mLevel.Value);
        }));
    }

    public void InitInfo(UGCItemCard _iteminfo, UGCBuildingCardBiz _biz = null,bool _isactive = false)
    {
        if (_iteminfo == null)
            return;

        Biz = _biz;
        Iteminfo = _iteminfo;


        Go_CardItem.SetActive(true);
        Go_TrapItem.SetActive(false);

        IsTrap = false;
       
        // Same rule as for traps: an inactive card is display-only.
        IsShow = IsShow || !Iteminfo.IsActive();

        Img_LevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Txt_Level.gameObject.SetActive(Iteminfo.IsActive());
        Img_Frame.gameObject.SetActive(Iteminfo.IsActive());
        Img_IconMask.gameObject.SetActive(!Iteminfo.IsActive());
        Img_RoundNumbase.gameObject.SetActive(Iteminfo.IsActive());

        DisposeSubscribe();
        if (!IsShow)
        {
            AddSubscribe(IsTrap);
        }
        // Updateinfo reaches UpfateUGCItemCard through this subscription, which fills in the
        // level, frame, icon and fragment progress.
        subscribe.Add(Iteminfo.mLevel.Subscribe((int x) =>
            {
                Updateinfo(Iteminfo.mLevel.Value);
            }));
    }

    public void InitInfo(UGCItemGlobalSkill _iteminfo, UGCBuildingCardBiz _biz = null, bool _isactive = false)
    {
        if (_iteminfo == null)
            return;

        Biz = _biz;
        Iteminfo = _iteminfo;


        Go_CardItem.SetActive(true);
        Go_TrapItem.SetActive(false);

        IsTrap = false;

        // Unlike the card overload, this one leaves the round number base alone; UpfateUGCItemCard
        // hides it.
        IsShow = IsShow || !Iteminfo.IsActive();

        Img_LevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Txt_Level.gameObject.SetActive(Iteminfo.IsActive());
        Img_Frame.gameObject.SetActive(Iteminfo.IsActive());
        Img_IconMask.gameObject.SetActive(!Iteminfo.IsActive());

        DisposeSubscribe();
        if (!IsShow)
        {
            AddSubscribe(IsTrap);
        }
        subscribe.Add(Iteminfo.mLevel.Subscribe((int x) =>
        {
            Updateinfo(Iteminfo.mLevel.Value);
        }));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsShow)
        {
            if (!IsTrap)
            {
                // The entry makes itself the biz's current item, which also feeds the ChaneSelect
                // highlight of every subscribed entry.
                if (Biz.CurItemCard.Value != Iteminfo)
                {
                    Biz.CurItemCard.Value = Iteminfo;
                }
            
                if (Biz.CurItemCard.Value != null)
                {
                    // The upgrade window receives the whole biz and reads the item from its
                    // current selection.
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCUpgradeWin",Biz);
                }
            }
            else
            {
                if (TrapBiz.CurItemCard.Value != Iteminfo)
                {
                    TrapBiz.CurItemCard.Value = Iteminfo;
                }

                if (TrapBiz.CurItemCard.Value != null)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCUpgradeWin", TrapBiz);
                }
            }
        }
    }


    /// <summary>
    /// A null selection leaves the highlight as it was. Otherwise the highlight shows only on the
    /// entry whose item is the selected one.
    /// </summary>
    void ChaneSelect(UGCItem _data)
    {
        if (!IsTrap)
        {
            if (_data != null)
            {
                Img_Selected.gameObject.SetActive(_data == Iteminfo);
            }
        }
        else
        {
            if (_data != null)
            {
                Img_TrapSelected.gameObject.SetActive(_data == Iteminfo);
            }
        }
    }

}
