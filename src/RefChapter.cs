/*
 * Holds chapter rows with layout, camera, collider and challenge-list data, plus a key lookup and
 * a cached list of all chapters. Unlike the other lookups in this document, GetRefData returns
 * null for a missing ID after logging it.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 章节 refchapter.json
/// </summary>
public class RefChapter : CatConfigDataBase<RefChapter>
{
    //public fields
    [PrimaryKey]
    public int ChapterId;
    public string Name;
    public string PrefabName;
    public string IslandResourceName;
    public List<int> ChallengeIds;
    public int ReqChapterId;
    public int PostChapterId;
    public float CameraMinZoom;
    public float CameraMaxZoom;
    public float CameraMaxDragDist;
    public Vector3 CameraRot;
    public Vector3 AnchorPos;
    public string LineName;
    public string BoxColliderRoot;
    public Vector3 BoxColliderSize;
    public Vector3 BoxColliderCenter;
    public Vector3 CenterPoint;
    public float CameraZoomInRotX;
    public float CameraZoomOutRotX;
    public float AreaMapMaxInnerDist;
    public float AreaMapMinInnerDist;
    public List<int> EliteID;
    public IslandType ChapterType;

    // 路线编辑相机默认坐标
    public Vector3 CameraPos;
    // 路线编辑相机默认zoom值
    public float CameraZoom;
    /// <summary>
    /// 戒塔数据缓存
    /// </summary>
    private static List<RefChapter> mRefChapterList;

    //通过ID取表格中的数据
    public static RefChapter GetRefData(int id)
    {
        RefChapter refData = null;
        refData = CatConfigDataBase<RefChapter>.GetDataByKey(id);
        // No fallback row is created here, so a missing ID yields null and every caller must check
        // for it.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefChapter doesn't exist key : {0}", id));
        }
        return refData;
    }




    /// <summary>
    /// 获取所有戒塔数据
    /// </summary>
    public static List<RefChapter> GetAllChapter()
    {
        // The list is built once from GetAll, keeps that order and is handed out as the same
        // instance on every call. Edits by one caller are seen by all later callers, and later
        // table changes are not picked up.
        if (mRefChapterList != null) return mRefChapterList;
        mRefChapterList = new List<RefChapter>();
        RefChapter[] all = CatConfigDataBase<RefChapter>.GetAll();

        for (int i = 0; i < all.Length; i++)
            mRefChapterList.Add(all[i]);
        return mRefChapterList;
    }
}
