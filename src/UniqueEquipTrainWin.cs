/*
 * Runs the window where a hero's unique weapon is upgraded. It shows the current weapon, the bonus
 * each attribute has reached, a preview list grouped by quality, and the cost of the next level.
 * OnCurrentHeroChange rebuilds all of this from config tables for a given level. It runs once when
 * subscribing, then on the business object's HeroChangeEvent and on ItemManager's WeaponUpgrade.
 * The advance button checks hero level, gold and materials, in that order, before asking
 * ItemManager to upgrade. Its callback UniqueUpEffect plays the material and hero effects, with 2D
 * UI raycasts shut until they end or the window closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UniqueEquipTrainWin : UIBaseWindow
{
    #region Variable

    Text Txt_EquipName;
    Text Txt_EquipLevel;
    Image Img_EquipIcon;
    Image Img_EquipBg;
    Image Img_EquipFrame;

    GameObject Go_EquipTrain;
    Button Btn_UpgradePreview;

    GameObject Go_UniqueItemList;
    /// <summary>
    /// Four cost-item slots, found as children Go_UniqueItem0 to Go_UniqueItem3.
    /// </summary>
    Go_UniqueItem[] uniqueItem = new Go_UniqueItem[4];

    GameObject Go_ArrtibuteLayout;
    /// <summary>
    /// Four attribute rows, found by one-based names Go_Attribute1 to Go_Attribute4.
    /// </summary>
    AttributeStrip[] attributeStrip = new AttributeStrip[4];

    Text Txt_ActivationAttribute;

    GameObject Go_Operate;
    Button Btn_Advance;
    Image Img_Btn;
    Text Txt_LevelTip;
    GameObject Go_Gold;
    Text Txt_GoldNum;
    /// <summary>
    /// Config id of the row for the level after the current one; only set while the weapon is below
    /// max level.
    /// </summary>
    int NextCofID;
    int maxLevel;
    /// <summary>
    /// Gold cost of the current level's upgrade; RefreshCostNumColor compares the player's gold
    /// with it, and it stays 0 until a refresh below max level sets it.
    /// </summary>
    int CostGlod;
    RefUniqueWeaponConf nextconfinfo;

    GameObject Go_Max;

    UniqueEquipBiz biz;

    GameObject Go_UniqueEquipPreview;
    GameObject Go_Layout;
    Go_UniqueEquipPreviewListItem[] uniqueEquipPreviewListItem = new Go_UniqueEquipPreviewListItem[4];

    /// <summary>
    /// Per attribute type, the total bonus of the levels already reached; cleared and refilled on
    /// each refresh and handed out by GetWeapPropertyDict.
    /// </summary>
    Dictionary<ActorPropertyType, WeapProperty> weapPropertyDic = new Dictionary<ActorPropertyType, WeapProperty>(4);

    GameObject Go_EffectPoint;
    Button Btn_Preview;
    RefUniqueWeaponConf curCofInfo;

    GameObject heroShowPosition;
    /// <summary>
    /// True from a successful upgrade until PlayLastEffect ends, so StopAllEffect knows whether
    /// raycasts still need reopening.
    /// </summary>
    bool isInshow = false;
    #endregion

    #region Init

    #region GUI
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Txt_EquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipName/Txt_EquipName");
        Txt_EquipLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipName/Txt_EquipLevel");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipIcon");
        Img_EquipBg= UGUITool.GetChildControl<Image>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipBg");
        Img_EquipFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipFrame");

        //Attribute Train
        Go_EquipTrain = transform.Find("Go_UniqueEquipTrain/Go_EquipTrain").gameObject;
        Txt_ActivationAttribute = UGUITool.GetChildControl<Text>(gameObject, "Go_UniqueEquipTrain/Go_EquipTrain/Go_Attribute/Txt_ActivationAttribute");
        Btn_UpgradePreview = UGUITool.GetChildControl<Button>(Go_EquipTrain, "Btn_UpgradePreview");
        Go_UniqueItemList = Go_EquipTrain.transform.Find("Go_UniqueItemList").gameObject;
        for (int i = 0; i < uniqueItem.Length; i++)
        {
            uniqueItem[i] = Go_UniqueItemList.transform.Find("Go_UniqueItem" + i).GetComponent<Go_UniqueItem>();
        }
        Go_Operate = transform.Find("Go_UniqueEquipTrain/Go_Operate").gameObject;
        Btn_Advance = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance");
        Img_Btn = UGUITool.GetChildControl<Image>(gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance/Img_Btn");
        Txt_LevelTip = UGUITool.GetChildControl<Text>(gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance/Txt_LevelTip");
        Go_Gold = transform.Find("Go_UniqueEquipTrain/Go_Operate/Go_Gold").gameObject;
        Txt_GoldNum = UGUITool.GetChildControl<Text>(Go_Gold, "Txt_GoldNum");

        Go_ArrtibuteLayout = transform.Find("Go_UniqueEquipTrain/Go_EquipInfo/Go_Attribute/Go_ArrtibuteLayout").gameObject;
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            attributeStrip[i] = new AttributeStrip(Go_ArrtibuteLayout.transform.Find(string.Format("Go_Attribute{0}", i + 1)).gameObject);
        }

        Go_Max = transform.Find("Go_UniqueEquipTrain/Go_Max").gameObject;

        //Attribute Preview
        Go_UniqueEquipPreview = transform.Find("Go_UniqueEquipPreview").gameObject;
        Go_Layout = transform.Find("Go_UniqueEquipPreview/Go_ScrollRect/Go_Layout").gameObject;
       
        for (int i = 0; i < uniqueEquipPreviewListItem.Length; i++)
        {
            uniqueEquipPreviewListItem[i] = Go_Layout.transform.Find("Go_UniqueEquipPreviewListItem" + i).GetComponent<Go_UniqueEquipPreviewListItem>();
        }

        Go_EffectPoint = transform.Find("Go_UniqueEquipTrain/Go_EffectPoint").gameObject;
        Btn_Preview = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Btn_Preview");
    }
    #endregion

    #region Add Subscribe
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as UniqueEquipBiz;
        // The first refresh happens here so the window is filled before it opens; the refresh
        // events themselves are hooked later, in OnAfterOpen.
        OnCurrentHeroChange(biz.UniqueEquiLevel);
        Go_UniqueEquipPreview.SetActive(false);

        // Recolors the cost each time the gold count changes; the returned handle is kept in
        // subscribe along with the window's other subscriptions.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
        {
            RefreshCostNumColor(x);
        }));
    }

    void RefreshCostNumColor(int _vale)
    {
        // For example, 900 gold against a cost of 1000 turns the number red; equal or more shows
        // white.
        Txt_GoldNum.color = _vale < CostGlod ? Color.red : Color.white;
    }
    #endregion

    #region After Open
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Advance.onClick.AddListener(BtnAdvanceOn_Click);
        Btn_UpgradePreview.onClick.AddListener(BtnUpgradePreviewOn_Click);
        Btn_Preview.onClick.AddListener(Btn_Preview_OnClick);

        // Both events deliver a weapon level straight into OnCurrentHeroChange; OnPreClose removes
        // them again so a closed window is not refreshed.
        biz.HeroChangeEvent += OnCurrentHeroChange;
        Singleton<ItemManager>.Instance.WeaponUpgrade += OnCurrentHeroChange;
       
    }
    #endregion

    #region Pre Close

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Runs first so raycasts are reopened if the window closes while an upgrade show is still
        // playing.
        StopAllEffect();
        biz.DisposeSubscribe();

        Btn_Advance.onClick.RemoveAllListeners();
        Btn_UpgradePreview.onClick.RemoveAllListeners();
        Btn_Preview.onClick.RemoveAllListeners();
        Go_UniqueEquipPreview.SetActive(false);

        biz.HeroChangeEvent -= OnCurrentHeroChange;
        Singleton<ItemManager>.Instance.WeaponUpgrade -= OnCurrentHeroChange;
    }
    #endregion

    #endregion

    #region Methods

    void OnCurrentHeroChange(int _value)
    {
        // _value is the weapon level; the config row id comes from the actor and that level.
        int weapID = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, _value);
        curCofInfo = RefUniqueWeaponConf.GetRefData(weapID);

        RefUniformItem item = RefUniformItem.GetRefdata(biz.UniqueEquipId);

        // Without an item row nothing is changed, and the window keeps whatever it showed before.
        if(item == null)
        {
            return;
        }

        Txt_EquipName.text = GameMessage.GetLang(item.Name);

        // Guards the QualityColor index; quality 0 or out of range leaves the name color as it
        // was.
        if (curCofInfo.quality > 0 && curCofInfo.quality < Constant.QualityColor.Length)
        {
            Txt_EquipName.color = Constant.QualityColor[curCofInfo.quality];
        }

        // Level 0 hides the level label entirely.
        Txt_EquipLevel.gameObject.SetActive(curCofInfo.level != 0);
        if (curCofInfo.level != 0)
        {
            Txt_EquipLevel.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), curCofInfo.level);
            Txt_EquipLevel.color = Constant.QualityColor[curCofInfo.quality];
        }
        RefIcon.SetSprite(Img_EquipIcon, curCofInfo.uniWeaponIcon);
        RefIcon.SetSprite(Img_EquipBg, string.Format("equipQualityBG_{0}", curCofInfo.quality));
        RefIcon.SetSprite(Img_EquipFrame, string.Format("equipQualityFrame_{0}", curCofInfo.quality));

        //Show Last Attribute Data
        weapPropertyDic.Clear();

        // begainId starts just before the level-1 row and is raised by one at each step, so the
        // loop reads ids begainId+1 to begainId+maxLevel and relies on them being consecutive in
        // level order.
        int begainId = RefUniqueWeaponConf.LevelGetInitWeaponID(biz.ActorId);
        maxLevel = RefGeneral.GetIntValue("UniqueMaxLevel", 0);
        RefUniqueWeaponConf tempCofInfo = null;
        Dictionary<ActorPropertyType, WeapProperty> previewAttrPropertyDict = new Dictionary<ActorPropertyType, WeapProperty>(4);
        int index = 0;

        // Step i stands for level i+1, and i < _value marks it as reached; with _value 3, levels 1
        // to 3 are unlocked.
        for (int i = 0; i < maxLevel; i++)
        {
            begainId += 1;
            RefUniqueWeaponConf cofInfo = RefUniqueWeaponConf.GetRefData(begainId);
            
          
            // Only the first attribute of each level counts. The first level that shows an
            // attribute sets its lock state and level label. Later levels add their value only
            // when the entry is unlocked and the level is reached, so an attribute first met at a
            // locked level keeps that single level's value.
            if (!weapPropertyDic.ContainsKey(cofInfo.attributeList[0]))
            {
                WeapProperty newpro = new WeapProperty(cofInfo.attributeList[0], cofInfo.isPercent, cofInfo.attrValue, i < _value, cofInfo.level);
                weapPropertyDic.Add(cofInfo.attributeList[0], newpro);
            }
            else
            {
                WeapProperty pro;
                weapPropertyDic.TryGetValue(cofInfo.attributeList[0], out pro);

                if (pro.isunlock && i < _value)
                {
                    pro.addValue = pro.addValue + cofInfo.attrValue;

                    weapPropertyDic[cofInfo.attributeList[0]] = pro;
                }              
            }

            // When quality changes between consecutive levels, the group gathered for the previous
            // quality goes to the next preview item and a new group starts. The final level is
            // handled further down instead, and index stops at the four items.
            if (tempCofInfo != null && tempCofInfo.id != 0 && tempCofInfo.quality != cofInfo.quality && cofInfo.reallevel != maxLevel && index < uniqueEquipPreviewListItem.Length)
            {
                uniqueEquipPreviewListItem[index].InitInfo(previewAttrPropertyDict, curCofInfo, tempCofInfo.quality, item);

                previewAttrPropertyDict.Clear();
                index += 1;
            }

            // Unlike weapPropertyDic, the preview groups sum every level's value whether it is
            // reached or not.
            if (!previewAttrPropertyDict.ContainsKey(cofInfo.attributeList[0]))
            {
                WeapProperty newpro = new WeapProperty(cofInfo.attributeList[0], cofInfo.isPercent, cofInfo.attrValue, i < _value, cofInfo.level);
                previewAttrPropertyDict.Add(cofInfo.attributeList[0], newpro);
            }
            else
            {
                WeapProperty pro;
                previewAttrPropertyDict.TryGetValue(cofInfo.attributeList[0], out pro);

                pro.addValue = pro.addValue + cofInfo.attrValue;

                previewAttrPropertyDict[cofInfo.attributeList[0]] = pro;
            }

            // At the final level the open group goes to the last preview item, labelled with the
            // previous level's quality.
            if (cofInfo.reallevel == maxLevel)
            {
                uniqueEquipPreviewListItem[3].InitInfo(previewAttrPropertyDict, curCofInfo, tempCofInfo.quality, item);
            }
            tempCofInfo = cofInfo;
        }

        //Refresh Attribute
        List<ActorPropertyType> actorPropertyList = new List<ActorPropertyType>(weapPropertyDic.Keys);
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            if (i < actorPropertyList.Count)
            {
                // Locked attributes are grayed; unlocked ones show a white name and a green
                // number.
                attributeStrip[i].Txt_Attribute.color = !weapPropertyDic[actorPropertyList[i]].isunlock ? Constant.UniquePropertyGray : Color.white;
                attributeStrip[i].Txt_Num.color = !weapPropertyDic[actorPropertyList[i]].isunlock ? Constant.UniquePropertyGray : Color.green;
                

                attributeStrip[i].Txt_Attribute.text = GameMessage.GetLang(weapPropertyDic[actorPropertyList[i]].name);
                if (attributeStrip[i].Txt_Level != null)
                {
                    attributeStrip[i].Txt_Level.color = !weapPropertyDic[actorPropertyList[i]].isunlock ? Constant.UniquePropertyGray : Color.white;
                    attributeStrip[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), weapPropertyDic[actorPropertyList[i]].lv);
                }

                // When ispercen is 1 the value is held in hundredths of a percent, so 250 is shown
                // as "+ 2.5%".
                attributeStrip[i].Txt_Num.text = weapPropertyDic[actorPropertyList[i]].ispercen != 1 ? string.Format("+ {0}", weapPropertyDic[actorPropertyList[i]].addValue) : string.Format("+ {0}%", weapPropertyDic[actorPropertyList[i]].addValue * 0.01);
                // Records which attribute type this row now shows.
                attributeStrip[i].PropertyType = actorPropertyList[i];
            }
        }

        //Show Next Attribute Data

        Go_Max.SetActive(biz.UniqueEquiLevel + 1 > maxLevel);
        // Past max level only Go_Max stays visible and the method stops, so cost, next attribute
        // and item slots keep their previous values.
        Go_Operate.SetActive(biz.UniqueEquiLevel + 1 <= maxLevel);
        Go_EquipTrain.SetActive(biz.UniqueEquiLevel + 1 <= maxLevel);

        if (biz.UniqueEquiLevel + 1 > maxLevel)
        {
            return;
        }
            
        // Row for the next level; a missing row or property row stops the refresh silently.
        NextCofID = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId,  _value + 1);
        nextconfinfo = RefUniqueWeaponConf.GetRefData(NextCofID);

        if (nextconfinfo == null)
        {
            return;
        }
        RefProperties proRef = RefProperties.GetRefData((int)nextconfinfo.attributeList[0]);

        if (proRef == null)
        {
            return;
        }
        // Same hundredths-of-a-percent conversion as the attribute rows.
        string attrValueText = nextconfinfo.isPercent != 1 ? nextconfinfo.attrValue.ToString() : string.Format("{0}%", nextconfinfo.attrValue * 0.01);
        Txt_ActivationAttribute.text = string.Format("{0}+{1}", GameMessage.GetLang(proRef.Name), attrValueText);
        // The cost comes from the current level's row, the same row BtnAdvanceOn_Click checks;
        // storing it lets the gold subscription recolor it later.
        Txt_GoldNum.text = curCofInfo.costGold.ToString();
        CostGlod = curCofInfo.costGold;
        //Operate
        if (biz.Herolevel < curCofInfo.levelReq)
        {
            Txt_LevelTip.text = string.Format(GameMessage.GetLang("UniqueWeaponUnlockLevel"), curCofInfo.levelReq);
            RefIcon.SetSprite(Img_Btn, "Btn_02_Gray_H");
        }
        else
        {
            RefIcon.SetSprite(Img_Btn, "Btn_02_blue_H");
            Txt_LevelTip.text = GameMessage.GetLang("$Win_BuildingOperation_02");
        }

        // Slots pair with costItemList and costItemNum by index; unused slots are hidden and reset
        // with SetItem.
        for (int i = 0; i < uniqueItem.Length; i++)
        {
            if (i < curCofInfo.costItemList.Count)
            {
                uniqueItem[i].gameObject.SetActive(true);
                uniqueItem[i].InitInfo(curCofInfo.costItemList[i], curCofInfo.costItemNum[i], 2);
            }
            else
            {
                uniqueItem[i].gameObject.SetActive(false);
                uniqueItem[i].SetItem();
            }
        }
   
    }

    /// <summary>
    /// Reopens raycasts only if an upgrade show is running, then stops the icon effect.
    /// </summary>
    void StopAllEffect()
    {

        if (isInshow)
        {
            isInshow = false;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        }
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject, "E_WeaponEvolution_3");
    }

    IEnumerator UpgradeEffect()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
      
        Singleton<SFXPlay>.Instance.PlayUIEffect(Img_EquipIcon.gameObject, "E_WeaponEvolution_3", 1, true, WindowType.Flag);

        yield return new WaitForSeconds(0.6f);

        RefUniqueWeaponConf nextconfinfo = RefUniqueWeaponConf.GetRefData(NextCofID - 1);

        for (int i = 0; i < attributeStrip.Length; i++)
        {
            if(attributeStrip[i].PropertyType == nextconfinfo.attributeList[0])
            {
                attributeStrip[i].Parent.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                iTween.ScaleTo(attributeStrip[i].Parent,Vector3.one,0.3f);
            }
        }

        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
    }

    /// <summary>
    /// Callback passed to UpUniqueWeapon; a false result does nothing, and a true one blocks
    /// raycasts before any effect starts.
    /// </summary>
    void UniqueUpEffect(bool _isOk)
    {
        if (_isOk)
        {
            isInshow = true;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
            PlayEffect();
        }
    }

    /// <summary>
    /// Plays the effect of each slot in use toward Go_EffectPoint, then starts the hero sequence;
    /// the coroutine is started by name, so the string must match the method name.
    /// </summary>
    void PlayEffect()
    {
        for (int i = 0; i < uniqueItem.Length; i++)
        {
            if (i < curCofInfo.costItemList.Count)
            {
                uniqueItem[i].PlayEffect(Go_EffectPoint);
            }
        }

        StartCoroutine("PlayLastEffect");
    }

    /// <summary>
    /// Resets the hero's and the stage's rotation and plays Idle_1. After 1.25 s it places an
    /// effect over the hero's body, projected from the hero camera into UI space with z set to 0,
    /// and plays Show. After another 1.2 s it swaps the hero's weapon and opens the success window.
    /// </summary>
    IEnumerator PlayLastEffect()
    {
        Actor actor = HeroInfoWin.GetShowHero();
        // The stage object is looked up once and cached for later shows.
        if (heroShowPosition == null)
        {
            heroShowPosition = GameObject.Find("HeroExhibition/Hero_Position");
        }
        if (actor != null)
        {
            actor.transform.localEulerAngles = Vector3.zero;
        }
            
        heroShowPosition.transform.localEulerAngles = Vector3.zero;
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Idle_1");
        

        yield return new WaitForSeconds(1.25f);

        GameObject sfx = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_EffectPoint, "E_UI_SoulCraftStrength_8", 1, true, WindowType.Flag);
        
        if(actor != null)
        {
            sfx.transform.position = UI3DWidgetManager.WorldToUgui(actor.BodyRender.transform.position, GameObject.Find("HeroExhibition/HeroCamera").GetComponent<Camera>());
            sfx.transform.localPosition = Unity.SetZ(sfx.transform.localPosition, 0);
        }
        
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");

        yield return new WaitForSeconds(1.2f);

        // Below max level the weapon is swapped and the success window opens; raycasts are
        // reopened and the flag cleared either way.
        if (biz.UniqueEquiLevel + 1 <= maxLevel)
        {
            RefActor refactor = RefActor.GetRefData(biz.ActorId);
            if (actor != null)
                actor.Changeweapon(refactor, RefUniqueWeaponConf.GetShowQuality(curCofInfo.quality));
            Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipUpgradeSuccessWin", biz);
        }

        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();

        isInshow = false;
    }

    #endregion

    #region OnClick

    void BtnAdvanceOn_Click()
    {
        // Blocks further clicks on the button for 0.5 s.
        UGUITool.IgnoreRaycast(Btn_Advance.gameObject, 0.5f);
       
        int weapID = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, biz.UniqueEquiLevel);
        RefUniqueWeaponConf cofInfo = RefUniqueWeaponConf.GetRefData(weapID);

        // The checks run as level, then gold, then materials; the first failure shows a tip or
        // opens a window and stops the upgrade.
        if (biz.Herolevel < cofInfo.levelReq)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RuneHeroLack"), 200f);
            return;
        }
        
        if(Singleton<CurrencyMgr>.Instance.GoldCount.Value < cofInfo.costGold)
        {
           
            IShopData shop = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz purchaseData = new ItemPurchaseBiz(shop, 4004);
            // Lack of gold opens the resource purchase window with a purchase object for that shop
            // entry.
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseData);
            return;
        }
        if (!CheckMaterial(cofInfo))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("MaterialLack"), 200f);
            return;
        }
        Singleton<ItemManager>.Instance.UpUniqueWeapon(biz.ActorId, UniqueUpEffect);
        
    }

    /// <summary>
    /// Walks cost items in order and stops at the first one the player lacks. It stores that item
    /// in the static ItemAcquiringWayWin.ItemId before opening that window, so the window can read
    /// it. An empty cost list passes.
    /// </summary>
    bool CheckMaterial(RefUniqueWeaponConf _curCofInfo)
    {
        for (int i = 0; i < _curCofInfo.costItemList.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(_curCofInfo.costItemList[i]) < _curCofInfo.costItemNum[i])
            {
                ItemAcquiringWayWin.ItemId = _curCofInfo.costItemList[i];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Toggles the preview panel, which is also hidden on subscribe and on close.
    /// </summary>
    void BtnUpgradePreviewOn_Click()
    {
        if (!Go_UniqueEquipPreview.activeSelf)
        {
            Go_UniqueEquipPreview.SetActive(true);
        }
        else
        {
            Go_UniqueEquipPreview.SetActive(false);
        }
    }

    void Btn_Preview_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipShowWin");
    }

    /// <summary>
    /// Returns the live dictionary, so callers see each refresh clear and refill it.
    /// </summary>
    public Dictionary<ActorPropertyType, WeapProperty> GetWeapPropertyDict()
    {
        return weapPropertyDic;
    }
    #endregion
}
