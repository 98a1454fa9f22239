/// <summary>
/// Turns a quest id into a jump to the game screen where that quest can be worked on. GotoQuest
/// loads the quest's reference record and switches on its questContent, calling one
/// QuicklySkipProcessor navigation per case. Cases are grouped as main-line, daily and achievement
/// contents, and many contents from different groups share one destination. Some listed contents
/// deliberately do nothing, and any content not listed also falls through with no navigation.
/// </summary>
public class QuestGuideProcessor
{
    public QuestGuideProcessor() { }

    /// <summary>
    /// Expects RefQuest.GetRefData to return a record for _questId; only its questContent and, for
    /// main-line stage quests, requireId1 are read.
    /// </summary>
    public void GotoQuest(int _questId)
    {
        RefQuest rf = RefQuest.GetRefData(_questId);
        // There is no default branch: a questContent missing from the cases leaves the player
        // where they are.
        switch (rf.questContent)
        {
            #region 主线任务
            // The stage to open is the first entry of requireId1, so stage quests need at least
            // one required id in their data.
            case QuestContent.MLNormalStage:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(rf.requireId1[0]);
                break;
            // Tough (elite) stages use the same call as normal ones; the stage id from requireId1
            // alone decides which stage opens.
            case QuestContent.MLToughStage:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(rf.requireId1[0]);
                break;
            case QuestContent.MLBuildingLevel:
                QuicklySkipProcessor.GotoBuildingLevelUp();
                break;

            // All four summon variants, gold or diamond and single or ten-times, land on the same
            // lucky draw screen.
            case QuestContent.MLGoldSummonOnceTimes:
            case QuestContent.MLDiamondSummonOnceTimes:
            case QuestContent.MLGoldSummonTenTimes:
            case QuestContent.MLDiamondSummonTenTimes:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            // The UGC building level-up quest opens the floating island level-up screen.
            case QuestContent.MLUgcBuildlevelup:
                QuicklySkipProcessor.GotoFloatIsLandLevelUp();
                break;
            case QuestContent.MLUgcCardlevelup:
                QuicklySkipProcessor.GotoUGCCultivateCardLevelUp();
                break;
            case QuestContent.MLPutOnEquipment:
                QuicklySkipProcessor.GotoPutOnEquipment();
                break;

            // Attack and defence pyx quests open separate put-on screens.
            case QuestContent.MLPutOnAtkPyx:
                QuicklySkipProcessor.GotoPutOnAttackPyx();
                break;
            case QuestContent.MLPutOnDefPyx:
                QuicklySkipProcessor.GotoPutOnDefPyx();
                break;
            // Obtaining equipment sends the player to the mystery store; the achievement
            // AhObtainEquipment below uses the same target.
            case QuestContent.MLObtainEquipment:
                QuicklySkipProcessor.GotoMysteryStore();
                break;
            // Refine, strengthen and star-up map to three equipment screens; the daily and
            // achievement counters for the same actions reuse these mappings.
            case QuestContent.MLRefineEquipment:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case QuestContent.MLUpEquipment:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case QuestContent.MLUpStarEquipment:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            // All four glyph contents, unlock, obtain, obtain by quality and upgrade, share the
            // glyph screen.
            case QuestContent.MLUnlockGlyphs:
            case QuestContent.MLObtainGlyphs:
            case QuestContent.MLObtainQualityGlyphs:
            case QuestContent.MLUpgradeGlyphs:
                QuicklySkipProcessor.GotoHeroEquipGlyphs();
                break;

            // Pyx level-up and breakthrough open separate pyx screens.
            case QuestContent.MLAtkPyxLevelup:
                QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();
                break;
            case QuestContent.MLAtkPyxbreakthrough:
                QuicklySkipProcessor.GotoHeroEquipPyxBreak();
                break;
            // UGC participation opens the UGC overview screen, which several daily and achievement
            // contents also use.
            case QuestContent.MLUgcParticipate:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case QuestContent.MLTowerParticipate:
                QuicklySkipProcessor.GotoTower();
                break;

            case QuestContent.MLBossParticipate:
                QuicklySkipProcessor.GotoBossInvade();
                break;
            // Synchronized battles go to the duelist screen, while arena-count quests go to the
            // asynchronous arena.
            case QuestContent.MLSynchronizedBattle:
                QuicklySkipProcessor.GotoDuelist();
                break;
            case QuestContent.MLArenaCount:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case QuestContent.MLTrialCount:
                QuicklySkipProcessor.GotoTrial();
                break;

            // The main-line loot quest opens the rob screen, the same target as Dailyloot.
            case QuestContent.MLMLlineloot:
                QuicklySkipProcessor.GotoRob();
                break;
            // Both the two-sword and three-sword quests open the unique weapon screen.
            case QuestContent.MLHeroSwordTwo:
            case QuestContent.MLHeroSwordThree:
                QuicklySkipProcessor.GotoHeroUniqueWeapon();
                break;
            case QuestContent.MLHeroTrain:
                QuicklySkipProcessor.GotoHeroTrain();
                break;
            case QuestContent.MLHeroStar:
                QuicklySkipProcessor.GotoHeroStarUp();
                break;
            // Single-hero and all-heroes star quests both open hero star-up.
            case QuestContent.MLHeroesStar:
                QuicklySkipProcessor.GotoHeroStarUp();
                break;
            // The serendipity quest opens the plain hero list, not a dedicated screen.
            case QuestContent.MLHeroSerendipity:
                QuicklySkipProcessor.GotoHeroList();
                break;
            case QuestContent.MLHeroLevel:
                QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            // The three rune contents share one rune screen.
            case QuestContent.MLHeroRune:
            case QuestContent.MLHeroRuneUp:
            case QuestContent.MLHeroesRuneUp:
                QuicklySkipProcessor.GotoHeroRune();
                break;
            case QuestContent.MLHeroSkill:
                QuicklySkipProcessor.GotoHeroSkillTrain();
                break;
            // Team level quests have no destination; the switch simply exits.
            case QuestContent.MLTeamLevel:
                break;
            case QuestContent.MLAddFriendCount:
                QuicklySkipProcessor.GotoFriend();
                break;
            case QuestContent.MLAchievement:
                QuicklySkipProcessor.GotoAchievement();
                break;
            case QuestContent.MLDailyQuest:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            #endregion

            #region 日常任务
            // Both daily stage counters open single-player challenge with NormalOrElite.Elite
            // rather than a stage id from quest data.
            case QuestContent.DailyToughStageCount:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Elite);
                break;
            case QuestContent.DailyStageCount:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Elite);
                break;
            case QuestContent.DailyPayDiamond:
                QuicklySkipProcessor.GotoRecharge();
                break;
            // Consuming diamonds has no destination and exits without navigation.
            case QuestContent.DailyConsumeDiamond:
                break;
            case QuestContent.DailyBuyEnergy:
                QuicklySkipProcessor.GotoBuyEnergy();
                break;
            // Iron gathering, UGC battles and UGC boxes all route to the UGC overview.
            case QuestContent.DailyObtainIron:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case QuestContent.DailySummonCount:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            // Daily boss defeats open the boss challenge island, whereas main-line and achievement
            // boss contents open boss invade.
            case QuestContent.DailyBossDefeat:
                QuicklySkipProcessor.GotoBossChallengeIsLand();
                break;
            case QuestContent.DailyUgcBattle:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case QuestContent.DailyArenaCount:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case QuestContent.DailyUgcBox:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case QuestContent.DailyTowerCount:
                QuicklySkipProcessor.GotoTower();
                break;
            case QuestContent.DailyTrialCount:
                QuicklySkipProcessor.GotoTrial();
                break;
            case QuestContent.Dailyloot:
                QuicklySkipProcessor.GotoRob();
                break;
            case QuestContent.DailySynchronizedBattle:
                QuicklySkipProcessor.GotoDuelist();
                break;

