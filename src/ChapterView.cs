/*
 * Keeps one anchor object at the current chapter's configured position, and switches the sphere
 * colliders of every island bound in the biz's mapChapterList on or off.
 */
using UnityEngine;

/// <summary>
/// 世界地图上章节的显示：当前章节的锚点，以及各岛屿的点击碰撞开关。
/// </summary>
public class ChapterView
{
    public GameObject mGoAnchor;

    private ChapterBiz mBiz;

    public ChapterView(ChapterBiz _biz)
    {
        mBiz = _biz;
        mGoAnchor = new GameObject("Go_ChapterAnchor");
        // The anchor starts hidden, and in this class only ShowAnchor makes it visible.
        mGoAnchor.SetActive(false);
    }

    /// <summary>
    /// 锚点放在章节配置的 AnchorPos 上
    /// </summary>
    public void ShowAnchor(int _chapterId)
    {
        RefChapter refChapter = RefChapter.GetRefData(_chapterId);
        if (refChapter == null)
        {
            // An unknown chapter id leaves the anchor's position and visibility unchanged.
            return;
        }
        mGoAnchor.transform.localPosition = refChapter.AnchorPos;
        mGoAnchor.SetActive(true);
    }

    /// <summary>
    /// 打开或关闭所有岛屿的球形碰撞（进入章节时关闭，免得点到其他岛屿）
    /// </summary>
    public void SphereColliderOpen(bool _open)
    {
        GameObject worldStatic = GameObject.Find("World_Static");
        for (int i = 0; i < mBiz.mapChapterList.Count; i++)
        {
            Transform island = worldStatic.transform.Find(mBiz.mapChapterList[i].mRefChapter.IslandResourceName);
            // Only active child colliders are found, because the default GetComponentsInChildren
            // skips inactive objects.
            SphereCollider[] colliders = island.GetComponentsInChildren<SphereCollider>();
            for (int j = 0; j < colliders.Length; j++)
            {
                colliders[j].enabled = _open;
            }
        }
    }
}
