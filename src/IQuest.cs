/*
 * Lists active and completed quest ids by type, reads progress by id, and returns achievement
 * points per QuestCategory.
 */
using System.Collections.Generic;

public interface IQuest
{
    List<int> GetQuestList(QuestType _type);
    List<int> GetCompletedList(QuestType _type);

    QuestProgress GetQuestProgress(int _id);

    int GetAchievementPoint(QuestCategory _category);
}
