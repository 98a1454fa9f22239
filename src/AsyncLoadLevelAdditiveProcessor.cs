/*
 * Loads queued level assets one item per frame once a start delay has passed, skipping frames that
 * ran long. Callers push LevelAdditiveData entries and call StartLoad; from then on LateUpdate
 * dequeues one entry per frame and sends it to the asset or window manager that matches its Type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AsyncLoadLevelAdditiveProcessor : MonoBehaviour
{
	private Queue<LevelAdditiveData> levelAdditiveQueue = new Queue<LevelAdditiveData> ();
	private bool allowLoad;


	private float delTime;
	private long lastTicks;
	private long nowTicks;

	const int LEVELLOADREFERENCETIME_HIGHEND = 220000;
	const int LEVELLOADREFERENCETIME_LOWEND = 700000;

	/// <summary>
	/// Entries whose Name is null or empty are dropped here, so they are never loaded.
	/// </summary>
	public void PushLevelAdditive (LevelAdditiveData _data)
	{
		if (!string.IsNullOrEmpty (_data.Name)) {
			levelAdditiveQueue.Enqueue (_data);
		}
	}

	public void StartLoad (float _delayTime)
	{
		StartCoroutine (CO_DelayStartLoad (_delayTime));
	}

	void LateUpdate ()
	{
		if (!allowLoad)
			return;
		// DateTime ticks are 100 ns, so 220000 is 22 ms and 700000 is 70 ms; the first measured
		// frame starts from zero and is skipped wherever a threshold applies.
		nowTicks = System.DateTime.Now.Ticks;
		delTime = nowTicks - lastTicks;
		lastTicks = nowTicks;
		// For target frame rates from 31 to 59 no frame is skipped.
		if (Application.targetFrameRate > 59) {
			if (delTime > LEVELLOADREFERENCETIME_HIGHEND)
				return;
		} else if (Application.targetFrameRate < 31 && delTime > LEVELLOADREFERENCETIME_LOWEND) {
			return;
		}
		//preload
		if (levelAdditiveQueue.Count > 0) {
			LevelAdditiveData data = levelAdditiveQueue.Dequeue ();
			switch (data.Type) {
			case LevelAdditiveType.ActorModel:
				Singleton<LocalAssetMgr>.Instance.PreLoadActor (data.ID, false);
				break;
			case LevelAdditiveType.BattleAnimator:
				Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController (data.Name);
				break;			
			case LevelAdditiveType.Effect:
				Singleton<LocalAssetMgr>.Instance.PreLoadEffect (data.Name, 1);
				break;
			case LevelAdditiveType.Breakable:
				Singleton<LocalAssetMgr>.Instance.PreLoadBreakable ("Breakable_" + data.ID.ToString ());
				break;
			case LevelAdditiveType.Door:
				Singleton<LocalAssetMgr>.Instance.Load_SceneDoor (data.Name);
				break;
			case LevelAdditiveType.Window:
				Singleton<UIWindowController>.Instance.PreCreateWins (data.Name);
				break;
			}
		}
	}

	IEnumerator CO_DelayStartLoad (float _time)
	{
		yield return new WaitForSeconds (_time);
		allowLoad = true;
	}
}
