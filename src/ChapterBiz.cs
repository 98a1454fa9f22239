/*
 * Sets up the chapter layer of the world map once, in the constructor. It registers itself on
 * WorldMapEnviroMgr and builds its ChapterView. For every configured chapter it finds the island
 * object, adds a WorldMapChapter and a BoxCollider set from the chapter table, and keeps the
 * component in mapChapterList. The query methods then hand unlock and star checks to ChapterModel,
 * and look up islands in mapChapterList by their bound chapter id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 章节业务：章节数据、世界地图上的各章节岛屿以及它们的显示。
/// 创建时挂到 WorldMapEnviroMgr 上，并把每个章节绑定到世界地图上它的岛屿。
/// </summary>
public class ChapterBiz : CatBizBase
{
    public ChapterModel mChapterData;

    public ChapterView mChapterView;

    public List<WorldMapChapter> mapChapterList = new List<WorldMapChapter>();

    public ChapterBiz(ChapterModel _chapterData)
    {
        mChapterData = _chapterData;
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz = this;
        mChapterView = new ChapterView(this);

        // 每个章节的岛屿在 World_Static 下，点击物体是岛屿下的 BoxColliderRoot
        GameObject worldStatic = GameObject.Find("World_Static");
        List<RefChapter> chapterList = mChapterData.GetChapterList();
        for (int i = 0; i < chapterList.Count; i++)
        {
            RefChapter refChapter = chapterList[i];
            Transform island = worldStatic.transform.Find(refChapter.IslandResourceName);
            // An empty BoxColliderRoot means the island object itself takes the collider and the
            // WorldMapChapter; otherwise the named child does.
            Transform root = string.IsNullOrEmpty(refChapter.BoxColliderRoot) ? island : island.Find(refChapter.BoxColliderRoot);
            WorldMapChapter chapter = UGUITool.AddMissingComponent<WorldMapChapter>(root.gameObject);
            chapter.cameraMinZoom = refChapter.CameraMinZoom;
            chapter.cameraMaxZoom = refChapter.CameraMaxZoom;
            chapter.cameraMaxDragDist = refChapter.CameraMaxDragDist;
            chapter.CenterPoint = refChapter.CenterPoint;
            BoxCollider collider = UGUITool.AddMissingComponent<BoxCollider>(root.gameObject);
            collider.size = refChapter.BoxColliderSize;
            collider.center = refChapter.BoxColliderCenter;
            chapter.BindChapterId(this, refChapter.ChapterId);
            mapChapterList.Add(chapter);
        }
        // The anchor is shown only after every island is bound. Reading Value requires the model
        // to have a current chapter id.
        mChapterView.ShowAnchor(mChapterData.GetCurChapterId().Value);
    }

    /// <summary>
    /// 章节在当前难度下是否解锁
    /// </summary>
    public bool CheckChapterUnlock(int _chapterId, NormalOrElite _difficulty)
    {
        // Elite and normal unlocks are checked separately by the model, and any difficulty other
        // than Elite is treated as normal.
        if (_difficulty == NormalOrElite.Elite)
        {
            return mChapterData.CheckEliteChapterUnlock(_chapterId);
        }
        return mChapterData.CheckNormalChapterIsUnlock(_chapterId);
    }

    public bool CheckChallengeUnlock(int _challengeId)
    {
        return mChapterData.CheckChallengeUnlock(_challengeId);
    }

    public int GetChallengeStarData(int _challengeId)
    {
        return mChapterData.GetChallengeStarData(_challengeId);
    }

    public WorldMapChapter GetCurWorldMapChapter()
    {
        // Requires a current chapter id, and returns null when no island is bound to it.
        return GetWorldMapChapter(mChapterData.GetCurChapterId().Value);
    }

    /// <summary>
    /// 没有绑定该章节的岛屿时返回 null
    /// </summary>
    public WorldMapChapter GetWorldMapChapter(int _chapterId)
    {
        // This is a linear scan: if two islands share an id, the earlier one in the list is
        // returned.
        for (int i = 0; i < mapChapterList.Count; i++)
        {
            if (mapChapterList[i].mBindChapterId == _chapterId)
            {
                return mapChapterList[i];
            }
        }
        return null;
    }
}
