/*
 * Effect placement rows keyed by Id: effect name, position name, offset vector, and whether to
 * parent the effect. GetRefData logs a miss and returns an instance with null names and a zero
 * offset.
 */
using UnityEngine;

public class RefSkillEffect : CatConfigDataBase<RefSkillEffect>
{
    [PrimaryKey]
    public int Id;
    public string EffectName;
    public string EffectPostion;
    public Vector3 EffectOffset;
    public bool SetParent;

    public static RefSkillEffect GetRefData(int _id)
    {
        RefSkillEffect ret = null;
        ret = RefSkillEffect.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSkillEffect doesn't exist key : {0}", _id));
            ret = new RefSkillEffect();
        }

        return ret;
    }
}
