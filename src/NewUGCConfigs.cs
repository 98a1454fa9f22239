using UnityEngine;

/// <summary>
/// Battle timing and range settings for the UGC mode, edited as an asset.
/// </summary>
public class NewUGCConfigs : ScriptableObject
{
    /// <summary>
    /// The three round fields split the total battle time into thirds, per their comments.
    /// </summary>
    public int roundPerSecond_3; //战斗总时间1/3
    public int roundPerSecond_2; //战斗总时间2/3
    public int roundPerSecond_1; //战斗总时间
    public int limitTime;       //战斗总时间
    public int standByTime;     //准备时间
    public int stationHeroAlertRange;   //守塔英雄警戒区域
    public int heroSwitchCoundDown;     //AI切换英雄时间
    public float springRecoverInterval;     //回血间隔
    public float springRecoverPercnet;      //回血比例
    public float springRecoverChkRange;     //回血离大本营的最小距离
    public float returnHomeTime;    //跟随英雄回家的对话持续时间
    public float returnHomeCD;  //每次触发跟随英雄回家的的时间间隔
    public int refreshArmsRound;    //每多少轮问候一次玩家
    public float amrsAlertRange;    //开始攻击时的警戒范围, 对话区域
}
