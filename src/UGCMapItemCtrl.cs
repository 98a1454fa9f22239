/*
 * Moves a minimap marker to follow a bound actor, placing it by the actor's position relative to
 * the battle's attack stronghold, converted to minimap space with height zeroed. Update
 * repositions it each frame until the actor is gone or dead, then calls the destroy callback once.
 * While enabled it listens for captain changes and rebinds to the new actor when it tracks a
 * player.
 */
using UnityEngine;

public class UGCMapItemCtrl : MonoBehaviour
{
	private ActorInfo mBindActorInfo;
	private GameObject mGoAttack;
    private NewUGCBattleManager ugcBattleManager;

	private System.Action<UGCMapItemCtrl> mDestroyCallBack;
	
	/// <summary>
	/// Set once the death path has run so the callback fires a single time; InitCtrl clears it for
	/// reuse.
	/// </summary>
	private bool isDealDead;

    public void InitCtrl(ActorInfo actorInfo)
    {
        InitCtrl(actorInfo, null);
    }

    public void InitCtrl(ActorInfo actorInfo, System.Action<UGCMapItemCtrl> _callback)
    {
		mDestroyCallBack = _callback;
        // The battle manager is fetched once and kept, so a reused marker keeps the manager from
        // its first bind.
        if(ugcBattleManager == null)
        {
            ugcBattleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).BattleMgr as NewUGCBattleManager;
        }

        mBindActorInfo = actorInfo;

        // Position is set at bind time as well as in Update, so the marker is placed before its
        // first frame.
        Vector3 rawPos = actorInfo.Position - ugcBattleManager.attackStrongHold;
        Vector3 pos = CatMathUtil.ConvertUGCMapPointToMinMap(rawPos);
        pos.y = 0.0f;
        transform.localPosition = pos;

        isDealDead = false;
    }

	void OnEnable()
    {
		MsgSender.RegisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
    }

	void OnDisable()
    {
		MsgSender.UnregisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
    }

    void Update()
    {
		if (isDealDead)
		{
			return;
		}

		if (mBindActorInfo == null || mBindActorInfo.IsDead())
        {
			if (mDestroyCallBack != null)
            {
				mDestroyCallBack(this);
            }

			isDealDead = true;

			return; 
		}

        Vector3 rawPos = mBindActorInfo.Position - ugcBattleManager.attackStrongHold;
        Vector3 pos = CatMathUtil.ConvertUGCMapPointToMinMap(rawPos);
        pos.y = 0.0f;

		// 修正怪物离开小地图范围的bug
		if (pos.x<-36)
		{
			pos.x = -36;
		}
		else if (pos.x>340)
		{
			pos.x = 340;
		}

		transform.localPosition = pos;


    }

    void OnSwitchCaptain(params object[] _objs)
    {
        // Only a marker bound to a player actor follows the captain switch; the first message
        // argument must be an ActorInfo.
        if (mBindActorInfo == null || mBindActorInfo.ActorType != EActorType.Player)
        {
            return;
        }

        ActorInfo newActorInfo = (ActorInfo)_objs[0];
        mBindActorInfo = newActorInfo;
    }
}
