/*
 * Animation swap config for a skill: names to replace with their new names, an effect and animator
 * object, start, hit and end clips, a duration, and whether attacking is allowed. GetRefData logs
 * a miss and returns a default instance.
 */
using System.Collections.Generic;

public class RefSkillChangeAnim : CatConfigDataBase<RefSkillChangeAnim>
{
    [PrimaryKey]
    public int id;
    public List<string> toReplacedName;
    public List<string> newName;
    public string effectName;//施加到目标身上的特效
    public string animatorGoName;
    public string startAnimName;
    public string hitAnimName;
    public string endAnimName;
    public float duration;//时长
    public bool canAttack;  //变化过程中是否能攻击

    public static RefSkillChangeAnim GetRefData(int _id)
    {
        RefSkillChangeAnim ret = null;
        ret = RefSkillChangeAnim.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSkillChangeAnim doesn't exist key : {0}", _id));
            ret = new RefSkillChangeAnim();
        }

        return ret;
    }
}