            // Daily equipment counters reuse the same three equipment screens as the main-line
            // contents.
            case QuestContent.DailyRefineEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case QuestContent.DailyUpEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case QuestContent.DailyUpStarEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            #endregion

            #region 成就
            //成就
            case QuestContent.AhObtainGlyphsCount:
                QuicklySkipProcessor.GotoHeroEquipGlyphs();
                break;

            case QuestContent.AhRefineEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case QuestContent.AhMaxTower:
                QuicklySkipProcessor.GotoTower();
                break;

            case QuestContent.AhObtainEquipment:
                QuicklySkipProcessor.GotoMysteryStore();
                break;

            case QuestContent.AhUpEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case QuestContent.AhGoldSummonTimes:
            case QuestContent.AhDiamondSummonTimes:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            // Stage star achievements open the world map instead of a specific stage.
            case QuestContent.AhStageStar:
                QuicklySkipProcessor.GotoWorldMap();
                break;
            case QuestContent.AhUpStarEquipmentCount:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case QuestContent.AhBossDefeat:
                QuicklySkipProcessor.GotoBossInvade();
                break;
            case QuestContent.AhUgcVictory:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case QuestContent.AhArenaRank:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case QuestContent.AhHeroTrain:
                QuicklySkipProcessor.GotoHeroTrain();
                break;
            case QuestContent.AhHeroStar:
                QuicklySkipProcessor.GotoHeroStarUp();
                break;
            case QuestContent.AhHeroSwordTwosuccess:
            case QuestContent.AhHeroSwordThreesuccess:
                QuicklySkipProcessor.GotoHeroUniqueWeapon();

                break;
            // Hero count, hero part and all-serendipity achievements all open the hero list.
            case QuestContent.AhHeroNum:
            case QuestContent.AhHeroPart:
            case QuestContent.AhALLHeroSerendipity:
                //成就收集伙伴
                QuicklySkipProcessor.GotoHeroList();
                break;
            case QuestContent.AhBossDefeatQuality:
                QuicklySkipProcessor.GotoBossInvade();
                break;
            // Boss assistant achievements have no destination and exit without navigation.
            case QuestContent.AhBossAssitant:
                break;
            #endregion
        }
    }
}
