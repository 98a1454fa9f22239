/*
 * A singleton that holds the current dungeon type and difficulty choices and derives values from
 * them: standalone or online play, the stage's completion type and whether team skills are
 * allowed. Stage lookups go through StageMgr and give None or null when the current stage is not a
 * DungeonStage. Init and Clear call register and unregister methods whose bodies are empty.
 */
using UnityEngine;

public class DungeonMgr : Singleton<DungeonMgr> {
    /// <summary>
    /// Stays LevelChallenge until a caller sets EDungeonType.
    /// </summary>
    private EDungeonType eDugeonType = EDungeonType.LevelChallenge;
    public EDungeonType EDungeonType
    {
        get { return eDugeonType; }
        set { eDugeonType = value; }
    }
    public NormalOrElite LastChallengeDifficulty;
    public NormalOrElite LastChallengeDifficulty_2;
    public NormalOrElite ChallengeDifficulty = NormalOrElite.Normal;
    public GameplayType CurrentGameplayType
    {
        get
        {
            // Any type not listed below leaves this as None.
            var gameplayType = GameplayType.None;
            switch(this.EDungeonType)
            {
                case EDungeonType.LevelChallenge:
                case EDungeonType.AsyncBattle:
                case EDungeonType.UGCMode:
				case EDungeonType.Tower:
				case EDungeonType.Trial:
                case EDungeonType.Novice:
                case EDungeonType.NewHero:
                    gameplayType = GameplayType.Standalone;
                    break;

                case EDungeonType.Duelist:
                case EDungeonType.N_3V3:
                case EDungeonType.N_PVE:
                case EDungeonType.BossInvade:
                    gameplayType = GameplayType.Online;
                    break;
            }
            return gameplayType;
        }
    }

    public CompleteType CurrenCompleteType {
        get {
            if (Singleton<StageMgr>.Instance.Stage != null &&
                Singleton<StageMgr>.Instance.Stage is DungeonStage) {
                // Reads the static stageData rather than the current stage instance.
                return DungeonStage.stageData.completeType;
            }
            return CompleteType.None;
        }
    }
    
    public bool TeamSkillAllowable
    {
        get
        {
            // For example, a Tower dungeon after guide step battle_1_6_1 is finished returns true,
            // while any online type returns false.
            if (this.CurrentGameplayType == GameplayType.Online || 
                this.EDungeonType == EDungeonType.UGCMode || 
                Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.battle_1_6_1) == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    public void Init()
    {
        this.RegisterMsg();
    }

    public void Clear()
    {
        this.UnregisterMsg();
    }

    public void RegisterMsg()
    {
        
    }

    public void UnregisterMsg()
    {
        
    }
    public DungeonStage GetCurrentDungeonStage() {
        
        if (Singleton<StageMgr>.Instance.Stage != null && Singleton<StageMgr>.Instance.Stage is DungeonStage) {
            return Singleton<StageMgr>.Instance.Stage as DungeonStage;
        }
        return null;
    }
}
