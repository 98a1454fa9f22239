/*
 * Runs short camera and time effects as named coroutines on this singleton: time-scale slowdowns,
 * radial blur fades, shake clips, zoom offsets and temporary watch targets. Each DO_ entry stops
 * the running coroutine of its kind before starting a new one, so a new request replaces the old
 * one instead of stacking. Time slows write CatGame.CurrentTimeScale and finish at
 * CatGame.CachedTimeScale, while the other effects work on parts reached through
 * OrbitFollowCameraCtrl.Instance. Zoom and watch share backupDistance, so a stop or a new watch
 * can restore the camera distance an interrupted offset left behind.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SkillSystem;
public class PostEffect : SingletonMonoBehaviour<PostEffect>
{
	/////Posteffect变量定义///////////////////////////
	private class TimeSlowData
	{
		public float duration, amount;
		public float duration2, duration3;
		public TimeSlowData(float _duration, float _duration2, float _duration3, float _amount)
		{
			duration = _duration;
			amount = _amount;
			duration2 = _duration2;
			duration3 = _duration3;
		}

		public TimeSlowData(float _duration, float _amount)
		{
			duration = _duration;
			amount = _amount;
		}
	}
	private class RadialBlurData
	{
		public float duration, amount;
		public RadialBlurData(float _duration, float _amount)
		{
			duration = _duration;
			amount = _amount;
		}
	}
	/// <summary>
	/// Null when no OrbitFollowCameraCtrl exists, so every user checks it first.
	/// </summary>
	CC_RadialBlur RadialBlur
	{
		get
		{
			if (OrbitFollowCameraCtrl.Instance != null)
				return OrbitFollowCameraCtrl.Instance.radialBlur;
			return null;
		}
	}
	/// <summary>
	/// Also null while the camera is disabled, which makes shake requests and StopCameraShake do
	/// nothing then.
	/// </summary>
	public Animation ShakeAnimation
	{
		get
		{
			if (OrbitFollowCameraCtrl.Instance != null && OrbitFollowCameraCtrl.Instance.cam.enabled)
				return OrbitFollowCameraCtrl.Instance.shakeAnimation;
			return null;
		}
	}
	public AnimationClip[] cameraShakeClip;
	private class CameraZoomData
	{
		public float speed, distance, duration;
		public CameraZoomData(float _speed, float _distance, float _duration)
		{
			speed = _speed;
			distance = _distance;
			duration = _duration;
		}
	}
	private class CameraWathData
	{
		public Transform Target;
		public float Duraton;
		public bool LookFollow;
		public float KeepDistance;

		public CameraWathData(Transform tf, float duration, bool lookfollow, float keepDistance)
		{
			Target = tf;
			Duraton = duration;
			LookFollow = lookfollow;
			KeepDistance = keepDistance;
		}
	}

	[System.NonSerialized]
	public bool CameraZooming;
	/// <summary>
	/// -1 means no zoom or watch offset is active; a positive value is the distance to restore.
	/// </summary>
	private float backupDistance = -1f;
	void Start()
	{
		if (RadialBlur)
		{
			RadialBlur.enabled = false;
		}
	}

	void OnDisable()
	{
		StopTimeSlow();
		StopRadialBlur();
		StopCameraShake();
		StopCameraZoom();
	}

	//////// TimeSlow start//////////////////
	public void DO_TimeSlow(float _duration, float _amount)
	{
		// Once the stage has flagged its last hit, requests are ignored; this returns before
		// StopCoroutine, so a slow already running keeps going.
		if ((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null)&& Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd)
		{
			return;
		}

		TimeSlowData data = new TimeSlowData(_duration, _amount);

		// The string overload of StopCoroutine only stops coroutines started by the same string,
		// which is why both calls name "CO_TimeSlow".
		StopCoroutine("CO_TimeSlow");
		StartCoroutine("CO_TimeSlow", data);
	}

	public void DO_TimeSlow(float _duration, float _amount, float _duration2, float _duration3)
	{
		if ((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null) && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd)
		{
			return;
		}
		TimeSlowData data = new TimeSlowData(_duration, _duration2, _duration3, _amount);
		StopCoroutine("CO_TimeSlow");
		StartCoroutine("CO_TimeSlow", data);
	}

	public void StopTimeSlow()
	{
		StopCoroutine("CO_TimeSlow");

		CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
	}
	// TimeSlow end//////////////////

	// RadialBlur start //////////////////
	public void DO_RadialBlur(float _duration, float _amount)
	{
		// Blur runs only at High quality.
		if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() != QualityLevel.High)
		{
			return;
		}
		if ((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null)&& Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd)
		{
			return;
		}
		RadialBlurData data = new RadialBlurData(_duration, _amount);

		StopCoroutine("CO_RadialBlur");
		StartCoroutine("CO_RadialBlur", data);
	}

	public void StopRadialBlur()
	{
		if (RadialBlur == null) return;
		StopCoroutine("CO_RadialBlur");

		// Clearing amount makes the next CO_RadialBlur start from the requested value rather than
		// a leftover one.
		RadialBlur.amount = 0;
		RadialBlur.enabled = false;
	}
	// RadialBlur end//////////////////

	///// Camera shake start
	public void DO_CameraShake(string _clipName)
	{
		StopCameraShake();
		// CO_CameraShake never yields a frame, so the clip starts within this call.
		StartCoroutine(CO_CameraShake(_clipName));
	}

	public void StopCameraShake()
	{
		if (ShakeAnimation != null)
		{
			ShakeAnimation.Stop();
		}
	}
	///// Camera shake end////////


	public void DO_CameraZoom(float _speed, float _distance, float _duration)
	{
		CameraZoomData data = new CameraZoomData(_speed, _distance, _duration);

		// Restoring backupDistance first stops a back-to-back zoom from saving an already zoomed
		// distance as its base.
		StopCameraZoom();
		StartCoroutine("CO_CameraZoom", data);
	}

	public void DO_CameraWatch(Transform _tf, float _duration, bool _follow, float keepDistance)
	{
		if (SingletonMonoBehaviour<PostEffect>.Instance)
		{
			if (OrbitFollowCameraCtrl.Instance == null)
				return;
			CameraWathData data = new CameraWathData(_tf, _duration, _follow,keepDistance);
			StopCoroutine("CO_CameraWatch");
			// Same restore as StopCameraZoom, so a watch cut short does not leave its KeepDistance
			// offset in place as the new base.
			if(backupDistance>0)
				OrbitFollowCameraCtrl.Instance.destDistance = backupDistance;
			StartCoroutine("CO_CameraWatch", data);
		}
	}

	public void StopCameraZoom()
	{
		if (OrbitFollowCameraCtrl.Instance == null) return;
		StopCoroutine("CO_CameraZoom");
		if (backupDistance > 0)
			OrbitFollowCameraCtrl.Instance.destDistance = backupDistance;
		CameraZooming = false;
	}


	////////////////TimeSlow Coroutine////////////
	IEnumerator CO_TimeSlow(TimeSlowData _data)
	{
		float duration = _data.duration, amount = _data.amount;
		float duration2 = _data.duration2, duration3 = _data.duration3;
		// Three-phase mode with times measured from the start: ramp until duration, hold until
		// duration2, ramp back until duration3. Example: cached 1, amount 0.3, durations
		// 0.2/1.0/1.5 give speed 0.7/0.2 = 3.5 and speed2 0.7/0.5 = 1.4 per second.
		if (duration2 > 0 && duration3 > 0)
		{
			if (duration < 0.00001f)
			{
				yield break;
			}

			amount = Mathf.Clamp01(amount);
			float speed = Mathf.Abs(amount - CatGame.CachedTimeScale) / duration;
			float speed2 = Mathf.Abs(amount - CatGame.CachedTimeScale) / (duration3 - duration2);
			float time = 0;
			if (amount < CatGame.CachedTimeScale)
			{
				while (time < duration)
				{
					time += Time.deltaTime;
					// Ramps stay clamped to 0.1–1.0, while the hold phase writes amount directly.
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale - speed * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
				while (time < duration2 && time > duration)
				{
					time += Time.deltaTime;
					CatGame.CurrentTimeScale = amount;
					yield return null;
				}
				while (time < duration3 && time > duration2)
				{
					time += Time.deltaTime;
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale + speed2 * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
			}
			else 
			{
				while (time < duration)
				{
					time += Time.deltaTime;
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale + speed * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
				while (time < duration2 && time > duration)
				{
					time += Time.deltaTime;
					CatGame.CurrentTimeScale = amount;
					yield return null;
				}
				while (time < duration3 && time > duration2)
				{
					time += Time.deltaTime;
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale - speed2 * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
				
			}
			
			// Snaps to the cached scale so any ramp rounding is removed.
			CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
		}
		else
		{
			if (duration < 0.00001f)
			{
				yield break;
			}

			amount = Mathf.Clamp01(amount);
			// Simple mode: drop at once to amount, but only if it is lower than the current scale,
			// then ease back over duration. Example: current and cached 1, amount 0.25, duration
			// 0.5 give speed 1.5 per second, so the scale is back near 1 after about 0.5 s.
			CatGame.CurrentTimeScale = (amount < CatGame.CurrentTimeScale) ? amount : CatGame.CurrentTimeScale;
			float speed = Mathf.Abs(CatGame.CurrentTimeScale - CatGame.CachedTimeScale) / duration;
			if (CatGame.CurrentTimeScale < CatGame.CachedTimeScale)
			{
				while (CatGame.CurrentTimeScale < CatGame.CachedTimeScale)
				{
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale + speed * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
			}
			else
			{
				while (CatGame.CurrentTimeScale > CatGame.CachedTimeScale)
				{
					CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale - speed * Time.deltaTime, 0.1f, 1.0f);
					yield return null;
				}
			}
			CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
		}
	}

	////////////////RadialBlur Coroutine////////////
	IEnumerator CO_RadialBlur(RadialBlurData _data)
	{
		float duration = _data.duration, amount = _data.amount;

		if (duration < 0.00001f)
		{
			yield break;
		}

		if (RadialBlur == null)
		{
			CatDebugger.LogWarning("radialBlur component no exist!");
			yield break;
		}

		RadialBlur.enabled = true;
		amount = Mathf.Clamp01(amount);
		// Keeps the larger of the request and the blur still fading, so an overlapping weaker
		// request does not cut an active blur. Example: 0.6 over 0.3 s fades 2 per second.
		RadialBlur.amount = (amount > RadialBlur.amount) ? amount : RadialBlur.amount;
		float speed = RadialBlur.amount / duration;
		do
		{
			RadialBlur.amount -= speed * Time.deltaTime;
			yield return null;
		} while (RadialBlur.amount > 0.00001f);
		RadialBlur.amount = 0;
		RadialBlur.enabled = false;
	}

	IEnumerator CO_CameraShake(string _cameraShakeClipName)
	{
		if (ShakeAnimation == null)
		{
			CatDebugger.LogWarning("Animation compoent no exist!");
			yield break;
		}
		string clipName = _cameraShakeClipName;
		// The clip is found by name in cameraShakeClip, and a name with no match plays nothing. A
		// clip already playing is stopped so Play restarts it from the beginning.
		if (clipName != string.Empty)
		{
			for (int i = 0; i < cameraShakeClip.Length; i++)
			{
				if (cameraShakeClip[i].name.Equals(clipName))
				{
					ShakeAnimation.AddClip(cameraShakeClip[i], clipName);
					if (ShakeAnimation.IsPlaying(clipName))
					{
						ShakeAnimation.Stop(clipName);
					}
					ShakeAnimation.Play(clipName);
					yield break;
				}
			}
		}
	}

	IEnumerator CO_CameraZoom(CameraZoomData _data)
	{
		float cameraZoomSpeed = _data.speed;
		float cameraZoomDistance = _data.distance;
		float cameraZoomDuration = _data.duration;

		// A speed that is zero or negative cancels the zoom. Distance may be negative to zoom in,
		// hence Abs. Example: distance -2 at speed 4 gives 0.5 s of damping.
		if (cameraZoomSpeed < 0.00001f)
		{
			yield break;
		}
		float zoomDuration = cameraZoomDistance / cameraZoomSpeed;
		// Recorded in backupDistance as well, so StopCameraZoom can restore it if this coroutine
		// is stopped early.
		float savedDistance = backupDistance = OrbitFollowCameraCtrl.Instance.destDistance;

		OrbitFollowCameraCtrl.Instance.zoomDampingDuration = Mathf.Abs(zoomDuration);
		OrbitFollowCameraCtrl.Instance.destDistance += cameraZoomDistance;
		// CameraZooming turns true only one frame after the distance change.
		yield return null;
		CameraZooming = true;
		yield return new WaitForSeconds(cameraZoomDuration);
		// Restores the saved distance and marks no offset pending.
		OrbitFollowCameraCtrl.Instance.destDistance = savedDistance;
		backupDistance = -1f;
		CameraZooming = false;
	}
	IEnumerator CO_CameraWatch(CameraWathData data)
	{

		// Switches the follow target and applies it before offsetting the distance, which is saved
		// the same way as in CO_CameraZoom.
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(data.Target,data.LookFollow);
		OrbitFollowCameraCtrl.Instance.Apply();
		float savedDistance = backupDistance = OrbitFollowCameraCtrl.Instance.destDistance;
		OrbitFollowCameraCtrl.Instance.destDistance += data.KeepDistance;
		yield return new WaitForSeconds(data.Duraton);
		OrbitFollowCameraCtrl.Instance.destDistance = savedDistance;
		backupDistance = -1f;
		// Afterwards the camera always goes back to the main hero, with look-follow off.
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
		OrbitFollowCameraCtrl.Instance.Apply();
	}

}
