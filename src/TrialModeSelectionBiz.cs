/*
 * Snapshots the trial model's client list at construction and forwards a chosen trial type to the
 * model as a difficulty query, narrowed to a byte and with no callback.
 */
using System.Collections.Generic;
using NetClient;

public class TrialModeSelectionBiz : CatBizBase
{
    public List<TrialClient> trialClientList = new List<TrialClient>();

    private ITrialModel trialModel;

    public TrialModeSelectionBiz()
    {
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        trialClientList = trialModel.GetTrialClientList();
    }

    public void OpenTrialMode(ETrialType _type)
    {
        trialModel.RequestTrialQueryDifficultyInfo((byte)_type, null);
    }
}
