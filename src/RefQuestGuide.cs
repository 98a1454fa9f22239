/// <summary>
/// 配置表-任务目标指引表
/// </summary>
public class RefQuestGuide : CatConfigDataBase<RefQuestGuide>
{
    [PrimaryKey]
    public int id;
    public QuestContent questContent;

    /// <summary>
    /// 据据id获取配置数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefQuestGuide GetRefData(int _id)
    {
        RefQuestGuide ret = null;

        // A missing key returns null without logging.
        ret = RefQuestGuide.GetDataByKey(_id);

        return ret;
    }
}
