/*
 * Controls one building on the chapter map. InitCtrl sets it up with a challenge id, the chapter
 * biz and a game-play id, where -1 marks an ordinary stage. InitCtrl must run before the other
 * calls, because star display, hero placement and clicks all read the biz and ids it stores.
 * Clicks and presses come through a UIEventListener attached here, and presses are forwarded to an
 * optional material controller given by SetMesh.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 章节地图上的一个关卡建筑（或玩法岛上的一个玩法建筑）：星星、站在上面的英雄，点击进入关卡或玩法
/// </summary>
public class StageBuilding : MonoBehaviour
{
    /// <summary>
    /// 关卡id；玩法建筑为玩法id
    /// </summary>
    public int mBindChallengeId;

    public ChapterBuildingNameCtrl nameCtrl;

    /// <summary>
    /// 玩法建筑打开玩法、查询红点用
    /// </summary>
    public PlayModeSelectionBiz biz;

    /// <summary>
    /// 关卡上展示的英雄，没有时为 null
    /// </summary>
    public GameObject mActor;

    private ChapterBiz mChapterBiz;

    // -1 表示普通关卡
    private int mGamePlayId = -1;

    private GamePlayChanllengeMaterialController mMesh;

    public void InitCtrl(int _challengeId, ChapterBiz _chapterBiz, int _gamePlayId, ChapterBuildingNameCtrl _nameCtrl)
    {
        mBindChallengeId = _challengeId;
        mChapterBiz = _chapterBiz;
        mGamePlayId = _gamePlayId;
        nameCtrl = _nameCtrl;
        // Only game-play buildings get a PlayModeSelectionBiz. Ordinary stages leave biz unset and
        // never reach the code that uses it.
        if (mGamePlayId != -1)
        {
            biz = new PlayModeSelectionBiz();
        }
        // Handlers are assigned rather than added, so a repeated InitCtrl replaces them instead of
        // doubling them.
        UIEventListener listener = UGUITool.AddMissingComponent<UIEventListener>(gameObject);
        listener.onClick = OnClick;
        listener.onPress = OnPress;
        listener.onPressEnd = OnPressEnd;
    }

    public int GetChallengeId()
    {
        return mBindChallengeId;
    }

    public void SetMesh(GamePlayChanllengeMaterialController _mesh)
    {
        mMesh = _mesh;
    }

    /// <summary>
    /// 星星节点的路径前缀，后面接第几颗星（从1开始）
    /// </summary>
    public string GetStarPrefabPath()
    {
        // Example: a StarParentName of "Stars" gives "Stars/Star_", and callers append 1 to 3.
        return RefChallenge.GetRefdata(mBindChallengeId).StarParentName + "/Star_";
    }

    /// <summary>
    /// 按获得的星数显示星星
    /// </summary>
    public void ShowStar()
    {
        int starNum = mChapterBiz.GetChallengeStarData(mBindChallengeId);
        string path = GetStarPrefabPath();
        // Stars 1 to 3 are looked up, and any missing node is skipped. With 2 stars earned, Star_1
        // and Star_2 show and Star_3 hides.
        for (int i = 1; i <= 3; i++)
        {
            Transform star = transform.Find(path + i);
            if (star != null)
            {
                star.gameObject.SetActive(i <= starNum);
            }
        }
    }

    public void HideStar()
    {
        string path = GetStarPrefabPath();
        for (int i = 1; i <= 3; i++)
        {
            Transform star = transform.Find(path + i);
            if (star != null)
            {
                star.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 配了英雄的关卡把英雄放到关卡上
    /// </summary>
    public void ShowStage()
    {
        gameObject.SetActive(true);
        // Game-play buildings never get a hero, and an existing mActor is kept, so repeated calls
        // spawn at most one hero until ClearActor runs.
        if (mGamePlayId != -1 || mActor != null)
        {
            return;
        }
        RefChallenge refChallenge = RefChallenge.GetRefdata(mBindChallengeId);
        // A HeroId of 0 means the stage has no hero to show.
        if (refChallenge.HeroId == 0)
        {
            return;
        }
        RefActor refActor = RefActor.GetRefData(refChallenge.HeroId);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId);
        mActor = Object.Instantiate(prefab) as GameObject;
        mActor.transform.SetParent(transform);
        // Position, rotation and scale come from the challenge row. They are set after parenting,
        // so they are relative to this building.
        mActor.transform.localPosition = refChallenge.HeroPos;
        mActor.transform.localEulerAngles = refChallenge.HeroRot;
        mActor.transform.localScale = Vector3.one * refChallenge.HeroScaler;
    }

    public void ClearActor()
    {
        if (mActor != null)
        {
            Object.Destroy(mActor);
            mActor = null;
        }
    }

    /// <summary>
    /// 玩法建筑打开玩法；未解锁的关卡提示；剧情关卡播放剧情；其他关卡打开关卡信息
    /// </summary>
    private void OnClick()
    {
        if (mGamePlayId != -1)
        {
            biz.OpenPlayMode(RefGamePlay.GetRefData(mGamePlayId).type);
            return;
        }
        if (!mChapterBiz.CheckChallengeUnlock(mBindChallengeId))
        {
            // A locked stage shows a tip and does not change the current challenge id.
            GameMessage.TipsMessage(GameMessage.GetLang("preLevelReq"), 200f, 1f);
            return;
        }
        // The current challenge is set before branching, for both story and ordinary stages.
        mChapterBiz.mChapterData.SetCurChallengeId(mBindChallengeId);
        RefChallenge refChallenge = RefChallenge.GetRefdata(mBindChallengeId);
        if (refChallenge.challengeType == ChapterLevelType.Story)
        {
            // The map and main windows close before the story opens. StoryModeWin reopens them
            // when it closes while the main stage is on the chapter map.
            Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
            StoryWinBiz bizData = new StoryWinBiz(refChallenge.DialogueIndex, true, null);
            Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", bizData, null);
            return;
        }
        // StageInfoMgr is initialized with this stage before its window opens.
        Singleton<StageInfoMgr>.Instance.Init(mBindChallengeId);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
    }

    private void OnPress(PointerEventData _eventData)
    {
        if (mMesh != null)
        {
            mMesh.SetPress(true);
        }
    }

    private void OnPressEnd()
    {
        if (mMesh != null)
        {
            mMesh.SetPress(false);
        }
    }
}
