/*
 * Draws one random boss reward. The item slot and name always show, while the unlock notice and
 * its background appear only when the boss level is below the reward's level limit; for example,
 * level 4 against limit 5 shows the notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRandomRewardController : MonoBehaviour 
{
	public Text txtUnLock;
	public Text txtName;
	public ItemSlotCtrl itemCtrl;
	public GameObject goUnLockBg;
	
	public void DrawRandomReward(int _bossLevel, int _randonRewardId)
	{
		RefBossRandomRewardSet refData = RefBossRandomRewardSet.GetRefdata(_randonRewardId);

		
		if(_bossLevel >= refData.bossLevelLimit)
		{
			txtUnLock.gameObject.SetActive(false);
			goUnLockBg.SetActive(false);
		}
		else
		{
			txtUnLock.gameObject.SetActive(true);
			goUnLockBg.SetActive(true);
			txtUnLock.text = GameMessage.GetLang("BossRandomRewardUnlock", refData.bossLevelLimit);
		}
		
		RefUniformItem uniformRefItem = RefUniformItem.GetRefdata(refData.itemId);
		txtName.text = GameMessage.GetLang(uniformRefItem.Name);
		itemCtrl.Init(refData.itemId, refData.count, true);
	}
}
