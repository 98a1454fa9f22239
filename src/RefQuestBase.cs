/*
 * Base quest config rows plus a lazily built map from each QuestType to the QuestContent values of
 * its rows. GetRefData returns null for an unknown id, and GetAllRefQuestBase copies the base
 * table's GetAll array into a new list.
 */
using System.Collections.Generic;

/// <summary>
/// 配置表-任务基础表
/// </summary>
public class RefQuestBase : CatConfigDataBase<RefQuestBase>
{
    [PrimaryKey]
    public int id;
    public QuestType questType;
    public QuestCategory category;
    public QuestContent questContent;
    public string questIcon;
    public string questName;
    public string questDes;

    private static Dictionary<QuestType, List<QuestContent>> typeContentDict;

    /// <summary>
    /// 据据id获取配置数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefQuestBase GetRefData(int _id)
    {
        RefQuestBase ret = null;

        ret = RefQuestBase.GetDataByKey(_id);

        return ret;
    }

    /// <summary>
    /// 获取全部任务基础数据
    /// </summary>
    /// <returns></returns>
    public static List<RefQuestBase> GetAllRefQuestBase()
    {
        List<RefQuestBase> ret = new List<RefQuestBase>(RefQuestBase.GetAll());
        return ret;
    }

    /// <summary>
    /// 获取不同类型任务的QuestContent集合
    /// </summary>
    /// <returns></returns>
    public static List<QuestContent> GetQuestContentList(QuestType _type)
    {
        if (RefQuestBase.typeContentDict == null)
        {
            RefQuestBase.typeContentDict = new Dictionary<QuestType, List<QuestContent>>();

            // The map is built once from all rows, in table order, and kept in a static field.
            List<RefQuestBase> all = RefQuestBase.GetAllRefQuestBase();
            RefQuestBase rf = null;

            for (int i = 0; i < all.Count; i++)
            {
                rf = all[i];
               
                if (!RefQuestBase.typeContentDict.ContainsKey(rf.questType))
                {
                    RefQuestBase.typeContentDict[rf.questType] = new List<QuestContent>();
                }

                // Duplicates are kept: two rows that share a type and content put that content in
                // the list twice.
                RefQuestBase.typeContentDict[rf.questType].Add(rf.questContent);
            }
        }


        // A type with no rows has no key and throws KeyNotFoundException. The cached list itself
        // is returned, so changes to it persist.
        return RefQuestBase.typeContentDict[_type];
    }
}
