/*
 * Shows the current hero's attribute list as text rows sorted into three groups. OnInitGUI creates
 * one pooled row per reference property and keeps the property keys in allKeys. RefreshUI pairs
 * allKeys[i] with AttributGoList[i], so both lists must keep the same length and order. Opening
 * the window subscribes to current-hero-id changes. Each change re-fetches the hero, subscribes to
 * its fightPower, and refreshes. isSubscribe makes RefreshUI a no-op until that subscription
 * exists.
 */
using System;
using System.Collections.Generic;

using UniRx;

using static HeroModule;

using UnityEngine;
using UnityEngine.UI;

public class AttributeDetailWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject Go_BaseAttribut;
    private GameObject Go_AtkAttribut;
    private GameObject Go_DefAttribut;

    /// <summary>
    /// Property keys in enumeration order; an index here selects the row at the same index in
    /// AttributGoList.
    /// </summary>
    private List<int> allKeys = new List<int>();

    // 缓存属性GameObject
    private List<GameObject> AttributGoList = new List<GameObject>();

    private IDisposable __current_hero_id_disposable = null;
    /// <summary>
    /// Hero info fetched on open, so the first hero-id change has an object to call DisposeAll on.
    /// </summary>
    private BoHeroInfo __hero = null;
    private bool isSubscribe;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_BaseAttribut = transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_BaseAttribut/Go_AttributeBg").gameObject;
        Go_AtkAttribut = transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_AtkAttribut/Go_AttributeBg").gameObject;
        Go_DefAttribut = transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_DefAttribut/Go_AttributeBg").gameObject;

        // 创建属性面板UIItem
        var prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Attribut_For_AttributeDetail", false);
        IEnumerator<RefProperties> ie = RefProperties.GetEnumerator();
        while (ie.MoveNext())
        {
            allKeys.Add(ie.Current.Property);
        }

        // Every row starts under the base group and is moved to its group later in RefreshUI.
        for (int i = 0; i < RefProperties.GetCount(); i++)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.SetParent(Go_BaseAttribut.transform);
            go.transform.localPosition = new Vector3(0, 0, 0f);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            AttributGoList.Add(go);
        }
    }

    protected override void OnPreOpen()
    {
        __hero = HeroModule.BizHero.GetHeroInfo(HeroModule.BizHero.GetCurrentHero());
        base.OnPreOpen();
        // Cleared so fightPower callbacks do nothing until OnCurrentHeroIdChange has swapped in
        // the new hero.
        this.isSubscribe = false;
        __current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(this.OnCurrentHeroIdChange);

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Ends the hero-id subscription on close, so hero changes no longer refresh a closed
        // window.
        if(__current_hero_id_disposable != null)
        {
            __current_hero_id_disposable.Dispose();
        }
    }

    #region IEscapeClickHandler实现
    // 处理Esc键
    public bool OnEscapeClick()
    {
        // Returns true only when it handled Esc by closing the open window; otherwise it returns
        // false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin");
            return true;
        }
        return false;
    }
    #endregion

    #region private voids

    private void RefreshUI()
    {
        if(!this.isSubscribe)
        {
            return;
        }

        GameObject go = null;
        for (int i = 0; i < allKeys.Count; i++)
        {
            RefProperties refData = RefProperties.GetRefData(allKeys[i]);
            // Rows whose property is missing, not visible, or of Type 1 are hidden in the else
            // branch.
            if (refData != null && refData.Visible && refData.Type != 1)
            {
                go = AttributGoList[i];
                Text txtName = UGUITool.GetChildControl<Text>(go, "Txt_AttributName");
                Text txtValue = UGUITool.GetChildControl<Text>(go, "Txt_AttributValue");
                txtName.text = GameMessage.GetLang(((ActorPropertyType)refData.Property).ToString());
                // Property ids above 21 are shown as percentages: the value is scaled by 0.01 and
                // printed with two decimals, so 1234 becomes "12.34%".
                if (refData.Property > 21)
                {
                    if (refData.Property == 26)
                    {
                        float valueData = HeroModule.BizHero.GetProperty((ActorPropertyType)refData.Property) * 0.01f;
                        // For property 26, 30 is subtracted after scaling, so 4550 becomes 45.50 −
                        // 30 and shows "15.50%".
                        valueData = valueData - 30f;
                        txtValue.text = valueData.ToString("f2").ToString() + "%";
                    }
                    else
                    {
                        txtValue.text = StringUtil.StringBuild(((HeroModule.BizHero.GetProperty((ActorPropertyType)refData.Property) * 0.01f)).ToString("f2"), "%");
                    }
                }
                else
                {
                    txtValue.text = HeroModule.BizHero.GetProperty((ActorPropertyType)refData.Property).ToString();
                }
                // A visible row of any other Type stays under whichever group it was last parented
                // to.
                if (refData.Type == 2)
                {
                    go.transform.SetParent(Go_BaseAttribut.transform);

                }
                else if (refData.Type == 3)
                {
                    go.transform.SetParent(Go_AtkAttribut.transform);
                }
                else if (refData.Type == 4)
                {
                    go.transform.SetParent(Go_DefAttribut.transform);
                }
                // Resets the local position and scale after reparenting so the row sits in the
                // group's layout.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
            }
            else
            {
                go = AttributGoList[i];
                go.SetActive(false);
            }
        }
    }

    private void OnCurrentHeroIdChange(int _hero_id)
    {
        // Stops fightPower callbacks from refreshing while the hero object is being replaced.
        this.isSubscribe = false;
        __hero.DisposeAll();
        __hero = HeroModule.BizHero.GetHeroInfo(HeroModule.BizHero.GetCurrentHero());

        DisposeSubscribe();
        // Every fightPower emission redraws the whole list, not just the power value.
        this.subscribe.Add(__hero.fightPower.Subscribe(
            (x) => {
                RefreshUI();
            }));
        this.isSubscribe = true;

        // Draws once immediately instead of waiting for the first fightPower emission.
        RefreshUI();
    }

    private void DestroyAttributGO()
    {
        // Children of each group are destroyed from the last index down to zero.
        int goCount = Go_BaseAttribut.transform.childCount;
        for (int i = 0; i < goCount; i++)
        {
            UnityEngineExtends.Destroy(Go_BaseAttribut.transform.GetChild(goCount - i - 1).gameObject);
        }
        goCount = Go_AtkAttribut.transform.childCount;
        for (int i = 0; i < goCount; i++)
        {
            UnityEngineExtends.Destroy(Go_AtkAttribut.transform.GetChild(goCount - i - 1).gameObject);
        }
        goCount = Go_DefAttribut.transform.childCount;
        for (int i = 0; i < goCount; i++)
        {
            UnityEngineExtends.Destroy(Go_DefAttribut.transform.GetChild(goCount - i - 1).gameObject);
        }
    }
    #endregion
}
