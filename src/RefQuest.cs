/*
 * Quest config table plus views derived from all its rows. GetAllQuest lists every quest id. Two
 * lazy caches, achievement points per category and quest ids per QuestContent, are filled from
 * that list on first use and kept in static fields for later calls. GetQuestDescription and
 * GetQuestName turn a row's localized text key into display text, inserting fields chosen by its
 * QuestContent. Lookups here return null for an unknown id rather than a default row.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 配置表-任务表
/// </summary>
public class RefQuest : CatConfigDataBase<RefQuest>
{
    [PrimaryKey]
    public int id;
    public QuestType questType;
    public QuestCategory category;
    public int unlockLevel;
    public int preQuest;
    public int postQuest;
    public QuestContent questContent;
    /// <summary>
    /// GetQuestDescription reads only the first element: a challenge id for stage contents,
    /// otherwise the value placed in {1}.
    /// </summary>
    public List<int> requireId1;
    /// <summary>
    /// Only the first element is used, as the {0} value in MLBuildingLevel descriptions.
    /// </summary>
    public List<int> requireId2;
    /// <summary>
    /// Inserted as {0} in most descriptions.
    /// </summary>
    public int requireNum;
    public string questIcon;
    public string questName;
    public string questDes;
    public List<int> rewardId;
    public List<int> rewardNum;
    public int achievementPoint;
    public int achievementPriority;
    public int vitality;

    /// <summary>
    /// 是否隐藏去完成按钮
    /// </summary>
    public bool goBtnHide;

    /// <summary>
    /// 成就类别总积分
    /// </summary>
    private static Dictionary<QuestCategory, int> categoryAchievementPointDict;

    /// <summary>
    /// 不同QuestContent对应的任务Id集合
    /// </summary>
    private static Dictionary<QuestContent, List<int>> contentIdListDict;

    /// <summary>
    /// 据据id获取配置数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefQuest GetRefData(int _id)
    {
        // A missing id gives null with no log. GetQuestDescription and GetQuestName dereference
        // the result at once, so an unknown id there throws NullReferenceException.
        RefQuest ret = null;

        ret = RefQuest.GetDataByKey(_id);

        return ret;
    }

    /// <summary>
    /// 获得全部任务的ID集合
    /// </summary>
    /// <returns></returns>
    public static List<int> GetAllQuest()
    {
        // Returns a new list on each call, in the order of GetAll's array. The caches below
        // iterate it once while they are built.
        List<int> ret = new List<int>();
        RefQuest[] all = RefQuest.GetAll();

        for (int i = 0; i < all.Length; i++)
        {
            ret.Add(all[i].id);
        }

        return ret;
    }

    public static int GetAchievementPointByCategory(QuestCategory _category)
    {
        // Built on the first call and reused afterwards. Nothing in this class clears it, so the
        // totals reflect the rows loaded at that moment.
        if (RefQuest.categoryAchievementPointDict == null)
        {
            RefQuest.categoryAchievementPointDict = new Dictionary<QuestCategory, int>();

            List<int> allIdList = RefQuest.GetAllQuest();

            // All five categories start at zero, so the lookups below find a key even when a
            // category has no achievements.
            RefQuest.categoryAchievementPointDict[QuestCategory.battle] = 0;
            RefQuest.categoryAchievementPointDict[QuestCategory.explore] = 0;
            RefQuest.categoryAchievementPointDict[QuestCategory.hero] = 0;
            RefQuest.categoryAchievementPointDict[QuestCategory.equipment] = 0;
            RefQuest.categoryAchievementPointDict[QuestCategory.synthesis] = 0;

            RefQuest refQuest;

            for (int i = 0; i < allIdList.Count; i++)
            {
                refQuest = RefQuest.GetRefData(allIdList[i]);

                // Only achievement quests add points. For example, battle achievements worth 10
                // and 20 plus a non-achievement battle quest worth 5 give battle a total of 30.
                if (refQuest.questType != QuestType.achievement)
                {
                    continue;
                }

                // Categories outside these five add nothing.
                switch (refQuest.category)
                {
                    case QuestCategory.battle:
                        RefQuest.categoryAchievementPointDict[QuestCategory.battle] = RefQuest.categoryAchievementPointDict[QuestCategory.battle] + refQuest.achievementPoint;
                        break;

                    case QuestCategory.explore:
                        RefQuest.categoryAchievementPointDict[QuestCategory.explore] = RefQuest.categoryAchievementPointDict[QuestCategory.explore] + refQuest.achievementPoint;
                        break;

                    case QuestCategory.hero:
                        RefQuest.categoryAchievementPointDict[QuestCategory.hero] = RefQuest.categoryAchievementPointDict[QuestCategory.hero] + refQuest.achievementPoint;
                        break;

                    case QuestCategory.equipment:
                        RefQuest.categoryAchievementPointDict[QuestCategory.equipment] = RefQuest.categoryAchievementPointDict[QuestCategory.equipment] + refQuest.achievementPoint;
                        break;

                    case QuestCategory.synthesis:
                        RefQuest.categoryAchievementPointDict[QuestCategory.synthesis] = RefQuest.categoryAchievementPointDict[QuestCategory.synthesis] + refQuest.achievementPoint;
                        break;
                }
            }
        }

        // The all value is the sum of the five totals, for example 30+0+15+0+5 = 50; it is never
        // stored in the dictionary.
        if (_category == QuestCategory.all)
        {
            int ret = 0;
            ret += RefQuest.categoryAchievementPointDict[QuestCategory.battle];
            ret += RefQuest.categoryAchievementPointDict[QuestCategory.explore];
            ret += RefQuest.categoryAchievementPointDict[QuestCategory.hero];
            ret += RefQuest.categoryAchievementPointDict[QuestCategory.equipment];
            ret += RefQuest.categoryAchievementPointDict[QuestCategory.synthesis];

            return ret;
        }

        // Any category other than the five seeded ones and all has no key, so the indexer throws
        // KeyNotFoundException.
        return RefQuest.categoryAchievementPointDict[_category];
    }

    /// <summary>
    /// 获取不同QuestContent对应的任务Id集合
    /// </summary>
    /// <param name="_content"></param>
    /// <returns></returns>
    public static List<int> GetQuestListByContent(QuestContent _content)
    {
        // Grouped on the first call; each list keeps the order of GetAllQuest.
        if(RefQuest.contentIdListDict == null)
        {
            RefQuest.contentIdListDict = new Dictionary<QuestContent, List<int>>();

            RefQuest refQuest;

            List<int> questIdList = RefQuest.GetAllQuest();
            for(int i = 0; i < questIdList.Count; i++)
            {
                refQuest = RefQuest.GetRefData(questIdList[i]);
                

                // The list for a content is created when its first quest is met.
                if (!RefQuest.contentIdListDict.ContainsKey(refQuest.questContent))
                {
                    RefQuest.contentIdListDict[refQuest.questContent] = new List<int>();
                }

                RefQuest.contentIdListDict[refQuest.questContent].Add(questIdList[i]);
            }
        }

        // The cached list itself is returned, so a caller that modifies it changes what later
        // calls see.
        if (RefQuest.contentIdListDict.ContainsKey(_content))
        {
            return RefQuest.contentIdListDict[_content];
        }

        // Returns null, not an empty list, when no quest has this content.
        return null;
    }
    /// <summary>
    /// 根据Id获取任务描述
    /// </summary>
    /// <returns></returns>
    public static string GetQuestDescription(int _id)
    {
        string ret = string.Empty;

        string formatStr = string.Empty;
        string val1Des = string.Empty;
        string val2Des = string.Empty;

        RefQuest refQuestConfig = RefQuest.GetRefData(_id);
        // The localized description is a format string; which fields fill its placeholders depends
        // on questContent below.
        formatStr = GameMessage.GetLang(refQuestConfig.questDes);
        switch (refQuestConfig.questContent)
        {
            case QuestContent.MLNormalStage:
            case QuestContent.MLToughStage:
                // Stage quests put the localized name of the challenge whose id is requireId1[0]
                // into {0}. This branch has no try, so an exception from the lookup or the format
                // reaches the caller.
                val1Des = GameMessage.GetLang(RefChallenge.GetRefdata(refQuestConfig.requireId1[0]).name);
                ret = string.Format(formatStr, val1Des);
                break;
            case QuestContent.MLHeroLevel:
            case QuestContent.MLHeroTrain:
            case QuestContent.MLHeroSkill:
            case QuestContent.MLHeroStar:
            case QuestContent.MLHeroRune:
            case QuestContent.MLPutOnEquipment:
            case QuestContent.MLUpStarEquipment:
            case QuestContent.MLUnlockGlyphs:
            case QuestContent.MLUpgradeGlyphs:
            case QuestContent.AhHeroStar:
            case QuestContent.AhObtainEquipment:
            case QuestContent.MLHeroesRuneUp:
            case QuestContent.MLHeroesStar:
            case QuestContent.MLObtainEquipment:
            case QuestContent.MLObtainQualityGlyphs:
                // {0} is the required count and {1} the first requirement id. For example,
                // requireNum 5 and requireId1 [3] with "{0} at {1}" give "5 at 3". Both are read
                // before the try, so an empty or null requireId1 is not caught.
                val1Des = refQuestConfig.requireNum.ToString();
                val2Des = refQuestConfig.requireId1[0].ToString();
                try
                {
                    ret = string.Format(formatStr, val1Des, val2Des);
                }
                catch (Exception e)
                {
                    // A format error is logged with the quest id and ret stays empty, so the quest
                    // shows a blank description instead of failing.
                    CatDebugger.LogError(string.Format("任务Id:{0}", _id));
                    CatDebugger.LogError("任务描述配置异常:" + e);
                }
                break;
            case QuestContent.MLBuildingLevel:
                try
                {
                    // Building-level quests fill {0} from requireId2[0]. Here the index is inside
                    // the try, so an empty or null list is caught and logged as well.
                    ret = string.Format(formatStr, refQuestConfig.requireId2[0]);
                }
                catch (Exception e)
                {
                    CatDebugger.LogError(string.Format("任务Id:{0}", _id));
                    CatDebugger.LogError("任务描述配置异常:" + e);
                }
                break;
            default:
                try
                {
                    // Every other content fills {0} with requireNum; a format string without
                    // placeholders is returned unchanged.
                    ret = string.Format(formatStr, refQuestConfig.requireNum);
                }
                catch(Exception e)
                {
                    CatDebugger.LogError(string.Format("任务Id:{0}", _id));
                    CatDebugger.LogError("任务描述配置异常:" + e);
                }

                break;
        }

        return ret;
    }

    public static string GetQuestName(int _id)
    {
        string ret = string.Empty;

        string formatStr = string.Empty;
        string val1Des = string.Empty;

        RefQuest refQuestConfig = RefQuest.GetRefData(_id);
        // Names use a different content list from descriptions; only the contents listed here get
        // a number inserted.
        formatStr = GameMessage.GetLang(refQuestConfig.questName);
        switch (refQuestConfig.questContent)
        {
            case QuestContent.MLNormalStage:
            case QuestContent.MLToughStage:
            case QuestContent.MLHeroLevel:
            case QuestContent.MLBuildingLevel:
            case QuestContent.MLHeroSkill:
            case QuestContent.MLHeroStar:
            case QuestContent.MLUpStarEquipment:
            case QuestContent.MLHeroRuneUp:
            case QuestContent.MLHeroesRuneUp:
            case QuestContent.MLHeroesStar:
                // The number is the last three digits of the quest id; for example, id 102015
                // gives "15".
                val1Des = (refQuestConfig.id % 1000).ToString();
                
                try
                {
                    ret = string.Format(formatStr, val1Des);
                }
                catch (Exception e)
                {
                    CatDebugger.LogError(string.Format("任务Id:{0}", _id));
                    CatDebugger.LogError("任务描述配置异常:" + e);
                }
                break;
            default:
                try
                {
                    // Other contents show the localized name as it is, without formatting, so any
                    // braces in it stay literal.
                    ret = formatStr;
                }
                catch (Exception e)
                {
                    CatDebugger.LogError(string.Format("任务Id:{0}", _id));
                    CatDebugger.LogError("任务描述配置异常:" + e);
                }
                break;
        }

        return ret;
    }
}
