/*
 * Shows one entry in a list of ways to get an item, and navigates to where that way leads when
 * tapped. Initialize looks up the entry by id and binds the child widgets once. It then fills the
 * icon, text, stars and lock state and rebinds the button. OnButtonClicked branches on the same
 * entry type. Stage entries also load challenge data and publish it to StageInfoMgr. The static
 * CheckUnLock decides lock state from chapter progress for stages, and from a function-open record
 * plus the team level for every other type.
 */
using UnityEngine;
using UnityEngine.UI;

public class AcquiringItem : MonoBehaviour
{
    Text txtTitle;
    Text txtChellengeType;
    Text txtSubname;
    Image imgLock;
    Image imgBg;
    Button button;
    StarLevelControl starLevelController;

    /// <summary>
    /// Set by Initialize and read again by OnButtonClicked to choose the destination.
    /// </summary>
    public RefItemIndex acquiring_item = null;
    /// <summary>
    /// Filled only for stage entries, and OnButtonClicked reads its id only in the stage branch.
    /// </summary>
    public RefChallenge challengeInfo = null;

    /// <summary>
    /// Guards BindController so the child lookups run once per component, even when the same object
    /// is reinitialized with another id.
    /// </summary>
    bool controllerBinded = false;

    /// <summary>
    /// _id is used both as the item-index key and, for stage entries, as the key passed to
    /// RefChallenge.GetRefdata.
    /// </summary>
    public void Initialize(int _id)
    {
        acquiring_item = RefItemIndex.GetRefData(_id);

        if(!controllerBinded)
        {
            BindController();
        }
        RefIcon.SetSprite(imgBg, acquiring_item.icon);
        // Stars, stage name and challenge type show only for stage entries; other types hide them
        // and set only the title.
        starLevelController.gameObject.SetActive(acquiring_item.type == ItemAcquiringType.stage);
        txtSubname.gameObject.SetActive(acquiring_item.type == ItemAcquiringType.stage);
        txtChellengeType.gameObject.SetActive(acquiring_item.type == ItemAcquiringType.stage);
        // The lock icon's active state also serves as the lock flag later: OnButtonClicked reads
        // it rather than calling CheckUnLock again.
        bool isUnLock = CheckUnLock(acquiring_item.id);
        imgLock.gameObject.SetActive(!isUnLock);
        switch (acquiring_item.type)
        {
            case ItemAcquiringType.stage:
                challengeInfo = RefChallenge.GetRefdata(_id);

                // This runs on every Initialize of a stage entry, so StageInfoMgr keeps the
                // challenge of the last stage entry initialized.
                Singleton<StageInfoMgr>.Instance.chanllengeData.Value = challengeInfo;
				ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
				int starNum = chapterModel.GetChallengeStarData(challengeInfo.id);
				starLevelController.SetStarLevel(starNum);

				// Title is the localized chapter label followed by chapter and in-chapter index,
				// so chapter 3, stage 5 reads "<label> 3-5".
				txtTitle.text = string.Format("{0} {1}-{2}",GameMessage.GetLang("ChapterConstant"),  challengeInfo.chapterId, challengeInfo.IDInChapter);
                txtSubname.text = GameMessage.GetLang(challengeInfo.name);

                bool isElite = challengeInfo.challengeType == ChapterLevelType.Elite;
                // Elite challenges get one label key; every other challenge type falls back to the
                // other key.
                txtChellengeType.text = GameMessage.GetLang(isElite ? "LevelType_2" : "LevelType_1");

                // Overrides the earlier stage check, so a locked stage hides its stars even though
                // it is a stage.
                starLevelController.gameObject.SetActive(isUnLock);
                break;
            default:
                string itemName = GameMessage.GetLang(acquiring_item.name);
                txtTitle.text = itemName;

                break;
        }
        
        // Clearing first keeps exactly one click handler when the same object is initialized
        // repeatedly.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonClicked);
    }

