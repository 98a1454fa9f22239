/*
 * Maps a level key to the requirements that open each skill slot, with a single-row lookup that
 * logs a miss and returns a blank row, and a call that returns every row.
 */
using LitJson;

public class RefSkillUnlock : CatConfigDataBase<RefSkillUnlock>
{
	[PrimaryKey]
	public int Level;//等级

	public int MobaNeed1;//第一格摩拜道具需求

	public int MobaNeed2;//第二格摩拜道具需求

	public int RageNeed1;//第一格怒气技能第一阶段开放需求

	public int RageNeed2;//第二格怒气技能第一阶段开放需求

	public int RageNeed3;//第三格怒气技能第一个阶段开发需求

	public int SpecialSkillNeed;//战甲位技能开放需求等级

	public int TeamSkillNeed;//战队技能开放需求等级


	public RefSkillUnlock()
	{ }

	public static  RefSkillUnlock GetRefData(int _id)
	{
		RefSkillUnlock _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefSkillUnlock doesn't exist key : {0}", _id));
			// The blank row leaves every requirement at 0.
			_result = new RefSkillUnlock();
		}
		return _result;
	}

	public static RefSkillUnlock[] GetAllSkillUnlockInfo()
	{
		return GetAll();
	}
}
