/*
 * Holds one operations activity task row, loaded and keyed by id through CatConfigDataBase.
 * GetRefData fetches a row by id and logs an error when it is absent. GetTaskDes builds the task's
 * display text by passing activityDes to GameMessage.GetLang. Which arguments go with it depends
 * on activityType: requireNum, requireId1, or a localized label chosen from requireId1.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 运营活动配表
/// </summary>
public class RefActivityOpenService : CatConfigDataBase<RefActivityOpenService>
{
    /// <summary>
    /// id
    /// </summary>
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 大活动类型
    /// </summary>
    public int tab;
    /// <summary>
    /// 活动标签
    /// </summary>
    public OpenServiceActivityTaskType activityType;
    /// <summary>
    /// 需求数量
    /// </summary>
    public int requireNum;
    /// <summary>
    /// 活动名字
    /// </summary>
    public string activityName;
    /// <summary>
    /// 活动阐述
    /// </summary>
    public string activityDes;
    /// <summary>
    /// 任务goal1
    /// </summary>
    public int requireId1;
    /// <summary>
    /// 任务奖励物品id
    /// </summary>
    public List<int> rewardId = new List<int>();
    /// <summary>
    /// 任务奖励物品数量
    /// </summary>
    public List<int> rewardNum = new List<int>();

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefActivityOpenService()
    {
    }

    /// <summary>
    /// Returns null rather than a placeholder when the id is missing, so callers must null-check
    /// before reading fields or calling GetTaskDes.
    /// </summary>
    public static RefActivityOpenService GetRefData(int id)
    {

        RefActivityOpenService data = null;
        data = CatConfigDataBase<RefActivityOpenService>.GetDataByKey(id);

        if (data == null)
        {
            Debug.LogError(string.Format("RefActivityOpenService doesn't exist key : {0}", id));
        }

        return data;
    }


    /// <summary>
    /// The text stays empty for any activityType not listed in the switch. It also stays empty for
    /// the quality and duel cases when requireId1 is outside the values they test.
    /// </summary>
    public string GetTaskDes()
    {
        string text = string.Empty;
        switch (this.activityType)
        {
            case OpenServiceActivityTaskType.EquipUp:
            case OpenServiceActivityTaskType.HeroBreak:
            case OpenServiceActivityTaskType.EquipRefine:
            case OpenServiceActivityTaskType.HeroRuneLevel:
            case OpenServiceActivityTaskType.BuildingLevel:
            case OpenServiceActivityTaskType.UgcCard:
            case OpenServiceActivityTaskType.UgcTrap:
			case OpenServiceActivityTaskType.EquipStarUp:
            case OpenServiceActivityTaskType.HeroStar:
                // These types pass two arguments in a fixed order: requireNum first, then
                // requireId1.
                text = GameMessage.GetLang(activityDes, requireNum,requireId1);
                break;
            case OpenServiceActivityTaskType.NormalLevelStar:
            case OpenServiceActivityTaskType.ToughLevel:
            case OpenServiceActivityTaskType.Power:
            case OpenServiceActivityTaskType.Trial:
            case OpenServiceActivityTaskType.Tower:
            case OpenServiceActivityTaskType.Boss:
            case OpenServiceActivityTaskType.StationHeroNum:
			case OpenServiceActivityTaskType.UgcPoint:
            case OpenServiceActivityTaskType.TeamLevel:
                // Only requireNum is passed; requireId1 is ignored for these types.
                text = GameMessage.GetLang(activityDes, requireNum);
                break;
            case OpenServiceActivityTaskType.ArenaGrade:
                // requireId1 selects a grading key. For example, requireId1 = 3 looks up
                // "Grading_3", and that localized text becomes the only argument.
                text = GameMessage.GetLang(activityDes,  GameMessage.GetLang(string.Format("Grading_{0}",requireId1)));
                break;
            case OpenServiceActivityTaskType.UniqueWeapon:
                // requireId1 picks a quality label from 2 through 5. For example, requireId1 = 4
                // passes requireNum and the localized "PurpleQuality"; any other value leaves the
                // text empty.
                if (requireId1 == 2)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("GreenQuality"));
                }
                else if (requireId1 == 3)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("BlueQuality"));
                }
                else if (requireId1 == 4)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("PurpleQuality"));
                }
                else if (requireId1 == 5)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("OrangeQuality"));
                }
                break;
            case OpenServiceActivityTaskType.ObtainPyx:
            case OpenServiceActivityTaskType.EquipCompound:
                // Same pattern shifted up by one: the accepted values are 3 through 6. A value of
                // 2 yields empty text here, while 6 maps to "RedQuality".
                if (requireId1 == 3)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("BlueQuality"));
                }
                else if (requireId1 == 4)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("PurpleQuality"));
                }
                else if (requireId1 == 5)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("OrangeQuality"));
                }
                else if (requireId1 == 6)
                {
                    text = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("RedQuality"));
                }
                break;
            case OpenServiceActivityTaskType.DuelWin:
                // requireId1 values 1 to 5 map to the localized duelist_001 to duelist_005, which
                // is the only argument; requireNum is not passed.
                if (requireId1 == 1)
                {
                    text = GameMessage.GetLang(activityDes, GameMessage.GetLang("duelist_001"));
                }
                else if (requireId1 == 2)
                {
                    text = GameMessage.GetLang(activityDes, GameMessage.GetLang("duelist_002"));
                }
                else if (requireId1 == 3)
                {
                    text = GameMessage.GetLang(activityDes, GameMessage.GetLang("duelist_003"));
                }
                else if (requireId1 == 4)
                {
                    text = GameMessage.GetLang(activityDes, GameMessage.GetLang("duelist_004"));
                }
                else if (requireId1 == 5)
                {
                    text = GameMessage.GetLang(activityDes, GameMessage.GetLang("duelist_005"));
                }
                break;
            case OpenServiceActivityTaskType.ArenaRank:
                // requireId1 is passed as the raw number, without localization, as the only
                // argument.
                text = GameMessage.GetLang(activityDes, requireId1);
                break;
        }
        return text;
    }
}
