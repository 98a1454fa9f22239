/*
 * Shows one recycled slot of the tower scroll view as the base piece, the top piece, or a middle
 * floor with its name, stars, lock state, normal or special background and a looping effect. The
 * owning ClimbingTowerScrollRect assigns TowerId, and the setter rebuilds the visuals from the
 * scroll rect's TowerBiz tier infos. Awake must run before any assignment, since it resolves the
 * child objects and the scroll rect reference. Clicks select the floor through the scroll rect and
 * the biz, and pointer down halts the scroll's automatic motion and inertia.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClimbingTowerInfiniteItem : InfiniteItem,IPointerClickHandler,IPointerDownHandler
{
    private Text txtLevelName;
    private GameObject goStar;
    private Image imageStar_1;
    private Image imageStar_2;
    private Image imageStar_3;
    private GameObject goNormal;
    private GameObject goSpecial;
    private GameObject goLock;
    [System.NonSerialized]
    public GameObject goTower;
    [System.NonSerialized]
    private GameObject goTowerTop;
    [System.NonSerialized]
    private GameObject goTowerBottom;
    protected ClimbingTowerScrollRect climbingTowerScrollRect;
    /// <summary>
    /// Written through TowerId, so each assignment also refreshes the visuals; Selected and the
    /// click handler read it directly.
    /// </summary>
    private int towerId;

    //选择时的特效
    private UnityEngine.GameObject towerEffect;

    public int TowerId
    {
        get
        {
            return towerId;
        }
        set
        {
            towerId = value;
            // Runs on every assignment, even when the id is unchanged.
            OnTowerIdChange(towerId);
        }
    }

    /// <summary>
    /// Index 0 is the base piece and the last tier-info index is the top piece; only ids in between
    /// get name, stars, lock and effect. A missing tier info entry is logged and the refresh stops
    /// there.
    /// </summary>
    private void OnTowerIdChange(int _towerId)
    {
        TowerBiz tmb = climbingTowerScrollRect.Biz;
        // The top check comes first, so when TowerTierInfos has a single entry, id 0 shows the top
        // piece rather than the base.
        if (_towerId == tmb.TowerTierInfos.Length - 1)
        {
            goTowerTop.SetActive(true);
            goTowerBottom.SetActive(false);
            goTower.SetActive(false);
        }
        else if (_towerId == 0)
        {
            goTowerBottom.SetActive(true);
            goTowerTop.SetActive(false);
            goTower.SetActive(false);
        }
        else if (_towerId <= RefTower.Tiers && _towerId >= 0)
        {
            goTowerBottom.SetActive(false);
            goTowerTop.SetActive(false);
            goTower.SetActive(true);
            TowerTierInfo tif = tmb.TowerTierInfos[_towerId];
            if (tif == null)
            {
                CatDebugger.LogError("没有TowerTierInfo : " + _towerId);
                return;
            }
            // A missing refTower is only logged; the name, stars and lock are still refreshed.
            string towerNameTable = GameMessage.GetLang("Tower_Name", _towerId);
            if (tif.refTower == null)
            {
                CatDebugger.LogError("没有refTower : " + _towerId);
            }
            txtLevelName.text = towerNameTable;
            if (tif.inLock == true)
            {
                goStar.SetActive(false);
                goLock.SetActive(true);
            }
            else
            {
                goLock.SetActive(false);
                goStar.SetActive(true);
                // The best-ever rating lights that many stars: 2 enables the first two; 0 or
                // anything above 3 hides all three.
                switch (tif.historystar)
                {
                    case 3:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = true;
                        imageStar_3.enabled = true;
                        break;
                    case 2:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = true;
                        imageStar_3.enabled = false;
                        break;
                    case 1:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = false;
                        imageStar_3.enabled = false;
                        break;
                    default:
                        imageStar_1.enabled = false;
                        imageStar_2.enabled = false;
                        imageStar_3.enabled = false;
                        break;
                }
            }
            // Starts the selected-variant effect only on the floor matching the biz progress id;
            // other floors get the unselected variant.
            if (tmb.CurrentProgressTowerId.Value == _towerId)
            {
                Selected(true);
            }
            else
            {
                //选中层不选中
                Selected(false);
            }

            // Every fifth floor (5, 10, 15, and so on) uses the special background.
            if (_towerId != 0 && _towerId % 5 == 0)
            {
                goSpecial.SetActive(true);
                goNormal.SetActive(false);
            }
            else
            {
                goSpecial.SetActive(false);
                goNormal.SetActive(true);
            }
        }
        else
        { CatDebugger.Log("预料之外的TowerId" + _towerId); }
    }

    protected override void Awake()
    {
        // Children are found by fixed paths, so renaming them in the prefab breaks lookup; the
        // "Img_Specail" spelling must match the prefab.
        base.Awake();
        goTower = transform.Find("Tower").gameObject;
        txtLevelName = UGUITool.GetChildControl<Text>(goTower, "Img_FloorBg/Txt_LevelName");
        goStar = goTower.transform.Find("Go_Star").gameObject;
        imageStar_1 = UGUITool.GetChildControl<Image>(goStar, "Img_Star0/Img_Star");
        imageStar_2 = UGUITool.GetChildControl<Image>(goStar, "Img_Star1/Img_Star");
        imageStar_3 = UGUITool.GetChildControl<Image>(goStar, "Img_Star2/Img_Star");
        goLock = goTower.transform.Find("Go_Bg/Img_Lock").gameObject;
        goNormal = goTower.transform.Find("Go_Bg/Img_Normal").gameObject;
        goSpecial = goTower.transform.Find("Go_Bg/Img_Specail").gameObject;
        // The cast gives null when the base scroll rect is another type, and every later use of
        // climbingTowerScrollRect depends on it.
        climbingTowerScrollRect = scrollRect as ClimbingTowerScrollRect;
        goTowerTop = transform.Find("Tower_Top").gameObject;
        goTowerBottom = transform.Find("Tower_Base").gameObject;
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Chooses one of four TowerBiz effect names from whether this run's star is above zero and
    /// whether the floor is selected. A locked floor, or one without tier info, has any effect
    /// stopped instead.
    /// </summary>
    public void Selected(bool _flag)
    {
        TowerTierInfo tif = climbingTowerScrollRect.Biz.TowerTierInfos[towerId];
        if (tif != null && !tif.inLock)
        {
            string effect = string.Empty;

            if(tif.star>0)
            {
                if (_flag)
                {
                    //通关选中
                    effect = TowerBiz.passEffectSelect;
                }
                else
                {//通关没选中
                    effect = TowerBiz.passEffect;
                }
            }
            else
            {
                if (_flag)
                {
                    //未通关选中
                    effect = TowerBiz.unPassEffectSelect;
                }
                else
                {//未通关未选中
                    effect = TowerBiz.unPassEffect;
                }
            }
   
            if (!string.IsNullOrEmpty(effect))
            {
                // Keeps the running instance when it already has the wanted name, so the effect
                // does not restart; a different effect is stopped first, so each slot holds at
                // most one.
                if (towerEffect != null && towerEffect.name != effect)
                    StopEffect();
                else if (towerEffect != null && towerEffect.name == effect)
                    return;
                // The returned instance is stored so StopEffect and later calls can stop it.
                towerEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, effect, 1f, true, WindowType.Normal, 2011);
            }

        }
        else//未解锁或者数据未拉取
        {
            if (towerEffect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(towerEffect);
                towerEffect = null;
            }
        }
    }

    //选中
    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignores clicks while GotoLayer is moving the content.
        if (climbingTowerScrollRect.AutoScrolling)
            return;

        TowerTierInfo tif = climbingTowerScrollRect.Biz.TowerTierInfos[towerId];
        if (tif != null)
        {
            // Highlights the floor first, then records it in the biz; SetCurrentTier ignores the
            // base and top ids.
            climbingTowerScrollRect.SelectTowertier(towerId);

            //设置当前选定
            if (climbingTowerScrollRect.Biz != null)
            {
                climbingTowerScrollRect.Biz.SetCurrentTier(towerId);
            }
        }
    }

    //停止滚动
    public void OnPointerDown(PointerEventData eventData)
    {
        // Sets the flag that GotoLayer checks each frame to end its loop, and zeroes the drag
        // inertia so the content stops at once.
        climbingTowerScrollRect.StopAutoScroll();
        climbingTowerScrollRect.StopVelocity();
    }

    public void StopEffect()
    {
        if (towerEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(towerEffect);
            towerEffect = null;
        }
    }
}
