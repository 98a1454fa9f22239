/// <summary>
/// Holds the activity and completion flags plus the skill and instance ids for one skill; Clear
/// resets all four fields.
/// </summary>
public class NetAssist2noumenonCmd
{
    public bool IsActivity;             //进入Action状态
    public bool ExecuteFlag;            //Action状态执行完毕
    public uint SkillId;                //技能ID
    public uint SkillInstId;            //技能实例ID

	public void Clear()
    {
        IsActivity  = false;
        ExecuteFlag = false;
        SkillId     = 0;
        SkillInstId = 0;
    }
}
