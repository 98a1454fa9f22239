/// <summary>
/// 抢夺战斗model
/// </summary>
public class RobBattleModel
{
    //玩家
    public RobPlayerModel hero;
    //敌人
    public RobPlayerModel enemy;
    //结果
    private bool isWin;
    /// <summary>
    /// Read by RobBattleWin.PlayAction to decide which side gets the attack clip.
    /// </summary>
    public bool IsWin 
    {
        get { return isWin; }
        set { isWin = value; }
    }
    /// <summary>
    /// Plain data for one side of a battle, with every field set through its property.
    /// </summary>
    public class RobPlayerModel
    {
        //玩家武器id
        private int actorId;
        //玩家等级
        private int level;

        //玩家战力
        private int battleValue;

        //玩家技能
        private int skillId;
        //是否是远程
        private bool isLongRange;

        //玩家名字
        private string name;

        /// <summary>
        /// 玩家武器id
        /// </summary>
        public int GetActorId {
            // RobBattleWin uses this id for RefActor, RefRobBattleData and the exhibition
            // controller path.
            get
            {
                return actorId;
            }
            set
            {
                actorId = value;
            }
        }
        /// <summary>
        /// 玩家等级
        /// </summary>
        public int GetLevel 
        {
            // Level and battle value are shown as plain numbers in RobBattleWin's info panel.
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        } 
        /// <summary>
        /// 玩家战力
        /// </summary>
        public int GetBattleValue 
        {
            get
            {
                return battleValue;
            }
            set
            {
                battleValue = value;
            }
        }
        /// <summary>
        /// 玩家技能
        /// </summary>
        public int GetSkillId
        {
            // Passed to Load_HitEventInfo when this side wins with a long-range attack, to count
            // its hit entries.
            get
            {
                return skillId;
            }
            set
            {
                skillId = value;
            }
        }
      /// <summary>
      /// 长短程
      /// </summary>
        public bool IsLongRange 
        {
            // Only checked for the winning side in RobBattleWin.PlayAction.
            get
            {
                return isLongRange;
            }
            set
            {
                isLongRange = value;
            }
        }
        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string GetName 
        {
            // RobBattleWin calls ToString on this value, so it has to be set before the panel is
            // filled.
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }

}
