/*
 * Shows the hero list, filtered by class through four toggles, in a scroll rect. OnInitGUI finds
 * the controls once and hides the list. OnPreOpen stops home camera input. OnAfterOpen turns on
 * the "all" toggle, wires the listeners and draws the full list. OnPreClose removes those
 * listeners and the message registration, and OnAfterClose restores camera input and hides the
 * list again. currentShowClass records the filter on screen, so toggle handlers skip redundant
 * refreshes and hero activation messages redraw with the same filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//英雄界面
public class HeroListWin : UIBaseWindow, IEscapeClickHandler
{
    // ToggleList
    private Toggle togAll;
    private Toggle togDmg;
    private Toggle togTank;
    private Toggle togSupport;

    // Back
    private Button btnBack;

    // List
    private ActorClass currentShowClass;
    private HeroListScrollRect heroListScrollRect;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        this.togAll = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_ToggleList/Toggle_0");
        this.togDmg = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_ToggleList/Toggle_1");
        this.togTank = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_ToggleList/Toggle_2");
        this.togSupport = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_ToggleList/Toggle_3");

        this.btnBack = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Back");

        this.heroListScrollRect = UGUITool.GetChildControl<HeroListScrollRect>(this.gameObject, "Panel_HeroList/ScrollRect");
        // Content stays hidden until OnAfterOpen fills it, and it is hidden again after every
        // close.
        this.heroListScrollRect.HideContent();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // isOn is set before any listener is attached, so this does not fire
        // ToggleAll_OnValuceChange. The list is drawn explicitly below instead.
        this.togAll.isOn = true;
        this.togAll.onValueChanged.AddListener(this.ToggleAll_OnValuceChange);
        this.togDmg.onValueChanged.AddListener(this.ToggleDps_OnValuceChange);
        this.togTank.onValueChanged.AddListener(this.ToggleTank_OnValuceChange);
        this.togSupport.onValueChanged.AddListener(this.ToggleSupport_OnValuceChange);

        this.btnBack.onClick.AddListener(this.OnBtn_Back);

        // Only this first draw can pass the guide flag. When the guide step is ShengXing, the
        // guide hero is moved to the front. Toggle and message refreshes use the default false.
        this.UpdateHeroList(ActorClass.none, Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.ShengXing);

        MsgSender.RegisterMsg(SendType.HeroActiveSuccess, this.OnHeroActiveSuccess);
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Undoes the AddListener calls from OnAfterOpen. Without this, each reopen would stack
        // another copy of every handler and one toggle change would refresh the list several
        // times.
        this.togAll.onValueChanged.RemoveAllListeners();
        this.togDmg.onValueChanged.RemoveAllListeners();
        this.togTank.onValueChanged.RemoveAllListeners();
        this.togSupport.onValueChanged.RemoveAllListeners();
        this.btnBack.onClick.RemoveAllListeners();

        MsgSender.UnregisterMsg(SendType.HeroActiveSuccess, this.OnHeroActiveSuccess);
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;

        this.heroListScrollRect.HideContent();
    }

    private void OnBtn_Back()
    {
        // Closes this window first, then reopens the windows for the current main stage area. An
        // area not listed reopens nothing.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", true);

        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
            default: break;
        }

    }

    private void ToggleAll_OnValuceChange(bool _value)
    {
        // A false value (toggle turned off) is ignored, and so is a class already on screen. Only
        // newly selecting a different class rebuilds the list.
        if (_value && currentShowClass != ActorClass.none)
            this.UpdateHeroList(ActorClass.none);
    }

    private void ToggleDps_OnValuceChange(bool _value)
    {
        if (_value && currentShowClass != ActorClass.dps)
            this.UpdateHeroList(ActorClass.dps);
    }

    private void ToggleTank_OnValuceChange(bool _value)
    {
        if (_value && currentShowClass != ActorClass.tank)
            this.UpdateHeroList(ActorClass.tank);
    }

    private void ToggleSupport_OnValuceChange(bool _value)
    {
        if (_value && currentShowClass != ActorClass.heals)
            this.UpdateHeroList(ActorClass.heals);
    }

    private List<int> SortGuideHeroList(List<int> _heroList)
    {
        // The guide hero id comes from config, with 0 when absent. The list is sorted in place and
        // the same instance is returned.
        int guidehero = RefGeneral.GetIntValue("GuideAddStarHeroID", 0);
        if (_heroList.Contains(guidehero))
        {
            // The comparer only ranks the guide hero ahead of the others and treats all other
            // pairs as equal. List.Sort is not stable, so for [5,9,3] with guide 9 the 9 comes
            // first, but 5 and 3 may swap.
            _heroList.Sort((id1, id2) => {
                if (id1 == guidehero && id2 != guidehero)
                {
                    return -1;
                }
                else if (id2 == guidehero && id1 != guidehero)
                {
                    return 1;
                }
                return 0;
            });
        }
        return _heroList;
    }

    private void UpdateHeroList(ActorClass _class, bool _isInguide=false)
    {
        // Recorded before the list is built, so the toggle handlers and activation refreshes see
        // the new filter.
        currentShowClass = _class;

        List<int> showList = new List<int>();

        List<int> originalList = HeroModule.BizHero.SortOriginalHeroList();
        if (_class == ActorClass.none)
        {
            if (_isInguide)
            {
                originalList = this.SortGuideHeroList(originalList);
            }
            // With none, the whole sorted list is shown unfiltered, apart from the optional guide
            // reordering.
            showList = originalList;
        }
        else
        {
            for (int i = 0; i < originalList.Count; i++)
            {
                // Keeps heroes whose reference Class integer equals the enum value. For example,
                // with tank selected only ids whose RefActor Class equals (int)ActorClass.tank
                // pass.
                if (RefActor.GetRefData(originalList[i]).Class == (int)_class)
                {
                    showList.Add(originalList[i]);
                }
            }
        }

        this.heroListScrollRect.RefreshContent(showList);
    }

    private void OnHeroActiveSuccess(params object[] _objs)
    {
        // Redraws with the current filter so a newly activated hero appears in place.
        this.UpdateHeroList(currentShowClass);
    }

    public bool OnEscapeClick()
    {
        // Handles escape like the back button only while fully opened. Otherwise it returns false
        // and does nothing.
        if (this.windowState == WindowState.Opened)
        {
            this.OnBtn_Back();
            return true;
        }
        return false;
    }
}
