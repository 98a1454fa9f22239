/*
 * Holds one row of stage settings: level and cost limits, rewards, star conditions, map placement
 * and display data, per-role stat multipliers, dialogue indices, and a key lookup. The lookup logs
 * a missing ID and returns a new instance, which keeps the multiplier defaults of 1 but has null
 * lists and strings.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 挑战表
/// </summary>
public class RefChallenge : CatConfigDataBase<RefChallenge>
{
    [PrimaryKey]
    public int id;
    public int stageID;
    public int chapterId;
    public string chapterName;
    public int IDInChapter;
    public string name;
    public string description;
    public int lvMax;
    public int lvMin;
    public int reqChallenge;
    public int posChallenge;
    public int costActivity;
    public int enterTimes;
    public int powerLimit;
    public int teamExp;
    public int heroExp;
    public int Gold;
    public int timeLimit;
    public int rewardId;
    public int stageLv;
    /// <summary>
    /// Each of the three star ratings pairs a StageStarRatingType with a condition stored as a
    /// string.
    /// </summary>
    public StageStarRatingType Star_1_Type;
    public string Star_1_Condition;
    public StageStarRatingType Star_2_Type;
    public string Star_2_Condition;
    public StageStarRatingType Star_3_Type;
    public string Star_3_Condition;
    public string TipIconKey;

    public Vector3 ChallengePos;
    public Vector3 ChallengeRot;
    public float ScaleFactor;
    public string LockPrefabName;   // 未解锁状态
    public string UnlockPrefabName; // 解锁状态
    public string PassPrefabName;   // 已通关状态
    public string StarParentName;
    public int HeroId;
    public float HeroScaler;
    public Vector3 HeroRot;
    public Vector3 HeroPos;
    public float LineProgress;
    public float LineMoveTime;
    public Vector3 NamePos;
    public Vector3 NameRot;
    public float NameSize;
    public string StageEffect;
    public string BirthEffectName;
    public Vector3 EffectPos;
    public Vector3 BoxColliderSize;
    public string Fightmusicevent;
    public string stageObj;
    public ChapterLevelType challengeType;

    /// <summary>
    /// These multipliers, and the elite and boss sets below, start at 1, the neutral value for a
    /// multiplier. That holds for every new instance, including the fallback built by GetRefdata.
    /// </summary>
    public float phyAtkFix = 1f;                // 物理攻击修正系数(可以是UI中Fix_Ba)
    public float magAtkFix = 1f;                // 魔法攻击修正系数(可以是UI中Fix_Ba)
    public float phyDefFix = 1f;                // 物理防御修正系数(可以是UI中Fix_Df)
    public float magDefFix = 1f;                // 魔法防御修正系数(可以是UI中Fix_Df)
    public float hpFix = 1f;                    // hp修正系数(可以是UI中Fix_Hp)

    // elite
    public float elitePhyAtkFix = 1f;                // 物理攻击修正系数
    public float eliteMagAtkFix = 1f;
    public float elitePhyDefFix = 1f;                // 物理防御修正系数
    public float eliteMagDefFix = 1f;                // 魔法防御修正系数
    public float eliteHpFix = 1f;                    // hp修正系数

    // boss
    public float bossPhyAtkFix = 1f;                // 物理攻击修正系数
    public float bossMagAtkFix = 1f;
    public float bossPhyDefFix = 1f;                // 物理防御修正系数
    public float bossMagDefFix = 1f;                // 魔法防御修正系数
    public float bossHpFix = 1f;                    // hp修正系数

    /// <summary>
    /// Both lists are null on the fallback instance, so callers must check them before indexing.
    /// </summary>
    public List<int> DialogueIndex;
    public List<int> pseudorandomId;

    //通过ID取表格中的数据
     public static RefChallenge GetRefdata(int _id)
    {
        RefChallenge refData = null;
        refData = CatConfigDataBase<RefChallenge>.GetDataByKey(_id);
        // A missing ID is logged and replaced by a new default row, so the method never returns
        // null.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefChallenge doesn't exist key : {0}", _id));
            refData = new RefChallenge();
        }

        return refData;
    }
}
