/// <summary>
/// Holds one skill's activity and completion flags, a reached flag, the skill and instance ids, and
/// the cast position and rotation; Clear zeroes every field so the object can be reused.
/// </summary>
public class NetNoumenon2assistCmd
{
    public bool IsActivity;             //进入Action状态
    public bool ExecuteFlag;            //Action状态执行完毕
    public bool IsReach;                //是否已经到达目标点
    public uint SkillId;                //技能ID
    public uint SkillInstId;            //技能实例ID

    public UnityEngine.Vector2 CastPosV2;        //Noumenon发技能时的位置
    public float CastRot;               //Noumenon发技能时的旋转

	public void Clear()
    {
        IsActivity      = false;
        ExecuteFlag     = false;
        IsReach         = false;
        SkillId         = 0;
        SkillInstId     = 0;
        CastPosV2    = UnityEngine.Vector2.zero;
        CastRot         = 0;
    }
}
