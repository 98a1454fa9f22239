/*
 * Drives a hero detail panel for the currently selected hero. It shows level experience, star
 * shards, phase nodes, four base attributes and five affinity entries, and lets the player spend
 * experience books or shards. OnInitGUI resolves the controls once; OnPreOpen fetches the hero,
 * fills everything through RefreshUI and subscribes to current-hero changes, where
 * OnCurrentHeroIdChange swaps the hero object and rebinds its shard, exp, phase, star, level and
 * power values. Upgrade requests go out through HeroModule.BizHero, and results come back through
 * those subscriptions and the HeroExpChange message, which run the bar animation, node effects and
 * floating gain texts. OnPreClose undoes the listeners, subscriptions and long-press helpers that
 * opening set up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using static HeroModule;

public class HeroAttributeWin : UIBaseWindow
{
    /// <summary>
    /// 展示图上的控件
    /// </summary>
    private Text Txt_LevelCount;

    /// <summary>
    /// 右边面板
    /// </summary>
    private Text Txt_Power;
    private Slider Pgb_Shards_levelup;
    private Button Btn_LevelUp;
    private Image Img_Icon_LevelUp;
    private Text Txt_Exp;
    private GameObject Go_LevelUpPanel;
    private Button Btn_AutoUseExpBook;
    private GameObject Go_LevelUpTip;
    private Image Img_SelectedBg_LevelUp;



    private Text Txt_CurStarShardNum;
    private GameObject Go_HeroStarUpPlanel;
    private GameObject Go_HeroShardIcon;
    private Button Btn_Upgrade;
    private Button Btn_StarUp;
    private Image Img_SelectedBg_StarUp;
    private Image Img_Icon_StarUp;
    private ImageEffect IE_Btn_Upgrade;
    private Image Img_bg_cost;
    private Image Img_Hero_cost;
    private Image Img_Frame_cost;
    private Text Txt_Num_cost;
    private Text Txt_Full_cost;
    private Text Txt_cost;
    private Slider Pgb_Shards_starup;
    /// <summary>
    /// Four experience-book slots; slot i shows the book whose id is EXPBookID_List[i], so these
    /// arrays and ExpBookNum must keep the same length and order.
    /// </summary>
    private GameObject[] Go_EXP_Book = new GameObject[4];

    /// <summary>
    /// Long-press helpers attached to the book slots by DrawEXPBook; OnPreClose calls UnInit on
    /// each before the list is cleared.
    /// </summary>
    private List<ExpBookLongPress> ExpBookLongPressList = new List<ExpBookLongPress>(); 
    /// <summary>
    /// Five node groups, where Go_Welkin[i] belongs to star level i+1;
    /// SetStarUpSliderAndWelkinActive keeps at most one of them visible.
    /// </summary>
    private GameObject[] Go_Welkin = new GameObject[5];
    /// <summary>
    /// Node components of the group currently drawn, rebuilt in node order by SetWelkin; the
    /// star-up handlers index its last entry and the entry at the phase value, so it must be filled
    /// before those run.
    /// </summary>
    private List<Go_WelkinItem> WelkinList = new List<Go_WelkinItem>();
    private GameObject Go_Tips_StarUP;
    private Text Txt_Tips_StarUP;
    /// <summary>
    /// Node objects and connector lines per star level, keyed 1 to 5; a group whose phase cap is n
    /// holds n+1 nodes and n lines.
    /// </summary>
    private Dictionary<int, List<GameObject>> WelkinDict = new Dictionary<int, List<GameObject>>();
    private Dictionary<int, List<GameObject>> LineDict = new Dictionary<int, List<GameObject>>();


    private Text[] Txt_Attribute_Value = new Text[4];
    private Text[] Txt_Attribute_Name = new Text[4];
    private Button Btn_Detail;
    private Button Btn_Affinity;
    private Text[] Txt_AffinityList = new Text[5];
    private Image[] Img_AffinityIconList = new Image[5];
    /// <summary>
    /// minor notify
    /// </summary>
    private int[] oldPromoteList = new int[5];

    private Image Img_RedPoint_level;
    private Image Img_RedPoint_star;

    private GameObject ShowPoint;
    private Camera HeroCamera;
    private GameObject Go_EffectPoint;



    /// <summary>
    /// Book ids in slot order; ExpBookNum holds the owned count at the same index, read fresh each
    /// time Btn_Auto_OnClick runs.
    /// </summary>
    private int[] EXPBookID_List = new int[]{101,102,103,104};
    private int[] ExpBookNum = new int[4];
    /// <summary>
    /// Hero being shown; RefreshUI returns early while it is null, and it is disposed and replaced
    /// whenever the current hero changes.
    /// </summary>
    private BoHeroInList __Hero;
    /// <summary>
    /// Last star level and phase seen; the change handlers compare incoming values with these, so a
    /// value equal to the baseline starts no effect.
    /// </summary>
    private int star_level;
    private int phase_level;

    /// <summary>
    /// One bar animation: seconds it lasts, experience to add, and experience the bar starts from.
    /// ChangePgb_Shards_levelup counts time and curExp down in place, so an instance serves one run
    /// only.
    /// </summary>
    private class ExpChangeData
    {
        public float time;
        public int expChange;
        public int curExp;
        public ExpChangeData(float _time, int _expChange, int _curExp)
        {
            time = _time;
            expChange = _expChange;
            curExp = _curExp;
        }
    }
    /// <summary>
    /// Flags read by Btn_Auto_OnClick, which does nothing while either is set; the second is
    /// static, so every instance of this window shares it.
    /// </summary>
    public bool isHaveExpBookOnClick;
    public static bool isInquiringExpBook;
    /// <summary>
    /// Resolves every control once by its hierarchy path. The node loop asks RefStarLevel how many
    /// nodes and lines each group has. For example, a phase cap of 3 for star level 2 collects
    /// Go_Welkin1 to Go_Welkin4 and Img_Line1_activate to Img_Line3_activate under Go_1.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_Power = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttribute/Go_Power/Go_Power/Txt_Power");
        Pgb_Shards_levelup = UGUITool.GetChildControl<Slider>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards");
        Btn_LevelUp = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Btn_LevelUp");
        Img_Icon_LevelUp = UGUITool.GetChildControl<Image>(Btn_LevelUp.gameObject, "Img_Icon");
        Txt_Exp = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards/Txt_Exp");
        Img_RedPoint_level = UGUITool.GetChildControl<Image>(Btn_LevelUp.gameObject, "Img_RedPoint");

        Pgb_Shards_starup = UGUITool.GetChildControl<Slider>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Go_PhaseList/Go_Phase/Pgb_Shards");

        for (int i = 0; i < Go_Welkin.Length; i++)
        {
            Go_Welkin[i] = gameObject.transform.Find(string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade/Go_Welkin/Go_{0}", i)).gameObject;
            var welkinList = new List<GameObject>();
            int welkinCount;
            // The bound is the phase cap plus one, giving one more node than lines; SetWelkin sets
            // up that extra last node with the next star level's data.
            for (welkinCount = 0; welkinCount < RefStarLevel.GetHeroMaxPhaseLevel(i + 1) + 1; welkinCount++)
            {
                welkinList.Add(Go_Welkin[i].transform.Find(string.Format("Go_Welkin{0}", welkinCount + 1)).gameObject);
            }
            var lineList = new List<GameObject>();

            for (int j = 0; j < RefStarLevel.GetHeroMaxPhaseLevel(i + 1); j++)
            {
                lineList.Add(Go_Welkin[i].transform.Find(string.Format("Img_Line{0}_activate", j + 1)).gameObject);
            }

            WelkinDict[i + 1] = welkinList;
            LineDict[i + 1] = lineList;
        }
        // Hides the node groups until a hero is known. Unless 999 equals the configured max star
        // level, no index equals 998, so each of the five groups is switched off.
        SetStarUpSliderAndWelkinActive(999);

        Txt_CurStarShardNum = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Go_Cost/Txt_Num");
        Btn_StarUp = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Btn_StarUp");
        Img_Icon_StarUp = UGUITool.GetChildControl<Image>(Btn_StarUp.gameObject, "Img_Icon");
        Img_RedPoint_star = UGUITool.GetChildControl<Image>(Btn_StarUp.gameObject, "Img_RedPoint");


        //Minor Attribute
        for (int i = 0; i < Txt_Attribute_Value.Length; i++)
        {
            Txt_Attribute_Value[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Attribute_{0}/Txt_Attribute_Value", i + 1));
        }
        for (int i = 0; i < Txt_Attribute_Name.Length; i++)
        {
            Txt_Attribute_Name[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Attribute_{0}/Txt_Attribute_Name", i + 1));
        }
        Btn_Detail = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Btn/Btn_Detail");
        Go_LevelUpPanel = gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_AttributeTip").gameObject;
        Go_LevelUpPanel.SetActive(true);//Fixed Scroll List Repos
        Go_LevelUpPanel.SetActive(false);



        Txt_LevelCount = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttribute/Go_Power/Go_PlayLv/Txt_Lv");
        Btn_AutoUseExpBook = UGUITool.GetChildControl<Button>(Go_LevelUpPanel, "Btn_Auto");
        for (int i = 0; i < Go_EXP_Book.Length; i++)
        {
            Go_EXP_Book[i] = gameObject.transform.Find(string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_AttributeTip/Go_ItemList/Go_Item_{0}", i)).gameObject;
        }

        Go_LevelUpTip = transform.Find("Go_HeroAttribute/Go_LevelUp").gameObject;

        Go_HeroStarUpPlanel = gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade").gameObject;
        Go_HeroShardIcon = gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade/Go_Cost/Go_Heroshard").gameObject;
        Go_HeroStarUpPlanel.SetActive(true);//Fixed Scroll List Repos
        Go_HeroStarUpPlanel.SetActive(false);
        Btn_Upgrade = UGUITool.GetChildControl<Button>(Go_HeroStarUpPlanel, "Btn_Upgrade");
        IE_Btn_Upgrade = Btn_Upgrade.gameObject.GetComponent<ImageEffect>();
        Img_bg_cost = UGUITool.GetChildControl<Image>(Go_HeroStarUpPlanel, "Go_Cost/Go_Heroshard/Img_bg");
        Img_Hero_cost = UGUITool.GetChildControl<Image>(Go_HeroStarUpPlanel, "Go_Cost/Go_Heroshard/Img_Hero");
        Img_Frame_cost = UGUITool.GetChildControl<Image>(Go_HeroStarUpPlanel, "Go_Cost/Go_Heroshard/Img_Frame");
        Txt_Num_cost = UGUITool.GetChildControl<Text>(Go_HeroStarUpPlanel, "Go_Cost/Txt_Num");
        Txt_Full_cost = UGUITool.GetChildControl<Text>(Go_HeroStarUpPlanel, "Go_Cost/Txt_Full");
        Txt_Tips_StarUP = UGUITool.GetChildControl<Text>(Go_HeroStarUpPlanel, "Go_Welkin/Go_Tips/Txt_Tips");
        Txt_cost = UGUITool.GetChildControl<Text>(Go_HeroStarUpPlanel, "Go_Cost/Txt_Cost");
        Go_Tips_StarUP = Go_HeroStarUpPlanel.transform.Find("Go_Welkin/Go_Tips").gameObject;

        Btn_Affinity = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate");
        for (int i = 0; i < Txt_AffinityList.Length; i++)
        {
            Txt_AffinityList[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate/Go_FateShow/Btn_Fate_{0}/Text", i + 1));
            Img_AffinityIconList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate/Go_FateShow/Btn_Fate_{0}/Img_Icon", i + 1));
        }

        // The looping bar effect is started once here and its point hidden; the animation
        // coroutine shows the point while the bar moves, and HideLvSliderMoveEffect hides it
        // again.
        Go_EffectPoint = transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards/Fill Area/Go_EffectPoint").gameObject;
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_EffectPoint, "E_UI_Upgrade_2", 1, true, winInfo.windowType);
        Go_EffectPoint.SetActive(false);

        Img_SelectedBg_LevelUp = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Btn_LevelUp/Img_SelectedBg");
        Img_SelectedBg_StarUp = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Btn_StarUp/Img_SelectedBg");


    }
    #region Lifecycle

    /// <summary>
    /// The hero is fetched before RefreshUI, which returns early on null. The current-hero
    /// subscription is made after the first refresh; its handler rebinds the per-value
    /// subscriptions that drive later updates.
    /// </summary>
    protected override void OnPreOpen()
    {
        // The floating-text anchor and camera come from a scene object named HeroExhibition, which
        // must exist when the window opens.
        GameObject go = GameObject.Find("HeroExhibition");
        ShowPoint = go.transform.Find("ShowPoint").gameObject;
        HeroCamera = go.transform.Find("HeroCamera").GetComponent<Camera>();

        int heroId = HeroModule.BizHero.GetCurrentHero();
        __Hero = HeroModule.BizHero.GetBoHeroInList(heroId, true);

        base.OnPreOpen();
        Go_EffectPoint.SetActive(false);
        MsgSender.RegisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        RefreshUI();
        __current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroIdChange);
        // Clears the click lock and the auto-use flag so state from an earlier opening does not
        // carry over; both panels and the level-up tip start hidden.
        Btn_Upgrade_CanClock = true;
        isAutoUseExpBook = false;
        Go_LevelUpPanel.SetActive(false);
        Go_HeroStarUpPlanel.SetActive(false);
        Go_LevelUpTip.SetActive(false);
        Img_SelectedBg_StarUp.gameObject.SetActive(true);
        Img_SelectedBg_LevelUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Listeners are added on each open and removed with RemoveAllListeners in OnPreClose, so
    /// repeated opens do not stack this window's handlers.
    /// </summary>
    protected override void OnAfterOpen()
    {
        Btn_LevelUp.onClick.AddListener(Btn_LevelUp_OnClick);
        Btn_StarUp.onClick.AddListener(Btn_StarUp_OnClick);
        Btn_Detail.onClick.AddListener(Btn_Detail_OnClick);
        Btn_AutoUseExpBook.onClick.AddListener(Btn_Auto_OnClick);
        Btn_Upgrade.onClick.AddListener(Btn_Upgrade_OnClick);
        Btn_Affinity.onClick.AddListener(Btn_Affinity_OnClick);
        base.OnAfterOpen();
    }

    /// <summary>
    /// Undoes the opening hooks: it unregisters the exp message, drops button listeners, disposes
    /// the hero and the current-hero subscription, closes the helper windows this one opens,
    /// collapses both panels and releases the long-press helpers.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.HeroExpChange, OnHeroExpChange);

        Btn_LevelUp.onClick.RemoveAllListeners();
        Btn_StarUp.onClick.RemoveAllListeners();
        Btn_Detail.onClick.RemoveAllListeners();
        Btn_AutoUseExpBook.onClick.RemoveAllListeners();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Affinity.onClick.RemoveAllListeners();
        __Hero.DisposeAll();
        if (__current_hero_id_disposable != null)
            __current_hero_id_disposable.Dispose();

        Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin",true);
        Go_LevelUpPanel.SetActive(false);
        Go_HeroStarUpPlanel.SetActive(false);
        // Arrows go back to 180 degrees, the collapsed pose the panel toggles use.
        Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180);
        Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180);
        for (int i = 0; i < ExpBookLongPressList.Count; i++)
        {
            ExpBookLongPressList[i].UnInit();
        }
        ExpBookLongPressList.Clear();

    }

   
    #endregion
    /// <summary>
    /// Rebuilds the whole panel from __Hero and the reference tables: bars, labels, attributes,
    /// book slots, shard cost, nodes and affinities. It clears the auto-use flag and hides leftover
    /// level-up effects on the bar first.
    /// </summary>
    void RefreshUI()
    {
        if (__Hero == null)
            return;

        isAutoUseExpBook = false;
        StopAllUIEffect();

        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);
        // A zero experience requirement is drawn as a full bar rather than divided by.
        if (RefExp.GetRefData(__Hero.level.Value).ActorExp == 0)
        {
            Pgb_Shards_levelup.value = 1;
        }
        else
        {
            Pgb_Shards_levelup.value = (float)__Hero.exp.Value / (float)RefExp.GetRefData(__Hero.level.Value).ActorExp;
        }
        // Max shows only at the level cap taken from the team level, once exp reaches one below
        // the requirement, the same stop point GetHeroLevelLimitExp uses. For example, with cap 30
        // and requirement 500, exp 499 shows Max and exp 498 shows 498/500.
        if (__Hero.exp.Value >= RefExp.GetRefData(__Hero.level.Value).ActorExp - 1 && __Hero.level.Value == RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
        {
            Txt_Exp.text = GameMessage.GetLang("Max");
            Pgb_Shards_levelup.value = 1;
        }
        else
        {
            Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(),RefExp.GetRefData(__Hero.level.Value).ActorExp);
        }
        // At the configured max star level the shard bar is full and labelled Max. Below it the
        // bar is shards over the next cost, so 15 of 40 gives 0.375.
        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel",0))
        {
            Pgb_Shards_starup.value = 1;
            Txt_CurStarShardNum.text = GameMessage.GetLang("Max");
        }
        else
        {
            Pgb_Shards_starup.value = (float)__Hero.shardCount.Value / (float)HeroModule.BizHero.GetUpgradeStarCost(-1);
            Txt_CurStarShardNum.text = string.Format("{0}/{1}", __Hero.shardCount.Value.ToString(),HeroModule.BizHero.GetUpgradeStarCost(-1));
        }

        Txt_Attribute_Value[0].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Strength).ToString();
        Txt_Attribute_Name[0].text = GameMessage.GetLang(ActorPropertyType.Strength.ToString());
        Txt_Attribute_Value[1].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Dexterity).ToString();
        Txt_Attribute_Name[1].text = GameMessage.GetLang(ActorPropertyType.Dexterity.ToString());
        Txt_Attribute_Value[2].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Intelligence).ToString();
        Txt_Attribute_Name[2].text = GameMessage.GetLang(ActorPropertyType.Intelligence.ToString());
        Txt_Attribute_Value[3].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Constitution).ToString();
        Txt_Attribute_Name[3].text = GameMessage.GetLang(ActorPropertyType.Constitution.ToString());

        // Cleared here and refilled by DrawEXPBook, one entry per slot, so after a refresh it
        // holds four helpers.
        ExpBookLongPressList.Clear();
        for (int i = 0; i < Go_EXP_Book.Length; i++)
        {
            DrawEXPBook(Go_EXP_Book[i], EXPBookID_List[i]);
        }
        Txt_LevelCount.text = string.Format("{0}/{1}", __Hero.level.Value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);

        // The shard cost icon uses the item id formed as hero id plus 1800. That is the same id
        // Btn_Upgrade_OnClick hands to ItemAcquiringWayWin on a shortfall.
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(__Hero.id + 1800);
        RefActor refActor = RefActor.GetRefData(__Hero.id);
        RefIcon.SetSprite(Img_bg_cost, "equipQualityBG_" + refUniformItem.Quality);
        RefIcon.SetSprite(Img_Hero_cost, refActor.HeadIcon);
        RefIcon.SetSprite(Img_Frame_cost, string.Format("shardQualityFrame_{0}", refUniformItem.Quality));
        Txt_Num_cost.text = string.Format("x{0}", HeroModule.BizHero.GetUpgradeStarCost(-1).ToString());
        // The cost turns red when shards fall short. The phase and star handlers repeat this check
        // so the colour follows later changes.
        if (HeroModule.BizHero.GetUpgradeStarCost(-1) <= __Hero.shardCount.Value)
        {
            Txt_Num_cost.color = Color.white;
        }
        else
        {
            Txt_Num_cost.color = Color.red;
        }

        SetWelkin(__Hero.starLevel.Value);

        // Each hero has five affinities with ids hero id times 100 plus 1 to 5, so hero 12 reads
        // 1201 to 1205. isActivate starts at 1 and failing requirements lower it; a name is greyed
        // only when it ends at 0.
        for (int i = 0; i < 5; i++)
        {
            int refID = __Hero.id*100 + i + 1;
            var refAffinity = RefHeroAffinity.GetRefData(refID);
            Txt_AffinityList[i].text = GameMessage.GetLang(refAffinity.affinityNameKey);
            RefIcon.SetSprite(Img_AffinityIconList[i], refAffinity.icon);

            int isActivate = 1;

            // For the fight type, each linked hero must be in the list and actived; one missing or
            // inactive hero sets 0.
            if (refAffinity.type == HeroAffinityType.fight)
            {
                for (int j = 0; j < refAffinity.toId.Count; j++)
                {
                    var hero = HeroModule.BizHero.GetBoHeroInList(refAffinity.toId[j], true);
                    if (hero == null)
                        isActivate = 0;
                    else if (!hero.actived.Value)
                        isActivate = 0;
                }
            }
            else if (refAffinity.type == HeroAffinityType.pyx)
            {
                // For the pyx type, each linked item id must be found among the current hero's
                // equip slots, else 0. A found item lowers isActivate to its PyxBreakLv plus 1
                // only when that is smaller. Starting from 1, a break level of 0 or more therefore
                // leaves it at 1.
                var boEquipList = BizHero.GetDataHeroEquipSlotInList(BizHero.GetCurrentHero());
                for (int j = 0; j < refAffinity.toId.Count; j++)
                {
                    bool isFind = false;
                    for (int k = 0; k < boEquipList.Count; k++ )
                    {
                        if (boEquipList[k].Equip.Value.Item.UniformRefdata.ItemID == refAffinity.toId[j])
                        {
                            isFind = true;
                            if (isActivate > boEquipList[k].Equip.Value.PyxBreakLv.Value + 1)
                                isActivate = boEquipList[k].Equip.Value.PyxBreakLv.Value + 1;
                        }
                    }
                    if (!isFind)
                        isActivate = 0;
                }
            }

            if (isActivate == 0)
            {
                Txt_AffinityList[i].color = Color.gray;
            }
            else
            {
                Txt_AffinityList[i].color = Color.white;
            }
        }


        
    }

    /// <summary>
    /// Does nothing below the team level in function-open entry 4. Otherwise it toggles the level
    /// panel, turning its arrow to 0 degrees when open and 180 when closed. It also collapses the
    /// star panel, so at most one panel is open.
    /// </summary>
    void Btn_LevelUp_OnClick()
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(4).TeamLevelNeed)
        {
            return;
        }
        if (Go_LevelUpPanel.activeInHierarchy)
        {
            Go_LevelUpPanel.SetActive(false);
            Img_SelectedBg_LevelUp.gameObject.SetActive(true);
            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180);
            
        }
        else
        {
            Go_LevelUpPanel.SetActive(true);
            Img_SelectedBg_LevelUp.gameObject.SetActive(false);
            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        if (Go_HeroStarUpPlanel.activeInHierarchy)
        {
            Go_HeroStarUpPlanel.SetActive(false);
            Img_SelectedBg_StarUp.gameObject.SetActive(true);
            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180);
        }
    }

    /// <summary>
    /// Cleared by ShowHeroStarUpEffect while the node effect plays and set again when it finishes;
    /// upgrade clicks are ignored in between.
    /// </summary>
    bool Btn_Upgrade_CanClock = true;
    /// <summary>
    /// Checks run in order: click lock, max star level, then shard shortfall, and HeroUpgradeStar
    /// is called only when all pass. The visible result arrives later through the star and phase
    /// subscriptions. IgnoreRaycast also blocks the button for half a second.
    /// </summary>
    void Btn_Upgrade_OnClick()
    {
        if (!Btn_Upgrade_CanClock)
            return;
        UGUITool.IgnoreRaycast(Btn_Upgrade.gameObject, 0.5f);
        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel",0))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StarMaxTip"), 200f, 1f);
            return;
        }
        int costGold = HeroModule.BizHero.GetUpgradeStarCost(-1);
        if (costGold > __Hero.shardCount.Value)
        {
            // The static ItemId must be set before the window opens so it shows the hero's shard
            // item.
            ItemAcquiringWayWin.ItemId = __Hero.id + 1800;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
            return;
        }
        HeroModule.BizHero.HeroUpgradeStar();

    }

    /// <summary>
    /// Star-panel counterpart of Btn_LevelUp_OnClick, gated by function-open entry 11; opening it
    /// collapses the level panel.
    /// </summary>
    void Btn_StarUp_OnClick()
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(11).TeamLevelNeed)
        {
            return;
        }
        if (Go_HeroStarUpPlanel.activeInHierarchy)
        {
            Go_HeroStarUpPlanel.SetActive(false);
            Img_SelectedBg_StarUp.gameObject.SetActive(true);
            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_HeroStarUpPlanel.SetActive(true);
            Img_SelectedBg_StarUp.gameObject.SetActive(false);
            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        if (Go_LevelUpPanel.activeInHierarchy)
        {
            Go_LevelUpPanel.SetActive(false);
            Img_SelectedBg_LevelUp.gameObject.SetActive(true);
            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180);
        }
    }

    /// <summary>
    /// Toggles the attribute detail window, which OnPreClose also closes.
    /// </summary>
    void Btn_Detail_OnClick()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("AttributeDetailWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin", true);
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("AttributeDetailWin", null, null);
        }
    }

    #region Call Back

    IDisposable __current_hero_id_disposable;


    /// <summary>
    /// Replaces __Hero with the hero that GetCurrentHero reports and rebinds all six value
    /// subscriptions after DisposeSubscribe. star_level and phase_level are set before subscribing,
    /// so an emission carrying the current value matches its baseline and starts no effect.
    /// </summary>
    void OnCurrentHeroIdChange(int _hero_id)
    {
        __Hero.DisposeAll();
        __Hero = HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetCurrentHero(), true);
        star_level = __Hero.starLevel.Value;
        phase_level = __Hero.phase.Value;

        DisposeSubscribe();
        subscribe.Add(__Hero.shardCount.Subscribe(x => OnHeroShardCountChanged(x)));
        subscribe.Add(__Hero.exp.Subscribe(x => OnHeroExpCountChanged()));
        subscribe.Add(__Hero.phase.Subscribe(x => OnPhaseLevelUpgraded(x)));
        subscribe.Add(__Hero.starLevel.Subscribe(x => OnStarLevelUpgraded(x)));
        subscribe.Add(__Hero.level.Subscribe(x => OnLevelUpgraded()));
        subscribe.Add(__Hero.fightPower.Subscribe(x => OnFightPowerChange(x)));

        RefreshUI();
    }

    void OnFightPowerChange(int _value)
    {
        Txt_Power.text = _value.ToString();
    }

    /// <summary>
    /// Below the max star level it shows shards over the next cost and lights the star red point
    /// when they cover it, as 40 of 40 does. At the max the label reads Max and the point is off.
    /// The shard bar value is left to RefreshUI and the phase and star handlers.
    /// </summary>
    void OnHeroShardCountChanged(int _count)
    {
        if (__Hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel",0))
        {
            Txt_CurStarShardNum.text = string.Format("{0}/{1}",
                                                            _count,
                                                            HeroModule.BizHero.GetUpgradeStarCost(-1));
            if (_count >= HeroModule.BizHero.GetUpgradeStarCost(-1))
            {
                Img_RedPoint_star.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_star.gameObject.SetActive(false);
            }
        }
        else
        {
            Txt_CurStarShardNum.text = GameMessage.GetLang("Max");
            Img_RedPoint_star.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// At the level cap from the team level the red point is off, and Max shows when exp is within
    /// one of the requirement or the requirement is 0. Below the cap it shows the exact fraction
    /// and lights the point if any of the four books is owned.
    /// </summary>
    void OnHeroExpCountChanged()
    {
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
        {
            Img_RedPoint_level.gameObject.SetActive(false);
            if (__Hero.exp.Value >= RefExp.GetRefData(__Hero.level.Value).ActorExp - 1)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1;
            }
            else if (RefExp.GetRefData(__Hero.level.Value).ActorExp == 0)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1;
            }
            else
            {
                Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(), RefExp.GetRefData(__Hero.level.Value).ActorExp);
                Pgb_Shards_levelup.value = (float)__Hero.exp.Value / (float)RefExp.GetRefData(__Hero.level.Value).ActorExp;
            }
        }
        else
        {
            Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(), RefExp.GetRefData(__Hero.level.Value).ActorExp);
            Pgb_Shards_levelup.value = (float)__Hero.exp.Value / (float)RefExp.GetRefData(__Hero.level.Value).ActorExp;
            bool isHaveItem = false;
            for (int i = 0; i < EXPBookID_List.Length; i++)
            {
                if (Singleton<ItemManager>.Instance.GetItemNum(EXPBookID_List[i]) > 0)
                {
                    isHaveItem = true;
                }
            }
            if (isHaveItem)
            {
                Img_RedPoint_level.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_level.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the shard bar, label, red point and cost colour, then shows the node group for the
    /// current star. A phase change to a non-zero value plays the node effect; a change to 0 only
    /// updates the baseline.
    /// </summary>
    void OnPhaseLevelUpgraded(int _level)
    {
        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            Pgb_Shards_starup.value = 1;
            Txt_CurStarShardNum.text = GameMessage.GetLang("Max");
            Img_RedPoint_star.gameObject.SetActive(false);
        }
        else
        {
            Pgb_Shards_starup.value = (float)__Hero.shardCount.Value / (float)HeroModule.BizHero.GetUpgradeStarCost(-1);
            Txt_CurStarShardNum.text = string.Format("{0}/{1}", __Hero.shardCount.Value, HeroModule.BizHero.GetUpgradeStarCost(-1));
            if (__Hero.shardCount.Value >= HeroModule.BizHero.GetUpgradeStarCost(-1))
            {
                Img_RedPoint_star.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_star.gameObject.SetActive(false);
            }
        }


        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);
        if (phase_level != _level)
        {
            if (_level != 0)
            {
                StartCoroutine(ShowHeroStarUpEffect());
            }
            phase_level = _level;
        }
        Txt_Num_cost.text = string.Format("x{0}", HeroModule.BizHero.GetUpgradeStarCost(-1).ToString());
        if (HeroModule.BizHero.GetUpgradeStarCost(-1) <= __Hero.shardCount.Value)
        {
            Txt_Num_cost.color = Color.white;
        }
        else
        {
            Txt_Num_cost.color = Color.red;
        }


    }
    /// <summary>
    /// Acts only on a real star change. It starts the two-second success sequence, updates the
    /// power text and shard display, and lights the last node of WelkinList and the last line under
    /// the previous star level. star_level is updated before that lookup, so going from star 3 to 4
    /// lights the last line under key 3.
    /// </summary>
    void OnStarLevelUpgraded(int _level)
    {
        if (star_level != _level)
        {
            MsgSender.SendMsg(SendType.GradualePlayAnimation,"Show");
            StartCoroutine(OpenHeroUpgradeSuccessWinWaitTime(2, UPStarLvSuccessCallBack));

            star_level = _level;
            Txt_Power.text = HeroModule.BizHero.GetFightPower(__Hero.id).ToString();
            if (_level == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
            {
                Txt_CurStarShardNum.text = GameMessage.GetLang("Max");
                Pgb_Shards_starup.value = 1;
                Img_RedPoint_star.gameObject.SetActive(false);
            }
            else
            {
                Txt_CurStarShardNum.text = string.Format("{0}/{1}", __Hero.shardCount.Value, HeroModule.BizHero.GetUpgradeStarCost(-1));
                Pgb_Shards_starup.value = (float)__Hero.shardCount.Value / (float)HeroModule.BizHero.GetUpgradeStarCost(-1);
                if (__Hero.shardCount.Value >= HeroModule.BizHero.GetUpgradeStarCost(-1))
                {
                    Img_RedPoint_star.gameObject.SetActive(true);
                }
                else
                {
                    Img_RedPoint_star.gameObject.SetActive(false);
                }
            }

            Txt_Num_cost.text = string.Format("x{0}", HeroModule.BizHero.GetUpgradeStarCost(-1).ToString());
            if (HeroModule.BizHero.GetUpgradeStarCost(-1) <= __Hero.shardCount.Value)
            {
                Txt_Num_cost.color = Color.white;
            }
            else
            {
                Txt_Num_cost.color = Color.red;
            }

            WelkinList[WelkinList.Count - 1].SetWelkinActive(true);
            List<GameObject> Line = null;
            if (LineDict.ContainsKey(star_level - 1))
            {
                Line = LineDict[star_level - 1];
                Line[Line.Count - 1].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Runs with UI raycasts shut off: a burst on the last node for 0.5 s, then an effect moved
    /// linearly over 1 s to the new star's frame, an effect there, and the callback after the
    /// remaining _time minus 1.5 s. With _time 2 the callback fires 2 s in, and raycasts reopen
    /// after it.
    /// </summary>
    private IEnumerator OpenHeroUpgradeSuccessWinWaitTime(float _time, System.Action _callback)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count-1].transform.Find("Btn_Empty").gameObject,"E_UI_UpgradeStar_2",1,true,winInfo.windowType);
        yield return new WaitForSeconds(0.5f);
        Singleton<SFXPlay>.Instance.Stop(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject);

        Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject, "E_HeroAttribute_4", 1, true,winInfo.windowType);
        
        GameObject go_effect = Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject, "E_HeroAttribute_5", 1, true, winInfo.windowType);
        // Reparented to this window so it no longer sits under the node's Btn_Empty while it
        // travels.
        go_effect.transform.SetParent(transform);
        // The path puts a 0 before the star level, so star 3 finds Img_StarFrame03. That frame
        // lives under HeroInfoWin, which must share this window's parent.
        Vector3 tarPos = transform.parent.Find(string.Format("HeroInfoWin/Go_HeroInfo/Go_StarLvl/Go_Stars/Img_StarFrame0{0}", __Hero.starLevel.Value)).position;

        // When the move ends, iTween sends AnimationEnd to this window's object with the effect as
        // its argument.
        iTween.MoveTo(go_effect, iTween.Hash("position", tarPos, "EaseType", iTween.EaseType.linear, "time", 1f
    , "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", go_effect));
        yield return new WaitForSeconds(1);
        Singleton<SFXPlay>.Instance.PlayInPos(tarPos, "E_HeroAttribute_6", 1).transform.SetParent(transform);
        WinMsg.SendMsg(WinMsgType.HeroStarLevelUp);
        yield return new WaitForSeconds(_time - 1.5f);
        if (_callback != null)
        {
            _callback();
        }
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
    }

    /// <summary>
    /// Builds before and after values for the success window: each base attribute times the growth
    /// factor of the previous and current star level, rounded up. For example, Strength 41 with
    /// factors 1.25 and 1.5 gives 52 and 62. It then refreshes the attribute texts, rebuilds the
    /// node group and replays the star-frame effect.
    /// </summary>
    private void UPStarLvSuccessCallBack()
    {
        HeroUpgradeSuccessBiz.PromoteProperty[] pp = new HeroUpgradeSuccessBiz.PromoteProperty[4];
        // starLevel already holds the new level here, so the previous row is starLevel minus 1.
        RefStarLevel refStarLevelBefore = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value - 1);
        RefStarLevel refStarLevel = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value);
        RefActor refActor = RefActor.GetRefData(__Hero.id);

        pp[0].Type = ActorPropertyType.Strength;
        pp[0].ValueBefore = Mathf.CeilToInt(refActor.Strength * refStarLevelBefore.MainGrowthFix);
        pp[0].ValueNow = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);
        pp[1].Type = ActorPropertyType.Dexterity;
        pp[1].ValueBefore = Mathf.CeilToInt(refActor.Dexterity * refStarLevelBefore.MainGrowthFix);
        pp[1].ValueNow = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);
        pp[2].Type = ActorPropertyType.Intelligence;
        pp[2].ValueBefore = Mathf.CeilToInt(refActor.Intelligence * refStarLevelBefore.MainGrowthFix);
        pp[2].ValueNow = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);
        pp[3].Type = ActorPropertyType.Constitution;
        pp[3].ValueBefore = Mathf.CeilToInt(refActor.Constitution * refStarLevelBefore.MainGrowthFix);
        pp[3].ValueNow = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);

        HeroUpgradeSuccessBiz data = new HeroUpgradeSuccessBiz(__Hero.id,
                                               UpgradeSuccessType.StarLevel,
                                               pp
                                              );
        Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", data, null);



        Txt_Attribute_Value[0].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Strength).ToString();
        Txt_Attribute_Name[0].text = GameMessage.GetLang(ActorPropertyType.Strength.ToString());
        Txt_Attribute_Value[1].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Dexterity).ToString();
        Txt_Attribute_Name[1].text = GameMessage.GetLang(ActorPropertyType.Dexterity.ToString());
        Txt_Attribute_Value[2].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Intelligence).ToString();
        Txt_Attribute_Name[2].text = GameMessage.GetLang(ActorPropertyType.Intelligence.ToString());
        Txt_Attribute_Value[3].text = HeroModule.BizHero.GetProperty(ActorPropertyType.Constitution).ToString();
        Txt_Attribute_Name[3].text = GameMessage.GetLang(ActorPropertyType.Constitution.ToString());


        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);
        SetWelkin(__Hero.starLevel.Value, true);
        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            Pgb_Shards_starup.value = 1;
        }
        Vector3 pos = transform.parent.Find(string.Format("HeroInfoWin/Go_HeroInfo/Go_StarLvl/Go_Stars/Img_StarFrame0{0}", __Hero.starLevel.Value)).position;
        Singleton<SFXPlay>.Instance.PlayInPos(pos, "E_HeroAttribute_6", 1);

        WinMsg.SendMsg(WinMsgType.HeroStarLevelUp);
    }
    /// <summary>
    /// Only the level-over-cap text changes here; the bar follows the exp subscription.
    /// </summary>
    void OnLevelUpgraded()
    {
        Txt_LevelCount.text = string.Format("{0}/{1}", this.__Hero.level.Value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);
    }

    /// <summary>
    /// Hides any child of the level bar named E_UI_Upgrade_1, the effect name the level-up paths
    /// play on that bar.
    /// </summary>
    void StopAllUIEffect()
    {
        for (int i = 0; i < Pgb_Shards_levelup.transform.childCount; i++)
        {
            if (Pgb_Shards_levelup.transform.GetChild(i).name == "E_UI_Upgrade_1")
            {
                Pgb_Shards_levelup.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    #endregion



    /// <summary>
    /// Fills one slot from the item and book tables and attaches a long-press helper bound to the
    /// book id and this window. Frame types other than Normal and Shard leave the frame sprite
    /// unchanged.
    /// </summary>
    void DrawEXPBook(GameObject _GO, int _id)
    {
        Image imgBg = UGUITool.GetChildControl<Image>(_GO, "Img_ItemBg");
        Image imgIcon = UGUITool.GetChildControl<Image>(_GO, "Img_ItemIcon");
        Image imgFrame = UGUITool.GetChildControl<Image>(_GO, "Img_ItemFrame");
        Text txtExp = UGUITool.GetChildControl<Text>(_GO, "Txt_Exp");
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_id);
        RefExpBook refExpBook = RefExpBook.GetRefData(_id);

        RefIcon.SetSprite(imgBg, "equipQualityBG_" + refUniformItem.Quality);
        RefIcon.SetSprite(imgIcon, refUniformItem.Icon);
        switch ((ItemFrameType)refUniformItem.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", refUniformItem.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", refUniformItem.Quality));
                break;
        }

        var longPress = UGUITool.AddMissingComponent<ExpBookLongPress>(_GO);
        longPress.Init(_id,this);
        ExpBookLongPressList.Add(longPress);

        txtExp.color = Color.green;
        // Values of 1000 or more use integer division, so 2500 shows as +2 with the thousand
        // prefix and the remainder is dropped.
        if (refExpBook.Exp >= 1000)
        {
            txtExp.text = string.Format("+{0}{1} {2}", refExpBook.Exp / 1000, GameMessage.GetLang("Prefix_Thousand"), GameMessage.GetLang("Exp"));
        }
        else
        {
            txtExp.text = string.Format("+{0} {1}", refExpBook.Exp, GameMessage.GetLang("Exp"));
        }
        
    }
    /// <summary>
    /// Set when auto-use sends requests; OnHeroExpChange updates the bar only while it is set, then
    /// clears it.
    /// </summary>
    bool isAutoUseExpBook = false;
    /// <summary>
    /// Allots books in list order, each type taking the lesser of what is owned and what covers the
    /// remaining need, then sends one request per type from last to first. For example, needExp
    /// 1250 with types worth 100 and 1000, owning 3 and 5, takes 3 of the first (300) and 1 of the
    /// second: 1300 in total. The last type used can overshoot by less than one book.
    /// </summary>
    void Btn_Auto_OnClick()
    {
        if (isHaveExpBookOnClick)
            return;
        if (isInquiringExpBook)
            return;
        int needExp = GetHeroLevelLimitExp();
        if (needExp <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
            return;
        }

        for (int i = 0; i < EXPBookID_List.Length; i++)
        {
            ExpBookNum[i] = Singleton<ItemManager>.Instance.GetItemNum(EXPBookID_List[i]);
        }

        // EXP 书的数量理论需要
        int[] ExpBookNeedNum = new int[4];
        for (int i = 0; i < EXPBookID_List.Length; i++)
        {
            int exp = RefExpBook.GetRefData(EXPBookID_List[i]).Exp;
            if (needExp > 0)
            {
                ExpBookNeedNum[i] = Mathf.Min(ExpBookNum[i],Mathf.CeilToInt((float)needExp / exp));
                needExp = needExp - ExpBookNeedNum[i] * exp;
            }
            else
            {
                break;
            }

        }
        bool haveExpBook = false;
        // The property snapshot is taken before any request, so the gain texts compare against
        // values from before the upgrade.
        SetFightingAttributes();
        for (int i = EXPBookID_List.Length - 1; i >= 0; i--)
        {
            if (ExpBookNeedNum[i] != 0)
            {
                HeroModule.BizHero.HeroUpgradeLevel(__Hero.id, EXPBookID_List[i], ExpBookNeedNum[i]);
                haveExpBook = true;
                CatDebugger.Log(string.Format("use expbook id : {0}  -----  number : {1}", EXPBookID_List[i], ExpBookNeedNum[i]));
                isAutoUseExpBook = true;
            }
        }
        if (!haveExpBook)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ExpbookLack"), 200f, 1f);
        }
    }
    //EXP 进度添加
    public void RefreshPgb_Shards_levelup(int _exp,int _oldEXP,float _time)
    {
        if (_exp > GetHeroLevelLimitExp())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f, 1f);
            return;

        }
        ExpChangeData expData = new ExpChangeData(_time,_exp,_oldEXP);
        StartCoroutine("ChangePgb_Shards_levelup", expData);
    }

    /// <summary>
    /// First carries curExp over any full levels from the hero's level. Each frame, Lerp on the
    /// remaining time share grows the added amount from 0 toward expChange: 300 over 1 s with 0.75
    /// s left gives 75. Whenever the shown total passes the requirement, it subtracts the
    /// requirement, raises the level up to the cap and replays the level-up tip. A last pass sets
    /// the end text.
    /// </summary>
    IEnumerator ChangePgb_Shards_levelup(ExpChangeData _data)
    {
        int level = __Hero.level.Value;
        while (true)
        {
            if (_data.curExp >= RefExp.GetRefData(level).ActorExp)
            {
                _data.curExp -= RefExp.GetRefData(level).ActorExp;
                // The level never passes the cap taken from the team level.
                level = Mathf.Min(level + 1, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);
            }
            else
            {
                break;
            }
        }
        float time = _data.time;
        int expChange = 0;
        int curExp = _data.curExp;
        while (_data.time > 0)
        {
            _data.time -= Time.deltaTime;
            expChange = (int)Mathf.Lerp(_data.expChange, 0, _data.time / time);
            while (curExp + expChange >= RefExp.GetRefData(level).ActorExp)
            {
                curExp -= RefExp.GetRefData(level).ActorExp;
                level = Mathf.Min(level + 1, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);

                WinMsg.SendMsg(WinMsgType.HeroLevelUp, level);
                Txt_LevelCount.text = string.Format("{0}/{1}", level, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);
                Singleton<SFXPlay>.Instance.PlayUIEffect(Pgb_Shards_levelup.gameObject, "E_UI_Upgrade_1", 1, true, winInfo.windowType);
                Go_LevelUpTip.SetActive(false);
                Go_LevelUpTip.SetActive(true);

            }
            // Inside the loop the Max test reads the requirement at the hero's stored level, while
            // the fraction uses the animated level.
            if (curExp + expChange >= RefExp.GetRefData(__Hero.level.Value).ActorExp - 1  && level >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1;
            }
            else
            {
                Txt_Exp.text = string.Format("{0:F0}/{1}", curExp + expChange, RefExp.GetRefData(level).ActorExp);
                Pgb_Shards_levelup.value = (float)(curExp + expChange) / (float)RefExp.GetRefData(level).ActorExp;
            }
            if (!Go_EffectPoint.activeInHierarchy)
                Go_EffectPoint.SetActive(true);
            yield return null;
        }
        if (curExp + expChange >= RefExp.GetRefData(level).ActorExp - 1 && level >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
        {
            Txt_Exp.text = GameMessage.GetLang("Max");
            Pgb_Shards_levelup.value = 1;
        }
        else
        {
            Txt_Exp.text = string.Format("{0:F0}/{1}", curExp + expChange, RefExp.GetRefData(level).ActorExp);
            Pgb_Shards_levelup.value = (float)(curExp + expChange) / (float)RefExp.GetRefData(level).ActorExp;
        }
    }
    /// <summary>
    /// Returns the experience the hero can still take before it sits one below the cap level's
    /// requirement. That is the sum of requirements from the current level through the cap, minus
    /// current exp, minus 1. At level 9, cap 10, requirements 100 and 200 and exp 30, it returns
    /// 300 - 30 - 1 = 269; zero or less means no more books may be used.
    /// </summary>
    int GetHeroLevelLimitExp()
    {
        int lastHeroLevel = __Hero.level.Value;
        int maxPlayerLevel = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv;
        int needExp = -__Hero.exp.Value;
        for (int i = lastHeroLevel; i <= maxPlayerLevel; i++)
        {
            needExp += RefExp.GetRefData(i).ActorExp;
        }
        return needExp - 1;
    }

    /// <summary>
    /// Shows only the group at index star minus 1, or the last group at the max star level; star 2
    /// shows Go_1.
    /// </summary>
    void SetStarUpSliderAndWelkinActive(int _starlv)
    {
        for (int i = 0; i < Go_Welkin.Length; i++)
        {
            if (_starlv == RefGeneral.GetIntValue("MaxHeroStarLevel",0))
            {
                if (i == Go_Welkin.Length-1)
                {
                    Go_Welkin[i].gameObject.SetActive(true);
                }
                else
                {
                    Go_Welkin[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == _starlv-1)
                {
                    Go_Welkin[i].gameObject.SetActive(true);
                }
                else
                {
                    Go_Welkin[i].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Public; places the node tip at a world position with the given text, and HideWelkinTips
    /// hides it.
    /// </summary>
    public void ShowWelkinTips(string _txt,Vector3 _v)
    {
        Go_Tips_StarUP.SetActive(true);
        Txt_Tips_StarUP.text = _txt;
        Go_Tips_StarUP.transform.position = _v;
    }
    public void HideWelkinTips()
    {
        Go_Tips_StarUP.SetActive(false);
    }
    /// <summary>
    /// Rebuilds WelkinList from the group keyed by the star level, or by the level below at the max
    /// star. An unknown key gives empty lists, so nothing is drawn. The node whose index equals the
    /// phase cap gets the next star level's data; the others get their own phase.
    /// </summary>
    void SetWelkin(int _starLv,bool _isPhaseLvUp = false)
    {
        WelkinList.Clear();
        if (_starLv == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            _starLv = _starLv -1;
        }
        List<GameObject> Welkin = null;
        List<GameObject> Line = null;
        if (WelkinDict.ContainsKey(_starLv))
        {
            Welkin = WelkinDict[_starLv];
        }
        if (LineDict.ContainsKey(_starLv))
        {
            Line = LineDict[_starLv];
        }
        
        if (Welkin == null)
        {
            Welkin = new List<GameObject>();
        }
        if (Line == null)
        {
            Line = new List<GameObject>();
        }
        for (int i = 0; i < Welkin.Count; i++)
        {
            Go_WelkinItem item = UGUITool.AddMissingComponent<Go_WelkinItem>(Welkin[i]);
            if (i == RefStarLevel.GetHeroMaxPhaseLevel(_starLv))
            {
                item.Init(this, RefStarLevel.GetRefData(__Hero.id, _starLv + 1));
            }
            else
            {
                item.Init(this, RefStarLevel.GetRefData(__Hero.id, _starLv,i+1));
            }
            WelkinList.Add(item);
        }
        for (int i = 0; i < Line.Count; i++)
        {
            if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
            {
                Line[i].SetActive(true);
                IE_Btn_Upgrade.BeginGray();
                Btn_Upgrade.interactable = false;
                Go_HeroShardIcon.SetActive(false);
                Txt_Full_cost.gameObject.SetActive(true);
                Txt_Num_cost.gameObject.SetActive(false);
                Txt_cost.gameObject.SetActive(false);
            }
            else
            {
                IE_Btn_Upgrade.EndGray();
                Btn_Upgrade.interactable = true;
                Go_HeroShardIcon.SetActive(true);
                Txt_Full_cost.gameObject.SetActive(false);
                Txt_Num_cost.gameObject.SetActive(true);
                Txt_cost.gameObject.SetActive(true);
                if (i < __Hero.phase.Value-1)
                {
                    Line[i].SetActive(true);
                }
                else
                {
                    Line[i].SetActive(false);
                }
            }
        }
        // Node effects are stopped before states are set. Nodes below the phase are lit, the node
        // at the phase gets its tip, and later ones stay dark; phase 2 lights nodes 0 and 1 and
        // tips node 2.
        for (int i = 0; i < WelkinList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(WelkinList[i].transform.Find("Btn_Empty").gameObject);
            if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
            {
                WelkinList[i].SetWelkinActive(true);
            }
            else
            {
                if (i < __Hero.phase.Value)
                {
                    WelkinList[i].SetWelkinActive(true);
                }
                else if (i == __Hero.phase.Value)
                {
                    WelkinList[i].SetWelkinActive(false);
                    WelkinList[i].WelkinTip();
                }
                else
                {
                    WelkinList[i].SetWelkinActive(false);
                }
            }
        }
    }

    void Btn_Affinity_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("HeroAffinityWin", null, null);
    }

    /// <summary>
    /// Public; records the five combat properties into oldPromoteList for the next gain comparison.
    /// </summary>
    public void SetFightingAttributes()
    {
        oldPromoteList[0] = HeroModule.BizHero.GetProperty(ActorPropertyType.MaxHp);  
        oldPromoteList[1] = HeroModule.BizHero.GetProperty(ActorPropertyType.PhysAtk); 
        oldPromoteList[2] = HeroModule.BizHero.GetProperty(ActorPropertyType.MagicAtk); 
        oldPromoteList[3] = HeroModule.BizHero.GetProperty(ActorPropertyType.PhysDef); 
        oldPromoteList[4] = HeroModule.BizHero.GetProperty(ActorPropertyType.MagicDef); 
    }


    /// <summary>
    /// Replays the bar effect and the level-up tip _value times, 0.2 s apart; switching the tip off
    /// then on restarts it.
    /// </summary>
    IEnumerator Co_LevelUpTip(int _value)
    {
        int i = 0;
        while (i < _value)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Pgb_Shards_levelup.gameObject, "E_UI_Upgrade_1", 1, true, winInfo.windowType);
            Go_LevelUpTip.SetActive(false);
            Go_LevelUpTip.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            i++;
        }
    }
    /// <summary>
    /// The payload is a bool for a level gain, then an int level count; tips are capped at five, so
    /// 8 levels play 5. During auto-use it stops the bar animation and jumps the labels to stored
    /// values. It then clears the flag, queues gain texts for combat properties that rose since the
    /// snapshot, retakes the snapshot and updates the level red point.
    /// </summary>
    void OnHeroExpChange(params object[] _objs)
    {
        if (_objs != null && _objs.Length > 0 && isAutoUseExpBook)
        {
            if ((bool)_objs[0])
            {
                if ((int)_objs[1] >= 5)
                {
                    StartCoroutine("Co_LevelUpTip", 5);
                }
                else
                {
                    StartCoroutine("Co_LevelUpTip", (int)_objs[1]);
                }
            }
            StopCoroutine("ChangePgb_Shards_levelup");
            WinMsg.SendMsg(WinMsgType.HeroLevelUp, __Hero.level.Value);
            Txt_LevelCount.text = string.Format("{0}/{1}", this.__Hero.level.Value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv);
            if (__Hero.exp.Value >= RefExp.GetRefData(__Hero.level.Value).ActorExp - 1 && __Hero.level.Value >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1;
            }
            else {
                Txt_Exp.text = string.Format("{0:F0}/{1}", __Hero.exp.Value, RefExp.GetRefData(__Hero.level.Value).ActorExp);
                Pgb_Shards_levelup.value = (float)__Hero.exp.Value / (float)RefExp.GetRefData(__Hero.level.Value).ActorExp;
            }
        }

        isAutoUseExpBook = false;

        List<string> Attriarr = new List<string>();
        // Only increases are shown: MaxHp rising from 1000 to 1120 queues the localized MaxHp name
        // followed by + 120.
        if (HeroModule.BizHero.GetProperty(ActorPropertyType.MaxHp) - oldPromoteList[0] > 0)
        {
            Attriarr.Add(string.Format("{0} + {1}", GameMessage.GetLang(ActorPropertyType.MaxHp.ToString()), HeroModule.BizHero.GetProperty(ActorPropertyType.MaxHp) - oldPromoteList[0]));
        }
        if (HeroModule.BizHero.GetProperty(ActorPropertyType.PhysAtk) - oldPromoteList[1] > 0)
        {
            Attriarr.Add(string.Format("{0} + {1}", GameMessage.GetLang(ActorPropertyType.PhysAtk.ToString()), HeroModule.BizHero.GetProperty(ActorPropertyType.PhysAtk) - oldPromoteList[1]));
        }
        if (HeroModule.BizHero.GetProperty(ActorPropertyType.MagicAtk) - oldPromoteList[2] > 0)
        {
            Attriarr.Add(string.Format("{0} + {1}", GameMessage.GetLang(ActorPropertyType.MagicAtk.ToString()), HeroModule.BizHero.GetProperty(ActorPropertyType.MagicAtk) - oldPromoteList[2]));
        }
        if (HeroModule.BizHero.GetProperty(ActorPropertyType.PhysDef) - oldPromoteList[3] > 0)
        {
            Attriarr.Add(string.Format("{0} + {1}", GameMessage.GetLang(ActorPropertyType.PhysDef.ToString()), HeroModule.BizHero.GetProperty(ActorPropertyType.PhysDef) - oldPromoteList[3]));
        }
        if (HeroModule.BizHero.GetProperty(ActorPropertyType.MagicDef) - oldPromoteList[4] > 0)
        {
            Attriarr.Add(string.Format("{0} + {1}", GameMessage.GetLang(ActorPropertyType.MagicDef.ToString()), HeroModule.BizHero.GetProperty(ActorPropertyType.MagicDef) - oldPromoteList[4]));
        }
        StartCoroutine(AttributeNotify(Attriarr));
        SetFightingAttributes();
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
        {
            Img_RedPoint_level.gameObject.SetActive(false);
        }
        else
        {
            bool isHaveItem = false;
            for (int i = 0; i < EXPBookID_List.Length; i++)
            {
                if (Singleton<ItemManager>.Instance.GetItemNum(EXPBookID_List[i]) > 0)
                {
                    isHaveItem = true;
                }
            }
            if (isHaveItem)
            {
                Img_RedPoint_level.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_level.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows one floating text per entry at ShowPoint through HeroCamera, waiting the configured
    /// NextFloatTextTime between entries.
    /// </summary>
    IEnumerator AttributeNotify(List<string> _list)
    {
        int i = 0;
        while (i < _list.Count)
        {
            GameMessage.NotifyMessage(_list[i], ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp", 0), HeroCamera);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("NextFloatTextTime", 0f));
            i++;
        }
    }
    /// <summary>
    /// Blocks the upgrade button while it runs. When the phase is at least 1, it plays a burst on
    /// the node before the current phase and waits 0.5 s. It then lights the node at the phase
    /// index and rebuilds the group.
    /// </summary>
    IEnumerator ShowHeroStarUpEffect()
    {
        Btn_Upgrade_CanClock = false;
        int _starLv = __Hero.starLevel.Value;
        if (_starLv == RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            _starLv = _starLv - 1;
        }
        if (__Hero.phase.Value >= 1)
        {

            Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[__Hero.phase.Value-1].transform.Find("Btn_Empty").gameObject, "E_UI_UpgradeStar_1", 1, true, winInfo.windowType);
            yield return new WaitForSeconds(0.5f);
        }
        WelkinList[__Hero.phase.Value].SetWelkinActive(true);
        SetWelkin(__Hero.starLevel.Value);
        Btn_Upgrade_CanClock = true;

    }

    /// <summary>
    /// Public; hides the bar's effect point 0.3 s after the call.
    /// </summary>
    public void HideLvSliderMoveEffect()
    {
        StartCoroutine(HideLvSliderMoveEffectActive());
    }

    IEnumerator HideLvSliderMoveEffectActive()
    {
        yield return new WaitForSeconds(0.3f);
        Go_EffectPoint.SetActive(false);
    }
}