    void OnButtonClicked()
    {
        switch (acquiring_item.type)
        {
            case ItemAcquiringType.stage:
                // Only the stage branch consults the lock icon; the other branches navigate
                // without looking at the lock state.
                if (imgLock.gameObject.activeSelf)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("$Win_RunePromote_02"), 200, 1);
                    return;
                }
                QuicklySkipProcessor.GotoSinglePlayerChallenge(challengeInfo.id);
                break;
            case ItemAcquiringType.summon:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            case ItemAcquiringType.plunder:
                QuicklySkipProcessor.GotoRob();
                break;
            case ItemAcquiringType.tower:
                QuicklySkipProcessor.GotoTower();
                break;
            case ItemAcquiringType.Boss:
                QuicklySkipProcessor.GotoBossInvade();
                break;
            case ItemAcquiringType.arena:
                //AsyncArena
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case ItemAcquiringType.trial:
                QuicklySkipProcessor.GotoTrial();
                break;
            case ItemAcquiringType.ugcShop:
                QuicklySkipProcessor.GotoUGCShop();
                break;
            case ItemAcquiringType.towerShop:
                QuicklySkipProcessor.GotoTowerShop();
                break;
            case ItemAcquiringType.dueShop:
                QuicklySkipProcessor.GotoDuelistShop();
                break;
            case ItemAcquiringType.manaShop:
                QuicklySkipProcessor.GotoReputationShop();
                break;
            case ItemAcquiringType.MysteryShop:
                QuicklySkipProcessor.GotoMysteryStore();
                break;
            case ItemAcquiringType.guildShop:
                QuicklySkipProcessor.GotoGuildShop();
                break;
            // Types without a branch here, including arenaShop, synchronize, ugc and worldBoss, do
            // nothing on click.
            default:
                break;
        }
    }

    /// <summary>
    /// Finds widgets by fixed child paths under this object; the background image and the button
    /// come from this object itself.
    /// </summary>
    void BindController()
    {
        imgBg = GetComponent<Image>();
        starLevelController = UGUITool.GetChildControl<StarLevelControl>(gameObject, "StarLvl");

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Txt_Chapter");
        txtChellengeType = UGUITool.GetChildControl<Text>(gameObject, "Txt_Chapter/Txt_Type");
        txtSubname = UGUITool.GetChildControl<Text>(gameObject, "Txt_StageName");
        imgLock = UGUITool.GetChildControl<Image>(gameObject, "Img_Lock");
        button = GetComponent<Button>();

        controllerBinded = true;
    }

    /// <summary>
    /// Stage types defer to ChapterModel. Every other type starts open with a required team level
    /// of 1, and a matched function-open record replaces both with its own open flag and level
    /// requirement.
    /// </summary>
    public static bool CheckUnLock(int _wayId)
    {
        RefItemIndex refItemIndex = RefItemIndex.GetRefData(_wayId);
        bool isUnLocked = false;
        switch (refItemIndex.type)
        {
            case ItemAcquiringType.stage:
                ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                isUnLocked = chapterModel.CheckChallengeUnlockForChallengeId(refItemIndex.id);
                break;
            default:

                RefFunctionOpen refFunctionOpen = null;

                bool isopen = true;
                int teamLevel = 1;

                // Several acquiring types share one function-open record, for example arena and
                // arenaShop both read record 13, so they lock and unlock together.
                switch (refItemIndex.type)
                {
                    case ItemAcquiringType.arenaShop:
                    case ItemAcquiringType.arena:
                        refFunctionOpen = RefFunctionOpen.GetRefData(13);
                        break;
                    case ItemAcquiringType.dueShop:
                    case ItemAcquiringType.synchronize:
                        refFunctionOpen = RefFunctionOpen.GetRefData(44);
                        break;
                    case ItemAcquiringType.MysteryShop:
                        refFunctionOpen = RefFunctionOpen.GetRefData(20);
                        break;
                    case ItemAcquiringType.towerShop:
                    case ItemAcquiringType.tower:
                        refFunctionOpen = RefFunctionOpen.GetRefData(35);
                        break;
                    case ItemAcquiringType.ugcShop:
                    case ItemAcquiringType.ugc:
                        refFunctionOpen = RefFunctionOpen.GetRefData(43);
                        break;
                    case ItemAcquiringType.Boss:
                    case ItemAcquiringType.worldBoss:
                        refFunctionOpen = RefFunctionOpen.GetRefData(28);
                        break;
                    case ItemAcquiringType.trial:
                        refFunctionOpen = RefFunctionOpen.GetRefData(36);
                        break;
                    case ItemAcquiringType.plunder:
                        refFunctionOpen = RefFunctionOpen.GetRefData(45);
                        break;
                    case ItemAcquiringType.guildShop:
                        refFunctionOpen = RefFunctionOpen.GetRefData(49);
                        break;
                }

                if (refFunctionOpen != null)
                {
                    isopen = refFunctionOpen.IsOpen;
                    teamLevel = refFunctionOpen.TeamLevelNeed;
                }

                // For example, a record with IsOpen true and TeamLevelNeed 20 unlocks only at team
                // level 20 or above. An unmatched type keeps the defaults true and 1.
                isUnLocked = isopen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= teamLevel;
                break;
        }
        return isUnLocked;
    }
}
