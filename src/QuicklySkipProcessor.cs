/*
 * Static jump helpers that take the player from the main city straight to one feature screen: a
 * chapter challenge, a hero sub-panel, a shop, a building view or a map area. Most methods run in
 * the same order. First they check that the feature is open and the team level is high enough, or
 * that a building has been built. If not, they show a localized tip and stop. Otherwise they
 * record the jump with RollBackKeyMgr, close the open windows, move the stage area or camera if
 * needed, and open the target window with its biz object. Hero-panel jumps choose which hero to
 * show by scanning the sorted hero list for the first activated hero with something to do. Methods
 * that return bool report whether the jump started, not whether a later asynchronous request
 * succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class QuicklySkipProcessor
{
    private static Action<bool> _requestAction = delegate { };
    private static Action _requestNullAction   = delegate { };
    private static Action<bool, List<BIProgress>> _requestListAction = delegate { };

    #region 关卡功能

    /// <summary>
    /// Opens the stage-info panel for a given challenge, but never past what the player has
    /// unlocked: the id is clamped to the highest unlocked challenge of the same type in the same
    /// chapter. Outside the main city it returns at once, and nothing is recorded for rollback.
    /// </summary>
    public static void GotoSinglePlayerChallenge(int _challengeId)
    {
        if (Singleton<StageMgr>.Instance.GameScene != GameStage.MainCity)
        {
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        var refC = RefChallenge.GetRefdata(_challengeId);
        ChapterLevelType type = refC.challengeType;
        // Highest unlocked challenge id for this challenge's type within its chapter; used below
        // as the upper bound for the requested id.
        int curMaxChallenge = chapterModel.CheckChallengeUnlockForType(type, refC.chapterId);

        //Admin hall bug fix
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetCurWorldMapChapter().ClearActor();

        // Tells listeners that the current chapter area is being left. It uses the chapter id that
        // is current before SetCurChapterId overwrites it below, so this call has to stay ahead of
        // that one.
        MsgSender.SendMsg(SendType.OnLeaveAreaMap, chapterModel.GetCurChapterId().Value);

        // The world-map title and shader are switched only when the dungeon difficulty differs
        // from the target type. Both sides are cast to int, so the comparison depends on
        // ChallengeDifficulty and ChapterLevelType having matching numeric values. Types other
        // than Normal and Elite send no message.
        if ((int)Singleton<DungeonMgr>.Instance.ChallengeDifficulty != (int)type && type == ChapterLevelType.Normal)
        {
            WinMsg.SendMsg(WinMsgType.ChapterWorldMapType, NormalOrElite.Normal);
            WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, NormalOrElite.Normal);
        }
        else if ((int)Singleton<DungeonMgr>.Instance.ChallengeDifficulty != (int)type && type == ChapterLevelType.Elite)
        {
            WinMsg.SendMsg(WinMsgType.ChapterWorldMapType, NormalOrElite.Elite);
            WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, NormalOrElite.Elite);
        }

        // Clamp to the unlocked frontier. Example: requesting 1010 while 1005 is the highest
        // unlocked gives 1005, and requesting 1003 keeps 1003. Everything below uses this clamped
        // id, not the argument.
        var minChallengeId = Mathf.Min(curMaxChallenge, _challengeId);
        var refchallenge = RefChallenge.GetRefdata(minChallengeId);

        var mstage = Singleton<StageMgr>.Instance.Stage as MainStage;

        //Set curr choose challenge.
        chapterModel.SetCurChallengeId(minChallengeId);
        // The chapter id is taken from the clamped challenge, so the selected chapter and the
        // selected challenge always agree.
        chapterModel.SetCurChapterId(refchallenge.chapterId);

        var rc = RefChapter.GetRefData(refchallenge.chapterId);
        // The world camera pivot rotation comes from the target chapter's reference row and is
        // applied before the area switch.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SetWorldCamPovitRot(rc.CameraZoomInRotX);

        // MainWin and ChapterMapWin are closed by name with the false flag, then the blanket
        // CloseAllWindow runs; the other overload repeats these three calls in this order.
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", false);
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        // The static area marker is set before the immediate conversion. GotoWorldMap,
        // GotoUGCOverLook and GotoBuyEnergy read this marker to decide their route, so afterwards
        // they see ChapterMap.
        MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.ChapterMap;
        mstage.AreaConverter.ConvertToChapterMapImmediately();

        //Look At Chapter.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.LookAtChapter(refchallenge.chapterId, 
            chapterModel.GetSelChanllengeIndex(refchallenge.chapterId), (NormalOrElite)refchallenge.challengeType);

        // StageInfoMgr is initialised with the clamped id before StageInfoWin is opened, so the
        // panel and the model's current challenge refer to the same challenge.
        Singleton<StageInfoMgr>.Instance.Init(minChallengeId);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
    }

    /// <summary>
    /// Finds the furthest unlocked chapter of the requested mode and opens its highest unlocked
    /// challenge. It returns false and records nothing when the player is outside the main city or
    /// no chapter qualifies. In that second case an Elite request shows a tip, while a Normal
    /// request fails silently.
    /// </summary>
    public static bool GotoSinglePlayerChallenge(NormalOrElite _type = NormalOrElite.Normal)
    {
        if (Singleton<StageMgr>.Instance.GameScene != GameStage.MainCity)
        {
            return false;
        }

        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        // -1 means no chapter was found; only a chapter that passes the unlock check overwrites
        // it.
        var cid = -1;
        // Walks the chapter list in stored order and stops at the first locked chapter, so cid
        // ends as the last chapter of the unlocked run. Example: with chapters 1, 2 and 3 where
        // only 3 is locked, cid is 2; if chapter 1 is locked the loop breaks at once and cid stays
        // -1. Entries whose ChapterType is not Normal are skipped without ending the scan.
        for (var i = 0; i < chapterModel.GetChapterList().Count; i++)
        {
            var r = chapterModel.GetChapterList()[i];

            if (r.ChapterType != ChapterType.Normal)
                continue;

            // Normal mode tests normal unlocking and Elite mode tests elite unlocking, both over
            // the same Normal-type chapters.
            if (_type == NormalOrElite.Normal)
            {
                if (!chapterModel.CheckNormalChapterIsUnlock(r.ChapterId))
                    break;
            }
            else if (!chapterModel.CheckEliteChapterUnlock(r.ChapterId))
                break;

            cid = r.ChapterId;
        }

        if (cid <= -1)
        {
            if (_type == NormalOrElite.Elite)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("StageRewardNeedunLock"), 200, 1);
            }
            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // The mode enum is cast straight to ChapterLevelType, so this lookup depends on
        // NormalOrElite and ChapterLevelType sharing numeric values.
        int curMaxChallenge = chapterModel.CheckChallengeUnlockForType((ChapterLevelType)_type, cid);

        // The type compared against the dungeon difficulty is read from the found challenge's
        // data, while the two messages below send the requested _type.
        NormalOrElite type = (NormalOrElite)RefChallenge.GetRefdata(curMaxChallenge).challengeType;

        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != type)
        {
            //Set World map title.
            WinMsg.SendMsg(WinMsgType.ChapterWorldMapType, _type);
            //Set World map shader.
            WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, _type);
        }

        // From here the flow follows the id overload step for step: set the current challenge and
        // chapter, rotate the camera, close windows, switch to the chapter map, look at the
        // chapter, initialise stage info and open StageInfoWin.
        var curChallenge = RefChallenge.GetRefdata(curMaxChallenge);

        var mstage = Singleton<StageMgr>.Instance.Stage as MainStage;

        //Set curr choose challenge.
        chapterModel.SetCurChallengeId(curMaxChallenge);
        chapterModel.SetCurChapterId(curChallenge.chapterId);

        var rc = RefChapter.GetRefData(curChallenge.chapterId);
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SetWorldCamPovitRot(rc.CameraZoomInRotX);

        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", false);
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.ChapterMap;
        mstage.AreaConverter.ConvertToChapterMapImmediately();

        //Look At Chapter.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance
            .LookAtChapter(curChallenge.chapterId, chapterModel.GetSelChanllengeIndex(curChallenge.chapterId), (NormalOrElite)curChallenge.challengeType);

        Singleton<StageInfoMgr>.Instance.Init(curMaxChallenge);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");

        // Reached only after the stage-info window has been requested.
        return true;
    }

    #endregion

    #region 英雄相关接口

    //Sub system message.
    public static void GotoHeroPlay(int heroId)
    {
        // No gate and no rollback record here; entering the hero dungeon stage is left entirely to
        // NewHeroDungeonStage.
        NewHeroDungeonStage.EnterNewHeroDungeonStage(heroId);
    }

    /// <summary>
    /// Uses the gate pattern found throughout this class: the RefFunctionOpen row must be open and
    /// the team level must reach TeamLevelNeed. Example: with need 20, level 18 fails and the tip
    /// shows 20, while level 20 passes because the test is strictly less-than. A closed feature
    /// shows the same level-limit tip even when the level is high enough.
    /// </summary>
    public static bool GotoTrial()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.TrialSystem);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), 
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);

        var model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        // The window switch happens only when the daily-activity request reports success. The
        // method has already returned true by then, so true means the request was sent, not that
        // the window opened.
        model.RequestTrialDailyActivity((_ok) =>
            {
                if (_ok)
                {
                    Singleton<UIWindowController>.Instance.CloseAllWindow();
                    Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin");
                }
            });

        return true;
    }

    public static bool GotoTower()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Tower);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        // The jump is recorded only after the gate passes, so a refused jump leaves no rollback
        // entry; every gated method in this class keeps that order.
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        TowerBiz.OpenTowerWin();
        return true;
    }

    public static bool GotoDuelist()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Duelist);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // Closing the other windows is passed to OpenDuelistMainWin as a callback rather than done
        // here, so that method decides when it runs.
        DuelistMainBiz.OpenDuelistMainWin(() =>
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
            });

        return true;
    }

    public static bool GotoRob()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Rob);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // The same RobBiz instance sends the shard-owner request and is then handed to RobWin. The
        // callback opens the window without looking at _ok.
        var robBiz = new RobBiz();
        robBiz.GetShardOwnerListReq((_ok) =>
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("RobWin", robBiz);
        });

        return true;
    }

    public static bool GotoAsyncArea()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Rafflearena);

        
        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), 
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        var model = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // The opponent-list request is only started; ArenaBgWin opens straight afterwards without
        // waiting for the answer.
        model.RequestOpponentList();

        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");

        return true;
    }
    #endregion
    
    #region BossInvade

    /// <summary>
    /// If the player's own boss invasion has a positive boss id and an end time still ahead of
    /// local DateTime.Now, team creation starts. Otherwise the method falls back to the Normal
    /// chapter jump, which writes its own rollback entry and does nothing outside the main city.
    /// </summary>
    public static void GotoBossInvade()
    {
        var bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        var biData = bossInvadeModel.ownBIData;

        if (biData.BossId > 0 && biData.EndTime > DateTime.Now)
        {
            var mstage = Singleton<StageMgr>.Instance.Stage as MainStage;

            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);

            Singleton<BossInvadeMsgProcessor>.Instance.CreateTeam();
        }
        else
        {
            GotoSinglePlayerChallenge(NormalOrElite.Normal);
        }
    }

    public static void GotoBossChallengeIsLand()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Bosses);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        var bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // BossInvadeInfoWin is built from the progress list the query delivers and opens only when
        // _isOK is true. On failure no window changes, but the rollback entry above has already
        // been written.
        bossInvadeModel.RequestQueryBossProgress((_isOK, _progressList) =>
        {
            if (_isOK)
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                var bossBiz = new BossInvadeInfoBiz(_progressList);
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeInfoWin", bossBiz);
            }
        });
    }
    #endregion

    #region 装备相关
    public static void GotoPutOnEquipment()
    {
    }

    public static void GotoPutOnAttackPyx()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Equip);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // Sorted hero ids. Index 0 is read unconditionally, so the list must hold at least one id.
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        // The fallback is the first sorted hero even if that hero is not activated, because the
        // activation check applies only inside the loop.
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isAtkPXWear = false;
        // Picks the first activated hero with no equipped item in the Pyx01 slot. Example: with
        // sorted heroes A, B and C all activated, where A and C have a Pyx01 item and B does not,
        // B is chosen. If every activated hero has one, heroId stays at the first sorted id.
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            // Reset for each hero so that one hero's result cannot carry over to the next.
            isAtkPXWear = false;
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                // The slot is compared as an int against EquipmentType.Pyx01. The flag only ever
                // moves from false to true, and the inner loop keeps scanning every slot instead
                // of breaking.
                if ((int)(herQuipSlots[j].Equip.Value.refEquipData.Slot) == (int)EquipmentType.Pyx01
                    && !isAtkPXWear)            
                { 
                    isAtkPXWear = true; 
                }
            }
            if (!isAtkPXWear)
            {
                heroId = originalHeroList[i];                
                break;
            }
        }
        // The chosen hero is made current before HeroInfoWin is opened in HeroEquip mode; the
        // other hero jumps below follow the same order.
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Same as GotoPutOnAttackPyx but for the Pyx02 slot: picks the first activated hero without a
    /// Pyx02 item, with the same fallback to the first sorted id.
    /// </summary>
    public static void GotoPutOnDefPyx()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Equip);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isDefPXWear = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            isDefPXWear = false;
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if ((int)(herQuipSlots[j].Equip.Value.refEquipData.Slot) == (int)EquipmentType.Pyx02
                    && !isDefPXWear)
                { 
                    isDefPXWear = true; 
                }
            }
            if (!isDefPXWear)
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Selects the first activated hero with any equipped item whose CheckCanUpgrade is true. The
    /// inner break leaves only the slot loop, so isBreakLevel carries the result out and stops the
    /// outer loop too. Returns true whenever the gate passes, whether or not a hero qualified.
    /// </summary>
    public static bool GotoHeroEquipStrengthen()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.EquipStrength);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isBreakLevel = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if (herQuipSlots[j].Equip.Value.CheckCanUpgrade())
                {
                    heroId = originalHeroList[i];
                    isBreakLevel = true;
                    break;
                }
            }
            if(isBreakLevel)
            {
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);

        return true;
    }

    /// <summary>
    /// Same search as GotoHeroEquipStrengthen but keyed on CheckCanRefine and behind the
    /// EquipRefine gate; it returns nothing.
    /// </summary>
    public static void GotoHeroEquipRefine()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.EquipRefine);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isRefine = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if (herQuipSlots[j].Equip.Value.CheckCanRefine())
                {
                    heroId = originalHeroList[i];
                    isRefine = true;
                    break;
                }
            }
            if (isRefine)
                break;
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Same search keyed on CheckPyxCanUpgrade and behind the general Equip gate. Returns true once
    /// the gate passes, even if no hero qualified and the first sorted id is shown.
    /// </summary>
    public static bool GotoHeroEquipPyxUpgrade()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Equip);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isPyxUpgrade = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if (herQuipSlots[j].Equip.Value.CheckPyxCanUpgrade())
                {
                    heroId = originalHeroList[i];
                    isPyxUpgrade = true;
                    break;
                }
            }
            if (isPyxUpgrade)
            {
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);

        return true;
    }

    /// <summary>
    /// Same search keyed on CheckPyxCanBreak, also behind the Equip gate.
    /// </summary>
    public static void GotoHeroEquipPyxBreak()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Equip);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isPyxBreak = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if (herQuipSlots[j].Equip.Value.CheckPyxCanBreak())
                {
                    heroId = originalHeroList[i];
                    isPyxBreak = true;
                    break;
                }
            }
            if (isPyxBreak)
            {
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    public static void GotoHeroEquipGlyphs()
    {

    }

    /// <summary>
    /// Same search keyed on CheckequipUpStar, behind the EquipStarUp gate.
    /// </summary>
    public static void GotoHeroEquipStarUp()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.EquipStarUp);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        List<HeroEquipSlot> herQuipSlots = null;
        bool isUpStar = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            herQuipSlots = HeroModule.BizHero.GetDataHeroEquipSlotInList(originalHeroList[i]);

            for (int j = 0; j < herQuipSlots.Count; j++)
            {
                if (herQuipSlots[j].Equip.Value.CheckequipUpStar())
                {
                    heroId = originalHeroList[i];
                    isUpStar = true;
                    break;
                }
            }

            if (isUpStar)
            {
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin",_biz);
    }
    #endregion

    #region 角色相关

    /// <summary>
    /// Ungated: records the jump, closes everything and opens the hero list.
    /// </summary>
    public static void GotoHeroList()
    {        
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
    }

    /// <summary>
    /// Ungated. Picks the first activated hero whose shard count covers the star-up cost and whose
    /// star level is below MaxHeroStarLevel, then opens HeroInfoWin in HeroDetail mode.
    /// </summary>
    public static void GotoHeroStarUp()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> orginalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = orginalHeroList[0];
        HeroModule.BoHero bo = null;

        for (int i = 0; i < orginalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(orginalHeroList[i]))
            {
                continue;
            }
            bo = HeroModule.BizHero.GetBoHero(orginalHeroList[i], true);
            // Both conditions must hold. Example: with a cost of 30 and a maximum star of 5, a
            // hero with 40 shards at star 5 is skipped, and a hero with exactly 30 shards at star
            // 4 is chosen because the cost test is greater-or-equal.
            if (bo.shardCount.Value >= HeroModule.BizHero.GetUpgradeStarCost(-1)
                && bo.starLevel.Value < Singleton<GeneralDefine>.Instance.MaxHeroStarLevel)
            {
                heroId = orginalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroDetail);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Picks the first activated hero for which HeroTrainBiz.IsHeroTrainable is true and opens the
    /// HeroDetail panel; returns true once the gate passes.
    /// </summary>
    public static bool GotoHeroTrain()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.HeroTraining);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }

            if (HeroTrainBiz.IsHeroTrainable(originalHeroList[i]))
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroDetail);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);

        return true;
    }

    /// <summary>
    /// Picks the first activated hero for which CheckDataHeroCanUseExpBook is true and opens the
    /// HeroDetail panel.
    /// </summary>
    public static void GotoHeroLevelUp()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.HeroLevelUp);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }

            if (HeroModule.BizHero.CheckDataHeroCanUseExpBook(originalHeroList[i]))
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroDetail);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Picks the first activated hero that IsHeroHasSomeSkillUpable accepts and opens HeroInfoWin
    /// in HeroSkill mode.
    /// </summary>
    public static void GotoHeroSkillTrain()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.HeroSkillTraining);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }

            if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(originalHeroList[i]))
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroSkill);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Picks the first activated hero with an empty rune slot for which the matching rune is owned
    /// and can be inlaid, then opens the HeroRune panel.
    /// </summary>
    public static void GotoHeroRune()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.HeroRune);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        bool isHeroHasRune = false;
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }

            var bo = HeroModule.BizHero.GetBoHero(originalHeroList[i], true);
            // Rune list for the hero's current rank level. Position j in RuneID is treated as rune
            // slot j, so the slot query and the rune id come from the same index.
            var refInfo = RefRankInfo.GetRefData(originalHeroList[i], bo.rankLevel.Value);
            for (int j = 0; j < refInfo.RuneID.Count; j++)
            {
                var runeID = refInfo.RuneID[j];

                // All three checks must hold: slot j is empty (id 0), at least one of that rune is
                // owned, and it can be inlaid on this hero. Example: with RuneID [11, 12], slot 0
                // filled, slot 1 empty and rune 12 owned and inlayable, the match is at j = 1.
                if (HeroModule.BizRune.GetRuneIdAtSlot(originalHeroList[i], j) == 0
                    && HeroModule.BizRune.HasRune(runeID, 1)                    
                    && HeroModule.BizRune.IsRuneCanInlay(originalHeroList[i], runeID))
                {
                    isHeroHasRune = true;
                    break;
                }
            }
            if (isHeroHasRune)
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroRune);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);

    }

    /// <summary>
    /// The only condition is activation: the first activated sorted hero is chosen, or the first
    /// sorted id if none is activated.
    /// </summary>
    public static void GotoHeroUniqueWeapon()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.UniqueEquip);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }
            heroId = originalHeroList[i];
            break;
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.UniqueEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    /// <summary>
    /// Picks the first activated hero that HeroBreakBiz.CanHeroBreak accepts and opens the
    /// HeroBreak panel.
    /// </summary>
    public static void GotoHeroBreak()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.HeroBreakUp);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> originalHeroList = HeroModule.BizHero.SortOriginalHeroList();
        int heroId = originalHeroList[0];
        for (int i = 0; i < originalHeroList.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(originalHeroList[i]))
            {
                continue;
            }

            if (HeroBreakBiz.CanHeroBreak(originalHeroList[i]))
            {
                heroId = originalHeroList[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz _biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroBreak);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", _biz);
    }

    #endregion

    #region 抽卡相关

    /// <summary>
    /// Records HeroHall as the rollback building and switches to the airship view. Opening the
    /// luck-draw window and setting shadow strength to 0 are handed to LookAtBuilding as a
    /// callback, so they do not happen right away.
    /// </summary>
    public static void GotoLuckDraw()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.HeroHall);

        Singleton<UIWindowController>.Instance.CloseAllWindow();

        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        stage.AreaConverter.ConvertToAirShipImmediately();

        var model = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        var network = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>();

        // The biz is built here, before the camera callback, and captured by it.
        var _biz = new LuckDrawBiz(model.GetLuckDrawData());

        if (stage != null)
        {
            stage.MainCityPresent.LookAtBuilding(BuildingType.HeroHall, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", _biz);
                SingletonMonoBehaviour<CityWeatherManager>.Instance.SetShadowStrength(0);
            });
        }
    }

    #endregion

    #region UGC

    /// <summary>
    /// Building gate used by the float-island jumps: a building level below 1 shows a tip with the
    /// building's localized name and stops. Example: level 0 fails and level 1 passes. The
    /// feature-open table is not consulted.
    /// </summary>
    public static void GotoUGCCultivateCardLevelUp()
    {
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.FloatIsland);
        if (_biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo _buildingInfo = RefBuildingInfo.GetRefData(_biz.buildingData.buildingId);
            string strTips = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildingInfo.Name));
            GameMessage.TipsMessage(strTips, 200, 1);
            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.FloatIsland);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        stage.AreaConverter.ConvertToAirShipImmediately();

        // The player's own UGC trap and card score levels are read at call time and passed into
        // the view biz.
        var myUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
        int trapScoreLevel = myUGCMap.mTrapScoreLevel.Value;
        int cardScoreLevel = myUGCMap.mCardScoreLevel.Value;
        
        // Opens the float-island view on its Card view; the two methods below follow the same
        // steps and differ only in this ViewType.
        var _floatIslandViewBiz = new FloatIslandViewBiz(_biz, FloatIslandViewBiz.ViewType.Card, trapScoreLevel, cardScoreLevel);
        stage.MainCityPresent.LookAtBuilding((BuildingType)_biz.buildingData.buildingId, null);
        Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandViewWin", _floatIslandViewBiz);
    }

    /// <summary>
    /// Same flow as the card jump, but opens the Trap view.
    /// </summary>
    public static void GotoUGCCultivateTrapLevelUp()
    {
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.FloatIsland);
        if (_biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo _buildingInfo = RefBuildingInfo.GetRefData(_biz.buildingData.buildingId);
            string strTips = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildingInfo.Name));
            GameMessage.TipsMessage(strTips, 200, 1);
            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.FloatIsland);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        stage.AreaConverter.ConvertToAirShipImmediately();

        var myUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
        int trapScoreLevel = myUGCMap.mTrapScoreLevel.Value;
        int cardScoreLevel = myUGCMap.mCardScoreLevel.Value;
        
        var _floatIslandViewBiz = new FloatIslandViewBiz(_biz, FloatIslandViewBiz.ViewType.Trap, trapScoreLevel, cardScoreLevel);
        stage.MainCityPresent.LookAtBuilding((BuildingType)_biz.buildingData.buildingId, null);
        Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandViewWin", _floatIslandViewBiz);
    }

    /// <summary>
    /// Same flow again, but opens the Upgrade view.
    /// </summary>
    public static void GotoFloatIsLandLevelUp()
    {
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.FloatIsland);
        if (_biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo _buildingInfo = RefBuildingInfo.GetRefData(_biz.buildingData.buildingId);
            string strTips = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildingInfo.Name));
            GameMessage.TipsMessage(strTips, 200, 1);
            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.FloatIsland);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        stage.AreaConverter.ConvertToAirShipImmediately();

        var myUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
        int trapScoreLevel = myUGCMap.mTrapScoreLevel.Value;
        int cardScoreLevel = myUGCMap.mCardScoreLevel.Value;

        var _floatIslandViewBiz = new FloatIslandViewBiz(_biz, FloatIslandViewBiz.ViewType.Upgrade, trapScoreLevel, cardScoreLevel);
        stage.MainCityPresent.LookAtBuilding((BuildingType)_biz.buildingData.buildingId, null);
        Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandViewWin", _floatIslandViewBiz);
    }
    #endregion

    #region 开启杂货店界面

    public static void GotoMysteryStore()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.MysteryShop);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }
        
        // ItemAcquiringWayWin is closed after the gate and before recording; other windows stay
        // open while GeneralShopBiz opens the mystery shop.
        Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop);
    }
    #endregion

    #region 开启建筑界面
    /// <summary>
    /// Ungated. Fetches the administration hall's biz as UnStableBuilding and chooses the view by
    /// the building id stored in that biz's data. FloatIsland and MysteryStore get their own view
    /// windows; any other id gets the generic BuildingViewBiz upgrade view.
    /// </summary>
    public static void GotoBuildingLevelUp()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.AdministrationHall);
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        var _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as UnStableBuilding;
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        stage.AreaConverter.ConvertToAirShipImmediately();
        stage.MainCityPresent.LookAtBuilding((BuildingType)_biz.buildingData.buildingId, null);
        switch ((BuildingType)_biz.buildingData.buildingId)
        {
            case BuildingType.FloatIsland:
                {
                    // The FloatIsland branch needs the player's UGC trap and card score levels,
                    // the same as GotoFloatIsLandLevelUp.
                    var myUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
                    var _floatIslandViewBiz = new FloatIslandViewBiz(_biz, FloatIslandViewBiz.ViewType.Upgrade, myUGCMap.mTrapScoreLevel.Value, myUGCMap.mCardScoreLevel.Value);
                    Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandViewWin", _floatIslandViewBiz);
                    break;
                }
            case BuildingType.MysteryStore:
                {
                    var _mysteryStoreViewBiz = new MysteryStoreViewBiz(_biz, MysteryStoreViewBiz.ViewType.Upgrade);
                    Singleton<UIWindowController>.Instance.OpenWindow("MysterStoreViewWin", _mysteryStoreViewBiz);
                    break;
                }
            default:
                {
                    var _buildingViewBiz = new BuildingViewBiz(_biz, BuildingViewBiz
                        .ViewType.Upgrade);
                    Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin", _buildingViewBiz);
                    break;
                }
        }
    }

    /// <summary>
    /// Ungated. Opens the generic building view in Station mode for the administration hall biz,
    /// fetched as StationBuilding.
    /// </summary>
    public static void GotoBuildingStationHero()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.AdministrationHall);
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        StationBuilding _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as StationBuilding;
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        stage.AreaConverter.ConvertToAirShipImmediately();
        stage.MainCityPresent.LookAtBuilding((BuildingType)_biz.buildingData.buildingId, null);
        var _buildingViewBiz = new BuildingViewBiz(_biz, BuildingViewBiz
            .ViewType.Station);
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin", _buildingViewBiz);
    }
    #endregion

    #region 重生装备化一
    /// <summary>
    /// Two gates run in order: first the Smelter feature row and team level, then the smelter
    /// building level of at least 1. Either failure shows its own tip and returns false with
    /// nothing recorded.
    /// </summary>
    public static bool GotoSmelterViewWin(SmelterOpenType _type = SmelterOpenType.RecycleWin)
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Smelter);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return false;
        }

        var stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        var _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.Smelter);
        if (_biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo _buildingInfo = RefBuildingInfo.GetRefData(_biz.buildingData.buildingId);
            string strTips = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildingInfo.Name));
            GameMessage.TipsMessage(strTips, 200, 1);
            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.Smelter);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // OpenWindow gets no biz here, so this static field is the only route shown for _type to
        // reach SmelterViewWin; it is set before the window opens.
        SmelterViewWin.smelterDefaultOpenType = _type;
        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin");
        return true;
    }
    #endregion

    /// <summary>
    /// Returns to the world map from whatever area the stage is in. If the stage is not a
    /// MainStage, the method returns before recording anything. For an area the switch does not
    /// list, only the rollback entry is written.
    /// </summary>
    public static void GotoWorldMap()
    {
        MainStage _instance = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (_instance == null)
        {
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            // The airship and overlook areas close every window and then run their own conversion
            // to the world.
            case MainStageAreaType.AirShip:
                {
                    Singleton<UIWindowController>.Instance.CloseAllWindow();
                    _instance.AreaConverter.ConvertAirShipToWorld();
                    break;
                }
            // Already on the world map: only the quest and achievement windows are closed, and
            // MainWin is opened.
            case MainStageAreaType.WorldMap:
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
                    Singleton<UIWindowController>.Instance.CloseWindow("AchievementWin", true);
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    break;
                }
            case MainStageAreaType.UGCOverLook:
                {
                    Singleton<UIWindowController>.Instance.CloseAllWindow();
                    _instance.AreaConverter.ConvertUGCOverLookToWorld();
                    break;
                }
            // ChapterMapWin and MainWin are opened before ConvertChapterToWorld runs, and this
            // branch never calls CloseAllWindow.
            case MainStageAreaType.ChapterMap:
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
                    Singleton<UIWindowController>.Instance.CloseWindow("AchievementWin", true);
                    Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    _instance.AreaConverter.ConvertChapterToWorld(null);
                    break;
                }
        }
    }

    /// <summary>
    /// Moves to the UGC overlook. Returns false when the stage is not a MainStage or the float
    /// island is below level 1. Otherwise returns true, including for areas the switch does not
    /// list, where nothing else happens.
    /// </summary>
    public static bool GotoUGCOverLook()
    {
        MainStage _instance = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The building data comes from IMainCityData here, not from the stage's building biz as in
        // the other float-island jumps.
        var model = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        var _data = model.GetBuildingData(BuildingType.FloatIsland);
        if (_instance != null)
        {
            switch (MainStageAreaConverter.CurrentMainStageArea)
            {
                // Each entry from another area requires the float island to be at least level 1;
                // when the player is already in the overlook there is no such check.
                case MainStageAreaType.AirShip:
                    {
                        if (_data.level.Value < 1)
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
                            return false;
                        }
                        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                        Singleton<UIWindowController>.Instance.CloseAllWindow();
                        _instance.AreaConverter.ConvertAirShipToUGCOverLook();
                        break;
                    }
                case MainStageAreaType.WorldMap:
                    {
                        if (_data.level.Value < 1)
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
                            return false;
                        }
                        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                        Singleton<UIWindowController>.Instance.CloseAllWindow();
                        _instance.AreaConverter.ConvertWorldToUGCOverLook();
                        break;
                    }
                case MainStageAreaType.ChapterMap:
                    {
                        if (_data.level.Value < 1)
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
                            return false;
                        }
                        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                        Singleton<UIWindowController>.Instance.CloseAllWindow();

                        //Admin hall bug fix
                        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetCurWorldMapChapter().ClearActor();
                        // The current world-map chapter's actors are cleared just before leaving
                        // the chapter map, as in the challenge-id jump, and then the area map
                        // converts to the overlook immediately.
                        _instance.AreaConverter.ConvertAreaMapToUGCOverLookImmediately();
                        break;
                    }
                // Already in the overlook: closes everything and reopens MainWin and
                // UGCResourceWin.
                case MainStageAreaType.UGCOverLook:
                    {
                        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                        Singleton<UIWindowController>.Instance.CloseAllWindow();
                        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                        Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                        break;
                    }
            }
            return true;
        }
        return false;
    }

    #region 前往好友界面
    /// <summary>
    /// Ungated: closes every window and opens the friend list in ViewFriend mode.
    /// </summary>
    public static void GotoFriend()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        var fModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        var friendBiz = new FriendListBiz(fModel, FriendFunctionType.ViewFriend);
        Singleton<UIWindowController>.Instance.OpenWindow("FriendListWin", friendBiz);
    }
    #endregion

    #region 成就和任务界面
    /// <summary>
    /// The usual gate written the positive way; the else branch shows the level-limit tip and
    /// records nothing.
    /// </summary>
    public static void GotoAchievement()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Achievement);
        if (refFunctionOpen.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            AchievementBiz biz = new AchievementBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", biz);
        }
        else
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);
        }

    }

    /// <summary>
    /// If QuestWin is already open, only it is closed and reopened on the Daily view, and other
    /// windows stay. Otherwise every window is closed first.
    /// </summary>
    public static void GotoDailyQuest()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.DailyQuest);

        if (refFunctionOpen.IsOpen == false || Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunctionOpen.TeamLevelNeed)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);

            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);

        if (Singleton<UIWindowController>.Instance.IsWindowOpened("QuestWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.Daily);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz);
        }
        else
        {
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.Daily);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz);
        }
    }

    /// <summary>
    /// Ungated MainLine counterpart of GotoDailyQuest, with the same choice between reopening
    /// QuestWin and replacing all windows.
    /// </summary>
    public static void GotoMainLineQuest()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);

        if (Singleton<UIWindowController>.Instance.IsWindowOpened("QuestWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.MainLine);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz);
        }
        else
        {
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.MainLine);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz);
        }
    }
    #endregion

    #region 前往充值

    /// <summary>
    /// Records the jump and hands off to ThirdPlatformManager's recharge screen; no windows are
    /// closed here.
    /// </summary>
    public static void GotoRecharge()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    #endregion

    #region 前往购买体力

    /// <summary>
    /// Stops with a tip, and records nothing, when the energy currency is already at or above
    /// EnergyAbsoluteLimit. Example: with a limit of 100, a current value of 100 stops and 99
    /// continues.
    /// </summary>
    public static void GotoBuyEnergy()
    {
        //判断体力是否已经溢出
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullTip"), 200, 1);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("AchievementWin", true);
        // Rather than closing all windows, only the quest and achievement windows are closed, and
        // the area's base windows are reopened: ChapterMapWin plus MainWin on the chapter map,
        // ResourceWin plus MainWin on the airship, and MainWin alone on the world map or overlook.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    break;
                }
            case MainStageAreaType.AirShip:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    break;
                }
            case MainStageAreaType.WorldMap:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    break;
                }
            case MainStageAreaType.UGCOverLook:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    break;
                }
        }
        IShopData _data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        // The purchase biz is built from the shop data and the fixed id 4001. The purchase window
        // opens on top of the base windows reopened above.
        ItemPurchaseBiz _biz = new ItemPurchaseBiz(_data, 4001);

        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
    }
    #endregion

    #region 前往购买活力

    /// <summary>
    /// Vigour counterpart of GotoBuyEnergy, using VigorAbsoluteLimit and the id 4003. It closes and
    /// reopens no windows and just opens the purchase window.
    /// </summary>
    public static void GotoBuyVigor()
    {
        //判断活力是否已经溢出
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200, 1);
            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        IShopData _data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz _biz = new ItemPurchaseBiz(_data, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
    }

    #endregion

    #region 前往商店购买
    /// <summary>
    /// Gated by the Rafflearena feature row. On success it closes ItemAcquiringWayWin and opens the
    /// reputation shop.
    /// </summary>
    public static void GotoReputationShop()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Rafflearena);
        if (refFunctionOpen.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.ReputationShop);
        }
        else
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);
        }
    }

    /// <summary>
    /// Gated by the float-island building level rather than a feature row. It records with
    /// BuildingType.None, unlike the float-island view jumps, which record FloatIsland.
    /// </summary>
    public static void GotoUGCShop()
    {
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase _biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.FloatIsland);
        if (_biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo _buildingInfo = RefBuildingInfo.GetRefData(_biz.buildingData.buildingId);
            string strTips = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildingInfo.Name));
            GameMessage.TipsMessage(strTips, 200, 1);
            return;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
        GeneralShopBiz.OpenGeneraShop(ShopType.UGCShop);
    }

    /// <summary>
    /// Tower shop behind the Tower feature gate; closes only ItemAcquiringWayWin before opening.
    /// </summary>
    public static void GotoTowerShop()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Tower);
        if (refFunctionOpen.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.TowerShop);
        }
        else
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);
        }
    }


    /// <summary>
    /// Duelist shop behind the Duelist feature gate; closes only ItemAcquiringWayWin before
    /// opening.
    /// </summary>
    public static void GotoDuelistShop()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.Duelist);
        if (refFunctionOpen.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.DuelistShop);
        }
        else
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);
        }
    }

    /// <summary>
    /// Two checks: the GuildShop feature gate, then guild membership. A player without a guild gets
    /// the NotInGuild tip and no rollback entry.
    /// </summary>
    public static void GotoGuildShop()
    {
        var refFunctionOpen = RefFunctionOpen.GetRefData((int)FunctionOpen.GuildShop);
        if (refFunctionOpen.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpen.TeamLevelNeed)
        {
            var guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            if (guildModel.hasGuild)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
                GeneralShopBiz.OpenGeneraShop(ShopType.GuildShop);
            }
            else
            {
                string desc = GameMessage.GetLang("NotInGuild");
                GameMessage.TipsMessage(desc, 200, 1);
            }
        }
        else
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                refFunctionOpen.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200, 1);
        }
    }
    #endregion
}
