/*
 * Shows one station slot of a building and opens the candidate list for it. Awake finds the
 * portrait and lock controls, so Init must come after it; Init sets the lock state and unlock
 * level. StationHero then draws the hero placed in the slot. A click acts only on an unlocked slot
 * while the biz is Vacant. It sorts the biz's candidates and then hands that same biz to the list
 * window.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 驻守栏位：显示驻守英雄或解锁等级；点击已解锁的空闲栏位打开候选英雄列表
/// </summary>
public class HeroStationController : MonoBehaviour, IPointerClickHandler
{
    private HeroPortraitCtrl heroPortrait;     // 武将头像
    private GameObject goLock;                 // 未解锁标识
    private Text txtUnLockLevel;               // 解锁等级

    private BuildingStationBiz biz;
    private int index;
    private bool isUnLock;

    void Awake()
    {
        heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_HeroPortrait");
        goLock = transform.Find("Go_Lock").gameObject;
        txtUnLockLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Lock/Txt_UnLockLevel");
    }

    public void Init(BuildingStationBiz _biz, int _index, bool _isUnLock)
    {
        biz = _biz;
        index = _index;
        isUnLock = _isUnLock;
        goLock.SetActive(!isUnLock);
        if (!isUnLock)
        {
            // Only locked slots show a level. The level comes from the biz, looked up by slot
            // index.
            txtUnLockLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.QueryStationSlotUnLockLevel(index));
        }
    }

    /// <summary>
    /// 0 表示栏位空闲
    /// </summary>
    public void StationHero(int _heroId)
    {
        if (_heroId == 0)
        {
            // Clears the portrait by passing all-zero content.
            heroPortrait.SetContent(0, 0, 0, 0);
            return;
        }
        var hero = HeroModule.BizHero.GetBoHeroStructInList(_heroId);
        heroPortrait.SetContent(hero.id, hero.rankLevel, hero.level, hero.starLevel);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // 驻守中或待领奖时不能更换英雄
        if (!isUnLock || biz.stationState != BuildingStationState.Vacant)
        {
            return;
        }
        // 候选英雄按本源属性排序后列出
        biz.SortStationCandidate();
        // The list window receives this same biz, so it sees the order SortStationCandidate just
        // produced.
        Singleton<UIWindowController>.Instance.OpenWindow("StationCandidateListWin", biz);
    }
}
