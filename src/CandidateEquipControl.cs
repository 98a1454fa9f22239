/*
 * Drives one recycled cell of a candidate-equipment scroll list. Init binds a HeroEquip to the
 * cell. From then on the cell redraws its icon, frame, wearer portrait, name, slot, refine, star
 * and enhancement labels whenever that equip changes, and swaps between normal and selected
 * backgrounds whenever ItemManager's selected candidate changes. A short tap writes the cell's
 * equip into that selected value, while holding the pointer longer than half a second opens a
 * press tooltip instead, which closes on release. When the cell wraps, the scroll base calls
 * DoFirstToLast or DoLastToFirst, which rebind it to a neighbouring item or hide it. Awake must
 * run before Init, because it creates the HeroEquip property and caches the background and star
 * objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class CandidateEquipControl : CandidateEquipInfiniteItem, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Created in Awake; Init writes its Value, so calling Init before Awake throws a
    /// NullReferenceException.
    /// </summary>
    public ReactiveProperty<HeroEquip> HeroEquip { get; private set; }
    /// <summary>
    /// Hold time in seconds after which a press becomes a tooltip rather than a tap; Update
    /// compares pressTimer against it.
    /// </summary>
    private const float PRESSREPONSETIME = 0.5f;
    public Image imgEquipIcon;
    public Image imgQualityFrame;
    public GameObject goHeroIcon;
    public HeroPortraitCtrlSimple heroProtrait;
    public Image Img_Recommend;
    public Text txtEquipName;
    public Text txtEquipSlot;
    public Text txtImporvedeLevel;
    public Text Txt_RefineLvl;
    private GameObject Go_BG;
    private GameObject goBGSelected;
    /// <summary>
    /// Press state: OnPointerDown clears isClick and hasShow and restarts pressTimer. Update opens
    /// the tooltip once the threshold passes while hasShow is still false. OnPointerUp either
    /// closes the tooltip or sets isClick, which OnPointerClick then reads.
    /// </summary>
    private bool isClick;
    private float pressTimer;
    private bool isPressing;
    private bool hasShow;
    #region 星星相关变量

    private GameObject __StarRoot;


    /// <summary>
    /// Exactly five images, Img_Star1 to Img_Star5 under Go_Star, filled in Awake; RefreshStarLevel
    /// indexes all five.
    /// </summary>
    private Image[] Img_StarList = new Image[5];
    #endregion

    /// <summary>
    /// Subscriptions owned by the current binding; they are disposed on each Init and in UnInit so
    /// a recycled cell stops reacting for the equip it showed before.
    /// </summary>
    private System.Collections.Generic.List<System.IDisposable> subscribe = new System.Collections.Generic.List<System.IDisposable>();

    /// <summary>
    /// The value is set before subscribing, and a UniRx ReactiveProperty pushes its current value
    /// to a new subscriber, so OnShowEquip runs at once for _heroEquip.
    /// </summary>
    public void Init(HeroEquip _heroEquip)
    {
        HeroEquip.Value = _heroEquip;
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
        subscribe.Add(HeroEquip.Subscribe(x =>
        {
            OnShowEquip(x);
        }));
        subscribe.Add(Singleton<ItemManager>.Instance.SelectedCandidateEquip.Subscribe(x =>
        {
            OnBeSelected(x);
        }));
    }

    /// <summary>
    /// Detaches the cell from both streams but leaves HeroEquip.Value as it is; Init can bind the
    /// cell again later.
    /// </summary>
    public void UnInit()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
        HeroEquip = new ReactiveProperty<HeroEquip>();
        Go_BG = transform.Find("Go_BG").gameObject;
        goBGSelected = transform.Find("Go_BGSelected").gameObject;

        __StarRoot = UGUITool.GetChildControl<Transform>(gameObject, "Go_Star").gameObject;

        for (int i = 0; i < Img_StarList.Length; i++)
        {
            Img_StarList[i] = UGUITool.GetChildControl<Image>(__StarRoot, string.Format("Img_Star{0}", (i + 1)));
        }
    }

    protected void Update()
    {
        if (isPressing)
        {
            pressTimer += Time.deltaTime;

            // hasShow stops the tooltip from reopening every frame while the press continues past
            // 0.5 seconds.
            if (pressTimer > PRESSREPONSETIME && !hasShow)
            {
                OnShowToolTip();
            }
        }
    }

    #region IPointerClickHandler

    /// <summary>
    /// Unity's event system sends pointer-up before click, so the isClick value set in OnPointerUp
    /// decides here whether the release counts as a tap; a press that opened the tooltip leaves
    /// isClick false.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isClick)
        {
            OnClick();
        }
    }
    #endregion

    #region IPointerDownHandler
    public void OnPointerDown(PointerEventData eventData)
    {
        isClick = false;
        isPressing = true;
        pressTimer = 0;
        hasShow = false;
    }
    #endregion

    #region IPointerUpHandler
    public void OnPointerUp(PointerEventData eventData)
    {
        if (hasShow)
        {
            OnStopShowToolTip();
        }
        else
        {
            isClick = true;
        }

        isPressing = false;
    }
    #endregion

    private void OnClick()
    {
        // Every bound cell subscribes to this value, so setting it turns this cell's selected
        // background on and turns off the one on the previously selected cell.
        Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = HeroEquip.Value;
    }

    private void OnShowToolTip()
    {
        CatDebugger.Log("Show");
        // The tooltip is keyed by the bound item's reference ItemID, so a cell must be bound
        // before a long press.
        GameMessage.OpenPressTips(HeroEquip.Value.Item.UniformRefdata.ItemID);
        hasShow = true;
    }

    private void OnStopShowToolTip()
    {
        CatDebugger.Log("StopShow");
        GameMessage.ClosePressTips();

        hasShow = false;
    }

    private void OnShowEquip(HeroEquip _candidateEquip)
    {
        if (_candidateEquip == null)
            return;

        // The recommendation badge shows only when ItemManager has a recommended equip whose
        // InstanceId equals this one's.
        if (Singleton<ItemManager>.Instance.RecommendEquip.Value == null)
            Img_Recommend.gameObject.SetActive(false);
        else
            Img_Recommend.gameObject.SetActive(_candidateEquip.InstanceId == Singleton<ItemManager>.Instance.RecommendEquip.Value.InstanceId);

        RefUniformItem _equip = _candidateEquip.Item.UniformRefdata;

        // Icon and frame are updated only when an icon name exists; frame types other than Normal
        // and Shard keep whatever frame sprite was already there.
        if (!string.IsNullOrEmpty(_equip.Icon))
        {
            RefIcon.SetSprite(imgEquipIcon, _equip.Icon);

            switch ((ItemFrameType)_equip.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", _equip.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", _equip.Quality));
                    break;
                default:
                    break;
            }
        }

        // For worn equipment, the portrait shows the wearer at that hero's current rank level.
        if (_candidateEquip.IsEquiped)
        {
            goHeroIcon.SetActive(true);
            int heroId = _candidateEquip.ActorID;
            int breakLevel = HeroModule.BizHero.GetBoHero(heroId, true).rankLevel.Value;
            heroProtrait.SetContent(heroId, breakLevel);
        }
        else
            goHeroIcon.SetActive(false);

        if (!string.IsNullOrEmpty(_equip.Name))
        {
            txtEquipName.text = GameMessage.GetLang(_equip.Name);
            txtEquipName.color = Constant.QualityColor[_equip.Quality];
        }

        if (!string.IsNullOrEmpty(_candidateEquip.refEquipData.TypeName))
            txtEquipSlot.text = GameMessage.GetLang(_candidateEquip.refEquipData.TypeName);

        // Slots 4 and 5 put PyxBreakLv in the refine label and hide the star row; other slots show
        // RefineLv and the star row.
        if (_candidateEquip.refEquipData.Slot == 4 || _candidateEquip.refEquipData.Slot == 5)//饰品
        {
            RefreshRefineLevel(_candidateEquip.PyxBreakLv.Value, _candidateEquip.Item.UniformRefdata.Quality);
            __StarRoot.SetActive(false);
        }
        else
        {
            RefreshRefineLevel(_candidateEquip.RefineLv.Value, _candidateEquip.Item.UniformRefdata.Quality);
            //星级
            RefreshStarLevel(_candidateEquip.StarLv.Value);
        }

        //强化
        RefreshStrengthLevel(_candidateEquip.EnchantLvl.Value);
    }

    private void OnBeSelected(HeroEquip _heroEquip)
    {
        // This is a reference comparison: only the exact HeroEquip object stored as selected
        // matches, not a different object with the same InstanceId.
        if (_heroEquip == HeroEquip.Value)
        {
            goBGSelected.SetActive(true);
            Go_BG.SetActive(false);
        }
        else
        {
            goBGSelected.SetActive(false);
            Go_BG.SetActive(true);
        }
    }

    /// <summary>
    /// Stars stay hidden below team level 30. The level splits into a tier (level / 5) and a count
    /// of stars already raised to the next tier (level % 5). For example, level 7 gives tier 1 and
    /// count 2: stars 1 and 2 use sprite suffix 2, and stars 3 to 5 use suffix 1. The raised tier
    /// is clamped to 0 to 3.
    /// </summary>
    private void RefreshStarLevel(int _level)
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 30)
        {
            __StarRoot.SetActive(false);
            return;
        }

        __StarRoot.SetActive(true);

        int _imgStarIndex = _level / 5;
        int _imgStarPhaseIndex = _level % 5;

        for (int i = 0; i < 5; i++)
        {
            string _starSprite = i < _imgStarPhaseIndex ? Mathf.Clamp(_imgStarIndex + 1, 0, 3).ToString() : _imgStarIndex.ToString();
            RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", _starSprite));
        }
    }

    private void RefreshRefineLevel(int _level, int _quality)
    {
        // A level of zero or below shows an empty label rather than "+0"; the colour follows item
        // quality.
        Txt_RefineLvl.text = _level > 0 ? "+" + _level : string.Empty;
        Txt_RefineLvl.color = Constant.QualityColor[_quality];
    }

    private void RefreshStrengthLevel(int _level)
    {
        // An enhancement level of zero hides the label entirely.
        if (_level == 0)
        {
            txtImporvedeLevel.gameObject.SetActive(false);
        }
        else
        {
            txtImporvedeLevel.gameObject.SetActive(true);
            txtImporvedeLevel.text = GameMessage.GetLang("EquipUpgradeLevel", _level);
        }

    }

    /// <summary>
    /// Called when the cell wraps from the front to the back of the list. It takes the scroll
    /// rect's next item, or hides itself when there is none.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        HeroEquip _nextItem = candidateEquipScrollRect.GetNextItem();
        if (_nextItem == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        Init(_nextItem);
    }

    /// <summary>
    /// Does the same as DoFirstToLast for wrapping the other way, using the previous item from
    /// GetLastItem.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        HeroEquip _lastItem = candidateEquipScrollRect.GetLastItem();
        if (_lastItem == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        Init(_lastItem);
    }
    
}
