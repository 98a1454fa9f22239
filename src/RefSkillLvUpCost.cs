/*
 * Holds skill level-up costs and finds one by skill type and current level, packing both into one
 * integer key; a miss is logged and answered with a blank row.
 */
using System.Collections.Generic;
using LitJson;

public class RefSkillLvUpCost : CatConfigDataBase<RefSkillLvUpCost> {

    [PrimaryKey]
    public int uid;//uid

    //查询关键字 skillTypeId＊1000 + skillLv
    public int skillTypeId;//技能类型ID

    public int skillLv;//当前技能等级

    public List<int> costId;//消耗的道具ID

    public List<int> costNum;//消耗的道具数量

    public RefSkillLvUpCost()
	{ }

    public static RefSkillLvUpCost GetRefData(int _skillTypeId, int _skillLv)
	{
        // Example: type 12 at level 3 gives 12003; a level of 1000 or more carries into the next
        // type's range.
        int utype = _skillTypeId * 1000 + _skillLv;
		RefSkillLvUpCost _result = null;
        _result = GetDataByKey(utype);
		if (_result == null)
		{
            CatDebugger.LogError(string.Format("RefSkillLvUpCost doesn't exist key : {0}", utype));
            _result = new RefSkillLvUpCost();
		}
		return _result;
	}
}
