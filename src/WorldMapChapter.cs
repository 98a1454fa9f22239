/*
 * Drives one island on the world map, bound to a chapter id by BindChapterId. BindChapterId must
 * run first: it loads the chapter's reference row, finds the island under World_Static and, for
 * normal islands, builds a state machine. On entry the island builds one stage marker per
 * challenge. After a challenge or story ends, the state machine steps through pass, draw line,
 * unlock, new chapter and back to none: stars pop in, the route line grows to the next marker, and
 * that marker is swapped for its unlocked form. Then windows reopen and, after the chapter's last
 * challenge, the view zooms back to the world. Static flags such as mOutOfChallenge, isShow and
 * isShowLast are shared by every instance and gate clicks and window reopening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class WorldMapChapter : MonoBehaviour
{
	public float cameraMinZoom;

	public float cameraMaxZoom;

	public float cameraMaxDragDist;

	public Color localOceanColor;

	public Color localSunTint;

	public Color localMoonTint;

	public GameObject mWorldCamera;

	public Vector3 CenterPoint;

	/// <summary>
	/// Reference row for mBindChapterId, loaded in InitStaticRes; most methods read its ChapterType
	/// to branch between normal and game-play islands.
	/// </summary>
	[NonSerialized]
	public RefChapter mRefChapter;

	/// <summary>
	/// Set when play returns from a challenge or story; OpenWinAfterAction consumes it by reopening
	/// the map windows and clearing it.
	/// </summary>
	[NonSerialized]
	public static bool mOutOfChallenge;

	/// <summary>
	/// When true, ExitUnlock opens the stage info window for the newly unlocked non-story
	/// challenge; it is cleared there.
	/// </summary>
	public static bool mNextChallenge;

	/// <summary>
	/// Raised while a chapter view or its post-pass sequence is showing, and lowered again by
	/// openWinAfterAni and EnterNextChapter.
	/// </summary>
	public static bool isShow;

	/// <summary>
	/// Set by IsNoneEnd when the finished story is the chapter's last challenge; it blocks
	/// OpenWroldMapChapter until the zoom-out callback in EnterNextChapter clears it.
	/// </summary>
	public static bool isShowLast;

	public static bool isBossInvade;

	/// <summary>
	/// Recomputed by every BuildingAllStage call from the pass state and the saved first-pass flag.
	/// </summary>
	public static bool isChapterPass;

	/// <summary>
	/// Index in stageList of the challenge just played; set in EnterPass, and the next marker is
	/// read at this index plus one.
	/// </summary>
	private int selBulildingIndex;

	/// <summary>
	/// Stays -1 until BindChapterId runs.
	/// </summary>
	public int mBindChapterId = -1;

	/// <summary>
	/// Markers in the same order as the challenge id list they were built from, so an index here
	/// matches a position in that list.
	/// </summary>
	private List<StageBuilding> stageList = new List<StageBuilding>();

	/// <summary>
	/// Parent of all instantiated markers, created once by InitChapter; DestroyChapter destroys it
	/// and sets it to null.
	/// </summary>
	private GameObject mGoChapterParent;

	/// <summary>
	/// Route line, found only for normal islands; its material float _ProgressShow sets how much of
	/// the line is drawn.
	/// </summary>
	private Renderer mLineRenderer;

	private ChapterBiz mChapterBiz;

	private SphereCollider mBoxcollider;

	private UIEventListener mEventListener;

	private Animator UnLockAnim;

	private ChapterState chapterState;

	private ChapterStateMgr chapterStateMgr;

	/// <summary>
	/// Challenge ids of the current build; Co_ShowActor waits until stageList reaches this count.
	/// </summary>
	private List<int> list;

	private NoneState noneState;

	private PassState passState;

	private DrawLineState drawLineState;

	private UnlockState unlockState;

	private NewChapterState newChapterState;

	/// <summary>
	/// Set by IsNoneEnd from the current challenge id, then reset by EnterPass from the selected
	/// marker.
	/// </summary>
	private RefChallenge selChallenge;

	private bool isLast;

	/// <summary>
	/// True only when the selected challenge is passed and its pass effects have not been shown
	/// yet; it gates every effect step.
	/// </summary>
	private bool isFristPass;

	private int starNum;

	private int playIndex;

	/// <summary>
	/// Name prefix of the star children; star n is found at starPath followed by n.
	/// </summary>
	private string starPath;

	/// <summary>
	/// Starting line progress, speed per second and duration of the line animation; timer is shared
	/// by all states and reset in each Enter method.
	/// </summary>
	private float preProgress;

	private float lineMoveTime;

	private float timer;

	private float delta;

	public int ChapterId
	{
		get
		{
			return this.mBindChapterId;
		}
	}

	/// <summary>
	/// Subscribes to the story-end and game-mode red-point broadcasts; OnDestroy removes both.
	/// </summary>
	private void Awake()
	{
		WinMsg.RegisterMsg(WinMsgType.StoryOver, new BroadcastCallBack(this.StoryOverAction));
		WinMsg.RegisterMsg(WinMsgType.GamePlayerIsRedPoint, new BroadcastCallBack(this.GamePlayerRedPoint));
	}

	private void Start()
	{
		// Clicks on this island object route to OnPointerClick; the Animator on the same object
		// plays the unlock animation.
		this.mEventListener = UGUITool.AddMissingComponent<UIEventListener>(base.gameObject);
		this.mEventListener.onClick = new OnVoidDelegate(this.OnPointerClick);
		this.UnLockAnim = base.gameObject.GetComponent<Animator>();
	}

	private void OnDestroy()
	{
		if (this.chapterStateMgr)
		{
			this.chapterStateMgr.StopFSM();
		}
		WinMsg.UnregisterMsg(WinMsgType.StoryOver, new BroadcastCallBack(this.StoryOverAction));
		WinMsg.UnregisterMsg(WinMsgType.GamePlayerIsRedPoint, new BroadcastCallBack(this.GamePlayerRedPoint));
	}

	/// <summary>
	/// Order matters: InitStaticRes loads mRefChapter, and InitChapter names the marker parent from
	/// it.
	/// </summary>
	public void BindChapterId(ChapterBiz chapterBiz, int chapterId)
	{
		this.mChapterBiz = chapterBiz;
		this.mBindChapterId = chapterId;
		this.InitStaticRes();
		this.InitChapter();
	}

	public void OnPointerClick()
	{
		this.OpenWroldMapChapter(this.mBindChapterId);
	}

	/// <summary>
	/// Clicks are ignored while the camera crossfade or zoom is running (unless a guide is active),
	/// while already inside a chapter, or while the last-chapter sequence is pending.
	/// </summary>
	public void OpenWroldMapChapter(int chapterId)
	{
		if ((!Singleton<GameGuideManager>.Instance.InGuiding && (SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress || SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InZoom)) || SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InChapter || WorldMapChapter.isShowLast)
		{
			return;
		}
		// Normal islands must be unlocked at the current difficulty. The challenge recorded as
		// passed for that difficulty then becomes the current challenge before the view converts
		// to the chapter.
		if (this.mRefChapter.ChapterType == IslandType.Nomal)
		{
			if (!this.mChapterBiz.CheckChapterUnlock(this.mBindChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty))
			{
				GameMessage.TipsMessage(GameMessage.GetLang("preLevelReq"), 200f, 1f);
				return;
			}
			RuntimeManager.PlayOneShot("event:/ui/button/B_enterIsland", default(Vector3));
			this.mChapterBiz.mChapterData.SetChapterPassChanllenge(chapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
			int chapterPassChanllengeId = this.mChapterBiz.mChapterData.GetChapterPassChanllengeId(chapterId);
			this.mChapterBiz.mChapterData.SetCurChallengeId(chapterPassChanllengeId);
		}
		WorldMapChapter.isShow = true;
		this.mChapterBiz.mChapterData.SetCurChapterId(chapterId);
		MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
		if (mainStage != null)
		{
			mainStage.AreaConverter.ConvertWorldToChapter(this);
		}
	}

	/// <summary>
	/// Game-play islands build synchronously; normal islands pick the normal or elite id list by
	/// difficulty and build one marker per frame.
	/// </summary>
	public void CreateAcotr(bool isNewLevel = false)
	{
		if (this.mRefChapter.ChapterType == IslandType.GamePlay)
		{
			this.BuildingGamePlay();
		}
		else
		{
			if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Normal)
			{
				this.list = this.mRefChapter.ChallengeIds;
			}
			else
			{
				this.list = this.mRefChapter.EliteID;
			}
			base.StartCoroutine(this.BuildingAllStage(this.mRefChapter.ChapterId, this.list, isNewLevel));
		}
	}

	/// <summary>
	/// Linear search over the markers; returns -1 when no marker has that challenge id.
	/// </summary>
	public int GetFacePointIndex(int challengeId)
	{
		for (int i = 0; i < this.stageList.Count; i++)
		{
			if (this.stageList[i].GetChallengeId() == challengeId)
			{
				return i;
			}
		}
		return -1;
	}

	public void BuildChapter()
	{
		this.ShowStage();
	}

	/// <summary>
	/// Destroys markers and their parent at once; only InitChapter creates a new parent, and
	/// GetStageBuilding needs it.
	/// </summary>
	public void DestroyChapter()
	{
		for (int i = 0; i < this.stageList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.stageList[i].gameObject);
		}
		this.stageList.Clear();
		UnityEngine.Object.Destroy(this.mGoChapterParent);
		this.mGoChapterParent = null;
		this.mLineRenderer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Markers are only deactivated and stay in stageList; the chapter view's sphere colliders are
	/// switched on through SphereColliderOpen(true).
	/// </summary>
	public void HideChapter()
	{
		this.mChapterBiz.mChapterView.SphereColliderOpen(true);
		for (int i = 0; i < this.stageList.Count; i++)
		{
			this.stageList[i].gameObject.SetActive(false);
			this.mLineRenderer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The island is looked up by IslandResourceName under World_Static; only normal islands get a
	/// route line and state machine.
	/// </summary>
	private void InitStaticRes()
	{
		this.mRefChapter = RefChapter.GetRefData(this.mBindChapterId);
		GameObject worldStatic = GameObject.Find("World_Static");
		GameObject goIsland = worldStatic.transform.Find(this.mRefChapter.IslandResourceName).gameObject;
		this.mBoxcollider = goIsland.GetComponentInChildren<SphereCollider>();
		if (this.mRefChapter.ChapterType == IslandType.Nomal)
		{
			this.initState(goIsland);
		}
	}

	/// <summary>
	/// The line starts hidden at zero progress. Each transition below is guarded by a predicate,
	/// but none to pass has none and is fired by setting its trigger. IsChapterEnd always returns
	/// true, so new chapter falls back to none on its first check.
	/// </summary>
	private void initState(GameObject goIsland)
	{
		this.mLineRenderer = UGUITool.GetChildControl<Renderer>(goIsland, this.mRefChapter.LineName);
		this.mLineRenderer.material.SetFloat("_ProgressShow", 0f);
		this.mLineRenderer.gameObject.SetActive(false);
		this.chapterStateMgr = UGUITool.AddMissingComponent<ChapterStateMgr>(goIsland);
		this.noneState = new NoneState(this, ChapterState.NONE, this.chapterStateMgr.stateMachine);
		this.passState = new PassState(this, ChapterState.PASS, this.chapterStateMgr.stateMachine);
		this.drawLineState = new DrawLineState(this, ChapterState.DRAWLINE, this.chapterStateMgr.stateMachine);
		this.unlockState = new UnlockState(this, ChapterState.UNLOCK, this.chapterStateMgr.stateMachine);
		this.newChapterState = new NewChapterState(this, ChapterState.NEWCHAPTER, this.chapterStateMgr.stateMachine);
		this.passState.to(this.drawLineState).when(new Func<bool>(this.IsLevelPassEnd));
		this.drawLineState.to(this.unlockState).when(new Func<bool>(this.IsShowLineEnd));
		this.unlockState.to(this.newChapterState).when(new Func<bool>(this.IsUnlockEnd));
		this.newChapterState.to(this.noneState).when(new Func<bool>(this.IsChapterEnd));
		this.chapterStateMgr.stateMachine.initState = this.noneState;
	}

	/// <summary>
	/// Creates the marker parent once, named after the chapter prefab, and attaches it through
	/// SetParentEx with this object's parent.
	/// </summary>
	private void InitChapter()
	{
		if (this.mGoChapterParent == null)
		{
			GameObject goChapterParent = new GameObject(this.mRefChapter.PrefabName);
			UGUITool.SetParentEx(base.transform.parent, goChapterParent.transform);
			this.mGoChapterParent = goChapterParent;
		}
	}

	private IEnumerator BuildingAllStage(int chapterId, List<int> challengeIdList, bool isNewLevel)
	{
		// A rebuild clears the old markers first. ClearActor empties stageList at once and destroys
		// the old buildings on another coroutine.
		if (this.stageList != null && this.stageList.Count > 0)
		{
			base.StopCoroutine("Co_ShowActor");
			this.ClearActor();
		}
		// Resets the state machine so a rebuild never resumes a half-played pass sequence.
		this.chapterStateMgr.RestartFSM();
		this.mChapterBiz.mChapterView.mGoAnchor.SetActive(false);
		// Markers before this index count as passed, the marker at it is the current one, and
		// those after it are locked.
		int currentIndex = this.mChapterBiz.mChapterData.GetPassIndexBeforBattle();
		RefChallenge challenge = RefChallenge.GetRefdata(challengeIdList[0]);
		bool isPass = this.mChapterBiz.mChapterData.ChapterIsPass(chapterId, challenge.challengeType);
		// True when the chapter is passed and the saved story record has reached the current
		// index; it decides whether story markers show as passed.
		bool isPassAndRead = LocalSave.GetInt(ChapterModel.StoryRecord + this.mBindChapterId) >= currentIndex && isPass;
		WorldMapChapter.isChapterPass = false;
		if (challenge.challengeType != ChapterLevelType.Elite)
		{
			// The saved first-pass flag key is built from team name, server id, a literal and the
			// level type; appending the chapter id makes it per chapter.
			ChapterModel.ChapterFristPass = string.Concat(new object[]
			{
				Singleton<CharacterMgr>.Instance.TeamName,
				Singleton<LoginMgr>.Instance.selectedServer.id,
				"ChapterFristPass",
				ChapterLevelType.Normal
			});
			if (isPassAndRead)
			{
				WorldMapChapter.isChapterPass = true;
			}
		}
		else
		{
			ChapterModel.ChapterFristPass = string.Concat(new object[]
			{
				Singleton<CharacterMgr>.Instance.TeamName,
				Singleton<LoginMgr>.Instance.selectedServer.id,
				"ChapterFristPass",
				ChapterLevelType.Elite
			});
			if (isPass)
			{
				WorldMapChapter.isChapterPass = true;
			}
		}
		// A missing flag defaults to true. EnterNextChapter writes false once the next island's
		// unlock animation has played, so false here means the chapter was already passed.
		if (!LocalSave.HasKey(ChapterModel.ChapterFristPass + chapterId))
		{
			LocalSave.SetBool(ChapterModel.ChapterFristPass + chapterId, true);
		}
		if (!LocalSave.GetBool(ChapterModel.ChapterFristPass + chapterId))
		{
			WorldMapChapter.isChapterPass = true;
		}
		this.mLineRenderer.gameObject.SetActive(true);
		int i = 0;
		while (i < challengeIdList.Count)
		{
			int challengeId = challengeIdList[i];
			RefChallenge data = RefChallenge.GetRefdata(challengeId);
			StageBuilding stageBuilding = null;
			bool unlock = this.mChapterBiz.CheckChallengeUnlock(challengeId);
			// Example with currentIndex 3: indices 0 to 2 load Pass prefabs. Index 3 loads Pass if
			// it already has stars and isNewLevel is false, else Unlock. Index 4 and later load
			// Lock.
			if (data.challengeType != ChapterLevelType.Story)
			{
				if (i == currentIndex)
				{
					int challengeStarData = this.mChapterBiz.GetChallengeStarData(challengeId);
					if (challengeStarData > 0 && !isNewLevel)
					{
						stageBuilding = this.GetStageBuilding(challengeId, StageState.Pass);
					}
					else
					{
						stageBuilding = this.GetStageBuilding(challengeId, StageState.Unlock);
					}
				}
				else if (i < currentIndex)
				{
					stageBuilding = this.GetStageBuilding(challengeId, StageState.Pass);
				}
				else
				{
					stageBuilding = this.GetStageBuilding(challengeId, StageState.Lock);
				}
			}
			else
			{
				// A story marker is locked when it sits at or past the current index or is the
				// first one. It shows as passed instead when the chapter is passed and read, or
				// when it is the first story and a record of 0 or more is saved.
				bool isFristRead = i == 0 && LocalSave.GetInt(ChapterModel.StoryRecord + chapterId) >= 0;
				stageBuilding = (((i >= currentIndex || i == 0) && !isPassAndRead && !isFristRead) ? this.GetStageBuilding(challengeId, StageState.Lock) : this.GetStageBuilding(challengeId, StageState.Pass));
			}
			// The route line is drawn up to the progress stored for the current challenge.
			if (i == currentIndex)
			{
				this.mLineRenderer.material.SetFloat("_ProgressShow", data.LineProgress);
			}
			stageBuilding.gameObject.SetActive(true);
			this.stageList.Add(stageBuilding);
			// Holds only on the final iteration, because the list was emptied at the start of the
			// rebuild.
			if (this.stageList.Count == challengeIdList.Count && i == this.stageList.Count - 1)
			{
				MsgSender.SendMsg(SendType.OnEnterAreaMap, new object[]
				{
					this.mBindChapterId
				});
			}
			// One marker per frame spreads instantiation cost over several frames.
			yield return null;
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Builds every game-mode marker in one frame; the tower mode pins the environment manager's
	/// move target, current position and zoom to fixed values.
	/// </summary>
	private void BuildingGamePlay()
	{
		SingletonMonoBehaviour<CrossFadeExample>.Instance.SetWorldCamPovitRot(this.mRefChapter.CameraZoomInRotX);
		this.mChapterBiz.mChapterView.mGoAnchor.SetActive(false);
		this.list = this.mRefChapter.ChallengeIds;
		for (int i = 0; i < this.list.Count; i++)
		{
			int gamePlayId = this.list[i];
			StageBuilding stageBuildingForGamePlay = this.GetStageBuildingForGamePlay(gamePlayId);
			RefGamePlay refData = RefGamePlay.GetRefData(gamePlayId);
			if (refData.type == PlayModeType.tower)
			{
				// Setting both the target and current position, and moving the transform, places
				// the view there with no interpolation.
				SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = (SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.curMovePos = new Vector3(47f, 0f, -20.1f));
				Vector3 localPosition = new Vector3(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.x, 0f, SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.z);
				SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.transform.localPosition = localPosition;
				SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destZoomZ = -22f;
			}
			stageBuildingForGamePlay.gameObject.SetActive(true);
			this.stageList.Add(stageBuildingForGamePlay);
			if (this.stageList.Count == this.list.Count && i == this.stageList.Count - 1)
			{
				MsgSender.SendMsg(SendType.OnEnterAreaMap, new object[]
				{
					this.mBindChapterId
				});
			}
		}
	}

	/// <summary>
	/// Only game-play islands have name labels with red dots; each is refreshed from its marker's
	/// game mode.
	/// </summary>
	private void GamePlayerRedPoint(params object[] _objs)
	{
		RefChapter refData = RefChapter.GetRefData(this.mBindChapterId);
		if (refData.ChapterType != IslandType.GamePlay || this.stageList == null)
		{
			return;
		}
		for (int i = 0; i < this.stageList.Count; i++)
		{
			StageBuilding stageBuilding = this.stageList[i];
			RefGamePlay refGamePlay = RefGamePlay.GetRefData(stageBuilding.mBindChallengeId);
			stageBuilding.nameCtrl.SetRedPoint(stageBuilding.biz.CheckRedPoingt(refGamePlay.type));
		}
	}

	public void ShowActor()
	{
		if (this.mRefChapter.ChapterType != IslandType.Nomal)
		{
			return;
		}
		// Game-play islands have no marker reveal, so only normal islands start it.
		base.StartCoroutine(this.Co_ShowActor());
	}

	private IEnumerator Co_ShowActor()
	{
		// Waits until BuildingAllStage has added every marker, then reveals them one per frame.
		while (this.stageList.Count != this.list.Count)
		{
			yield return null;
		}
		int i = 0;
		while (i < this.stageList.Count)
		{
			StageBuilding stageBuilding = this.stageList[i];
			stageBuilding.ShowStage();
			yield return null;
			i++;
		}
		yield break;
	}

	public void ClearActor()
	{
		// Runs on CoDelegator instead of this component.
		CoDelegator.Coroutine(this.Co_ClearActor());
	}

	private IEnumerator Co_ClearActor()
	{
		// The list is copied and emptied at once so a rebuild can refill stageList while old
		// markers are destroyed one per frame.
		List<StageBuilding> oldList = new List<StageBuilding>(this.stageList);
		this.stageList.Clear();
		int i = 0;
		while (i < oldList.Count)
		{
			StageBuilding stageBuilding = oldList[i];
			stageBuilding.ClearActor();
			UnityEngine.Object.Destroy(stageBuilding.gameObject);
			yield return null;
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Reacts only when inside a chapter and this island is the current chapter. It computes the
	/// pass flags, fires the none to pass transition and marks play as returning so windows reopen
	/// at the end.
	/// </summary>
	private void StoryOverAction(params object[] _objs)
	{
		if (!SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InChapter)
		{
			return;
		}
		if (this.mBindChapterId == this.mChapterBiz.mChapterData.GetCurChapterId().Value)
		{
			this.IsNoneEnd();
			this.noneState.to(this.passState).trigger = true;
			WorldMapChapter.mOutOfChallenge = true;
		}
	}

	public void openWinAfterAni()
	{
		// isShow stays raised only when a normal island is returning from a challenge, because the
		// pass sequence then owns the view.
		if (this.mRefChapter.ChapterType == IslandType.GamePlay || !WorldMapChapter.mOutOfChallenge)
		{
			WorldMapChapter.isShow = false;
		}
		if (this.mRefChapter.ChapterType != IslandType.Nomal)
		{
			return;
		}
		if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Normal)
		{
			RefChallenge refdata = RefChallenge.GetRefdata(this.mChapterBiz.mChapterData.GetCurChallengeId().Value);
			// On normal difficulty, if no story record is saved and the current challenge is a
			// story, the map windows close and its dialogue opens.
			if (LocalSave.GetInt(ChapterModel.StoryRecord + this.mBindChapterId) < 0 && refdata.challengeType == ChapterLevelType.Story)
			{
				Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", true);
				Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
				StoryWinBiz bizData = new StoryWinBiz(refdata.DialogueIndex, true, null);
				Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", bizData, null);
			}
		}
		// Guide steps level_1_1 and level_2_2 leave marker reveal to the guide.
		if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_1_1)
		{
			return;
		}
		if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_2_2)
		{
			return;
		}
		this.ShowActor();
	}

	private void ShowStage()
	{
		// When returning from a challenge with no guide running, the first unfinished guide step
		// in this fixed order is chosen. The level_4_2 case only schedules that step and turns off
		// NewGuideMgr responses, so no guide opens from it.
		if (WorldMapChapter.mOutOfChallenge && this.mRefChapter.ChapterType == IslandType.Nomal)
		{
			GuideType guideType = GuideType.None;
			int guideShowArriowDirerction = 1;
			if (!Singleton<GameGuideManager>.Instance.InGuiding)
			{
				if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_2_1))
				{
					guideType = GuideType.level_2_1;
				}
				else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_3_2))
				{
					guideType = GuideType.level_3_2;
					guideShowArriowDirerction = 3;
				}
				else if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_4_1) && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_4_2))
				{
					Singleton<GameGuideManager>.Instance.SetNextFuncGuideStep(GuideType.level_4_2);
					Singleton<NewGuideMgr>.Instance.RespondSwitch(false);
				}
				else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_5_1))
				{
					guideType = GuideType.level_5_1;
					guideShowArriowDirerction = 3;
				}
				else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_1))
				{
					guideType = GuideType.level_6_1;
				}
				else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_3))
				{
					guideType = GuideType.level_6_3;
					guideShowArriowDirerction = 3;
				}
				else if (Singleton<GameGuideManager>.Instance.IsOpenHeroStar())
				{
					guideType = GuideType.ShengXing;
				}
				else if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None && Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.level_4_2)
				{
					guideType = GuideType.LevelToCity;
				}
				// A chosen guide takes over: clicks re-enable after two seconds, the windows
				// reopen and the pass sequence is skipped.
				if (guideType != GuideType.None)
				{
					base.StartCoroutine("OpClickStage");
					this.OpenWinAfterAction(true);
					Singleton<GameGuideManager>.Instance.OpenGuide(guideType, guideShowArriowDirerction, true);
					return;
				}
			}
			// Otherwise the pass sequence starts from the none state, with the collider switched
			// off through SphereColliderOpen(false).
			this.mChapterBiz.mChapterView.SphereColliderOpen(false);
			this.IsNoneEnd();
			this.noneState.to(this.passState).trigger = true;
			WorldMapChapter.isShow = true;
			SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isClickInGuide = true;
		}
		else
		{
			SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isClickInGuide = true;
			this.mChapterBiz.mChapterView.SphereColliderOpen(false);
		}
	}

	private IEnumerator OpClickStage()
	{
		// Re-enables map clicks two seconds after a guide opens.
		yield return new UnityEngine.WaitForSeconds(2f);
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isClickInGuide = true;
		yield break;
	}

	private bool CheckNewStagePass(int challengeId)
	{
		return this.mChapterBiz.mChapterData.CheckChallengeUnlock(challengeId);
	}

	/// <summary>
	/// Loads the Lock, Unlock or Pass prefab named in the challenge data and places it from that
	/// data. Position and scale are local, but rotation is set in world space. The caller owns the
	/// result and adds it to stageList.
	/// </summary>
	private StageBuilding GetStageBuilding(int challengeId, StageState state)
	{
		RefChallenge refdata = RefChallenge.GetRefdata(challengeId);
		string prefabName = string.Empty;
		if (state == StageState.Lock)
		{
			prefabName = refdata.LockPrefabName;
		}
		else if (state == StageState.Unlock)
		{
			prefabName = refdata.UnlockPrefabName;
		}
		else if (state == StageState.Pass)
		{
			prefabName = refdata.PassPrefabName;
		}
		GameObject goPrefab = Singleton<LocalAssetMgr>.Instance.Load_Map(prefabName);
		if (goPrefab == null)
		{
			CatDebugger.LogError(string.Format("加载不到{0}.prefab,请检查map/prefab目录下是否存在{1}.prefab", prefabName, prefabName));
		}
		GameObject goStage = UnityEngine.Object.Instantiate(goPrefab) as GameObject;
		goStage.transform.SetParent(this.mGoChapterParent.transform);
		goStage.transform.localPosition = refdata.ChallengePos;
		goStage.transform.eulerAngles = refdata.ChallengeRot;
		goStage.transform.localScale = Vector3.one * refdata.ScaleFactor;
		StageBuilding stageBuilding = UGUITool.AddMissingComponent<StageBuilding>(goStage);
		stageBuilding.InitCtrl(challengeId, this.mChapterBiz, -1, null);
		goStage.name = "Challenge_" + challengeId;
		// The box collider, sized from data, is the marker's click area.
		BoxCollider boxCollider = UGUITool.AddMissingComponent<BoxCollider>(goStage);
		boxCollider.size = refdata.BoxColliderSize;
		goStage.SetActive(true);
		// Passed non-story markers show their stars immediately; EnterPass hides them again for an
		// animated reveal.
		if (state == StageState.Pass && refdata.challengeType != ChapterLevelType.Story)
		{
			stageBuilding.ShowStar();
		}
		return stageBuilding;
	}

	/// <summary>
	/// Creates an empty marker at the island child named by goName. A name label anchored on its
	/// same-named grandchild carries the mode's red dot. A material controller is taken from the
	/// mesh child when it has one.
	/// </summary>
	private StageBuilding GetStageBuildingForGamePlay(int id)
	{
		RefGamePlay refData = RefGamePlay.GetRefData(id);
		GameObject goMarker = new GameObject(refData.type.ToString());
		goMarker.transform.SetParent(this.mGoChapterParent.transform);
		GameObject worldStatic = GameObject.Find("World_Static");
		goMarker.transform.position = worldStatic.transform.Find(this.mRefChapter.IslandResourceName + "/" + refData.goName).position;
		goMarker.SetActive(true);
		GameObject goNameAnchor = GameObject.Find(string.Concat(new string[]
		{
			"World_Static/",
			this.mRefChapter.IslandResourceName,
			"/",
			refData.goName,
			"/",
			refData.goName
		}));
		ChapterBuildingNameCtrl chapterBuildingNameCtrl = ChapterBuildingNameCtrlMgr.RequireBuildingNameCtrl();
		string txt = GameMessage.GetLang(refData.gamePlayName);
		chapterBuildingNameCtrl.Init(txt, goNameAnchor.transform, Vector3.zero);
		chapterBuildingNameCtrl.gameObject.name = refData.gamePlayName;
		StageBuilding stageBuilding = UGUITool.AddMissingComponent<StageBuilding>(goMarker);
		stageBuilding.InitCtrl(refData.id, this.mChapterBiz, id, chapterBuildingNameCtrl);
		chapterBuildingNameCtrl.SetRedPoint(stageBuilding.biz.CheckRedPoingt(refData.type));
		GameObject goGamePlay = GameObject.Find(string.Concat(new object[]
		{
			"World_Static/",
			this.mRefChapter.IslandResourceName,
			"/",
			refData.goName
		}));
		GamePlayChanllengeMaterialController gamePlayChanllengeMaterialController = goGamePlay.transform.Find(refData.mesh).GetComponent<GamePlayChanllengeMaterialController>();
		if (gamePlayChanllengeMaterialController)
		{
			stageBuilding.SetMesh(gamePlayChanllengeMaterialController);
		}
		return stageBuilding;
	}

	public void StopMachine()
	{
		if (this.chapterStateMgr)
		{
			this.chapterStateMgr.StopFSM();
		}
	}

	/// <summary>
	/// Returns whether the current challenge is a first pass, and also sets selChallenge, isLast,
	/// isFristPass and isShowLast. A story counts when not yet shown; another type needs not shown
	/// plus at least one star.
	/// </summary>
	public bool IsNoneEnd()
	{
		this.selChallenge = RefChallenge.GetRefdata(this.mChapterBiz.mChapterData.GetCurChallengeId().Value);
		RefChapter refData = RefChapter.GetRefData(this.selChallenge.chapterId);
		int selChanllengeIndex = this.mChapterBiz.mChapterData.GetSelChanllengeIndex(this.mBindChapterId);
		this.isLast = this.mChapterBiz.mChapterData.IsLastChallengeOfChapter(this.selChallenge.id);
		this.isFristPass = false;
		WorldMapChapter.isShowLast = false;
		bool challengeShow = this.mChapterBiz.mChapterData.GetChallengeShow(this.mBindChapterId, this.selChallenge.id);
		if (this.selChallenge.challengeType == ChapterLevelType.Story)
		{
			if (!challengeShow)
			{
				this.isFristPass = true;
			}
			if (this.isLast)
			{
				WorldMapChapter.isShowLast = true;
			}
			int savedStoryIndex = LocalSave.GetInt(ChapterModel.StoryRecord + refData.ChapterId);
			// The story record only rises: saved 2 with index 4 becomes 4, while saved 5 stays 5.
			if (savedStoryIndex < selChanllengeIndex)
			{
				LocalSave.SetInt(ChapterModel.StoryRecord + refData.ChapterId, selChanllengeIndex);
			}
		}
		else
		{
			int challengeStarData = this.mChapterBiz.mChapterData.GetChallengeStarData(this.selChallenge.id);
			if (!challengeShow && challengeStarData > 0)
			{
				this.isFristPass = true;
			}
		}
		return this.isFristPass;
	}

	/// <summary>
	/// Entry of the pass state. On a first pass the selected marker is replaced in place by its
	/// Pass prefab, with stars hidden so ActionPass can reveal them.
	/// </summary>
	public void EnterPass()
	{
		this.timer = 0f;
		this.playIndex = 0;
		this.starNum = this.mChapterBiz.GetChallengeStarData(this.selChallenge.id);
		this.selBulildingIndex = this.mChapterBiz.mChapterData.GetSelChanllengeIndex(this.mBindChapterId);
		StageBuilding stageBuilding = this.stageList[this.selBulildingIndex];
		int challengeId = stageBuilding.GetChallengeId();
		this.selChallenge = RefChallenge.GetRefdata(challengeId);
		// Stores the next challenge's id as text; ExitUnlock parses it back to open that
		// challenge's info window.
		DebugScene.LevelId = this.selChallenge.posChallenge.ToString();
		if (!this.isFristPass)
		{
			return;
		}
		UnityEngine.Object.Destroy(stageBuilding.gameObject);
		StageBuilding passedBuilding = this.GetStageBuilding(challengeId, StageState.Pass);
		this.stageList[this.selBulildingIndex] = passedBuilding;
		passedBuilding.gameObject.SetActive(true);
		passedBuilding.ShowStage();
		if (this.selChallenge.challengeType != ChapterLevelType.Story)
		{
			passedBuilding.HideStar();
			this.starPath = passedBuilding.GetStarPrefabPath();
		}
	}

	/// <summary>
	/// Reveals one star every 0.8 seconds; with 3 stars they appear at 0.8, 1.6 and 2.4 seconds,
	/// and then IsLevelPassEnd returns true.
	/// </summary>
	public void ActionPass()
	{
		if (this.selChallenge.challengeType != ChapterLevelType.Story && this.isFristPass)
		{
			this.timer += Time.deltaTime;
			if (this.timer >= 0.8f)
			{
				this.timer = 0f;
				if (this.playIndex < this.starNum)
				{
					GameObject goStar = this.stageList[this.selBulildingIndex].transform.Find(this.starPath + (this.playIndex + 1)).gameObject;
					goStar.SetActive(true);
					goStar.transform.localScale = Vector3.one;
					iTween.ScaleTo(goStar, iTween.Hash(new object[]
					{
						"scale",
						Vector3.one,
						"time",
						0.5f,
						"easetype",
						iTween.EaseType.linear
					}));
					// The effect suffix is 1 to 3 without an actor on the marker and 4 to 6 with
					// one.
					if (this.stageList[this.selBulildingIndex].mActor == null)
					{
						Singleton<SFXPlay>.Instance.Play(goStar.gameObject, "E_Stagestar_Show_0" + (this.playIndex + 1), 1f, true, false);
					}
					else
					{
						Singleton<SFXPlay>.Instance.Play(goStar.gameObject, "E_Stagestar_Show_0" + (this.playIndex + 4), 1f, true, false);
					}
					this.playIndex++;
				}
			}
		}
	}

	public void EixtPass()
	{
	}

	/// <summary>
	/// Stories and repeat passes leave the pass state immediately; a first non-story pass waits
	/// until every star has shown.
	/// </summary>
	public bool IsLevelPassEnd()
	{
		if (this.selChallenge.challengeType != ChapterLevelType.Story)
		{
			if (this.isFristPass)
			{
				if (this.playIndex >= this.starNum)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reopens the map windows at most once per return from a challenge, and only while the
	/// environment manager accepts chapter input.
	/// </summary>
	public void OpenWinAfterAction(bool isOpen)
	{
		if (WorldMapChapter.mOutOfChallenge && isOpen && SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isAcceptOperationForChapter)
		{
			Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
			Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
			WorldMapChapter.mOutOfChallenge = false;
		}
	}

	/// <summary>
	/// Entry of the draw line state; the last challenge and repeat passes skip it. The line
	/// animates from the required challenge's progress to the next one's: 0.2 to 0.5 over 1.5
	/// seconds gives a delta of 0.2 per second.
	/// </summary>
	public void EnterShowLine()
	{
		this.timer = 0f;
		if (!this.isFristPass || this.isLast)
		{
			return;
		}
		int challengeId = this.stageList[this.selBulildingIndex + 1].GetChallengeId();
		RefChallenge refdata = RefChallenge.GetRefdata(challengeId);
		this.preProgress = 0f;
		if (refdata.reqChallenge != 0)
		{
			RefChallenge reqRefdata = RefChallenge.GetRefdata(refdata.reqChallenge);
			this.preProgress = reqRefdata.LineProgress;
		}
		this.delta = (refdata.LineProgress - this.preProgress) / refdata.LineMoveTime;
		this.lineMoveTime = refdata.LineMoveTime;
		// Sends the next marker's position with the animation-end message and sets the environment
		// manager's speed from the line time.
		MsgSender.SendMsg(SendType.AreaChallengeNewPassAniEnd, new object[]
		{
			this.stageList[this.selBulildingIndex + 1].transform.localPosition
		});
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetCurVel(refdata.LineMoveTime);
	}

	public void ActionShowLine()
	{
		this.timer += Time.deltaTime;
		if (!this.isFristPass)
		{
			return;
		}
		// Progress grows linearly from preProgress at delta per second of timer.
		this.mLineRenderer.material.SetFloat("_ProgressShow", this.preProgress + this.timer * this.delta);
	}

	public bool IsShowLineEnd()
	{
		return !this.isFristPass || this.isLast || this.timer >= this.lineMoveTime;
	}

	/// <summary>
	/// Entry of the unlock state. A birth effect spawns at the next marker plus its offset, that
	/// marker is swapped for its Unlock prefab, and the current challenge moves on to it.
	/// </summary>
	public void EnterUnlock()
	{
		this.timer = 0f;
		if (!this.isFristPass || this.isLast)
		{
			return;
		}
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.RestoreCurVal();
		int challengeId = this.stageList[this.selBulildingIndex].GetChallengeId();
		RefChallenge refdata = RefChallenge.GetRefdata(challengeId);
		RefChallenge nextRefdata = RefChallenge.GetRefdata(refdata.posChallenge);
		GameObject goBirthEffect = Singleton<SFXPlay>.Instance.Play(this.mGoChapterParent, nextRefdata.BirthEffectName, 1f, true, false);
		goBirthEffect.transform.localPosition = this.stageList[this.selBulildingIndex + 1].transform.localPosition + nextRefdata.EffectPos;
		UnityEngine.Object.Destroy(this.stageList[this.selBulildingIndex + 1].gameObject);
		this.stageList[this.selBulildingIndex + 1] = this.GetStageBuilding(nextRefdata.id, StageState.Unlock);
		this.stageList[this.selBulildingIndex + 1].ShowStage();
		if (nextRefdata.HeroId != 0)
		{
			RuntimeManager.PlayOneShot("event:/ui/vfx/E_Heroes clearance", default(Vector3));
		}
		this.mChapterBiz.mChapterData.SetCurChallengeId(refdata.posChallenge);
	}

	public void ActionUnlock()
	{
		this.timer += Time.deltaTime;
	}

	/// <summary>
	/// The unlock state lasts one second of accumulated frame time.
	/// </summary>
	public bool IsUnlockEnd()
	{
		return this.timer >= 1f;
	}

	/// <summary>
	/// A non-story next challenge opens its info window only when mNextChallenge is set; a story
	/// next challenge opens its dialogue at once.
	/// </summary>
	public void ExitUnlock()
	{
		if (!this.isFristPass || this.isLast)
		{
			return;
		}
		int challengeId = this.stageList[this.selBulildingIndex].GetChallengeId();
		RefChallenge refdata = RefChallenge.GetRefdata(challengeId);
		RefChallenge nextRefdata = RefChallenge.GetRefdata(refdata.posChallenge);
		if (nextRefdata.challengeType != ChapterLevelType.Story)
		{
			if (WorldMapChapter.mNextChallenge)
			{
				Singleton<StageInfoMgr>.Instance.Init(int.Parse(DebugScene.LevelId));
				Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin", null, null);
			}
			WorldMapChapter.mNextChallenge = false;
		}
		else
		{
			WorldMapChapter.isShow = true;
			StoryWinBiz bizData = new StoryWinBiz(nextRefdata.DialogueIndex, true, null);
			Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", bizData, null);
		}
	}

	/// <summary>
	/// Marks the challenge as shown so its pass effects never replay. Windows reopen unless a story
	/// comes next, since ExitUnlock already opened it. The method continues only after the
	/// chapter's last challenge, and elite chapters also need an existing, unlocked next chapter.
	/// </summary>
	public void EnterNextChapter()
	{
		MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
		if (mainStage != null)
		{
			bool reopenWindows = true;
			if (this.isFristPass)
			{
				if (this.selChallenge.posChallenge != 0 && !this.isLast)
				{
					RefChallenge refdata = RefChallenge.GetRefdata(this.selChallenge.posChallenge);
					reopenWindows = (refdata.challengeType != ChapterLevelType.Story);
				}
				this.mChapterBiz.mChapterData.SetChallengeShow(this.mBindChapterId, this.selChallenge.id);
			}
			this.OpenWinAfterAction(reopenWindows);
			WorldMapChapter.isShow = false;
			if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade && !this.isFristPass)
			{
				WorldMapChapter.isShowLast = false;
				return;
			}
			if (!this.isLast)
			{
				return;
			}
			if (this.selChallenge.challengeType == ChapterLevelType.Elite)
			{
				RefChapter refData = RefChapter.GetRefData(this.selChallenge.chapterId);
				int postChapterId = refData.PostChapterId;
				if (postChapterId == 0)
				{
					return;
				}
				if (!this.mChapterBiz.mChapterData.CheckEliteChapterUnlock(postChapterId))
				{
					return;
				}
			}
			// While the first-pass flag is still true, the next island is hidden so its unlock
			// animation can reveal it after the zoom-out.
			bool isFrist = LocalSave.GetBool(ChapterModel.ChapterFristPass + this.mRefChapter.ChapterId);
			if (isFrist)
			{
				for (int i = 0; i < this.mChapterBiz.mapChapterList.Count; i++)
				{
					if (this.mChapterBiz.mapChapterList[i].mRefChapter.ChapterId == this.mRefChapter.PostChapterId)
					{
						this.mChapterBiz.mapChapterList[i].gameObject.SetActive(false);
					}
				}
			}
			// After returning to the world view the next chapter becomes current, the unlock
			// animation plays on it, and the flag is cleared so it plays once.
			mainStage.AreaConverter.ConvertChapterToWorld(delegate
			{
				if (this.mRefChapter.PostChapterId != 0)
				{
					this.mChapterBiz.mChapterData.SetCurChapterId(this.mRefChapter.PostChapterId);
				}
				if (isFrist)
				{
					WorldMapChapter currentWorldMapChapter = this.mChapterBiz.GetCurWorldMapChapter();
					currentWorldMapChapter.PlayUnLockAnim();
					LocalSave.SetBool(ChapterModel.ChapterFristPass + this.mRefChapter.ChapterId, false);
				}
				WorldMapChapter.isShowLast = false;
			});
		}
	}

	public bool IsChapterEnd()
	{
		return true;
	}

	/// <summary>
	/// Moves the map toward this island, reactivates it after EnterNextChapter hid it, then plays
	/// the animation.
	/// </summary>
	public void PlayUnLockAnim()
	{
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetDestMovePos(base.gameObject.transform.localPosition);
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.Co_PlayUnLockAnim());
	}

	/// <summary>
	/// The Animator runs for two seconds and is then disabled, holding whatever pose it reached.
	/// </summary>
	private IEnumerator Co_PlayUnLockAnim()
	{
		this.UnLockAnim.enabled = true;
		yield return new WaitForSeconds(2f);
		this.UnLockAnim.enabled = false;
		yield break;
	}
}
