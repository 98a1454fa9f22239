/*
 * Gets the trial model from the persistent manager and keeps a copy of its current trial data
 * list, taken at construction. Later rebuilds of the model's list do not reach dataList.
 */
using System.Collections.Generic;

public class TrialBiz : CatBizBase
{
	private ITrialModel trialModel;
	public List<TrialData> dataList = new List<TrialData>();

	public TrialBiz()
	{
		this.trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
		this.dataList = this.trialModel.GetCurTrialdataList();
	}

	protected override void OnAfterReconnected()
	{
		base.OnAfterReconnected();
	}

	public void SetCurTrialId(int _id)
	{
	}
}
