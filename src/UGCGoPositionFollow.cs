/*
 * Sinks this object below its starting height by Curvature times the squared X and Z distances to
 * the camera pivot's parent. Start picks that parent by IsInworld and caches the starting Y;
 * Update recomputes only when the parent moves.
 */
using UnityEngine;
using UnityEngine.Events;

public class UGCGoPositionFollow : MonoBehaviour
{
    //照顾两种场景的高度平方系数
    public float Curvature = 0.002f;

    public bool IsInworld = false;

    //父节点
    Transform mUGCCameraPovitParent;
    //自身的transform
    Transform mCacheTranform;
    float mOriginalPosY;

    void Start()
    {
        // Start overwrites any inspector value of Curvature with 0.002.
        if (!IsInworld)
        {
            Curvature = 0.002f;
        }
        else
        {
            Curvature = 0.002f;
        }
        mUGCCameraPovitParent = IsInworld ? SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.CameraPivot.parent : SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.GoUGCCameraPivot.transform.parent;
       
        mCacheTranform = transform;
        mOriginalPosY = mCacheTranform.position.y;
    }

    Vector3 oldPos = Vector3.zero;

    void Update()
    {
        //因为位置只在W,E操作时才会变，所以不需要每帧计算
        Vector3 localPos = mUGCCameraPovitParent.position;
        if(localPos != oldPos)
        {
            Vector3 selfPos = mCacheTranform.position;
            float offsetX = (localPos.x - selfPos.x) * (localPos.x - selfPos.x) * Curvature;
            float offsetZ = (localPos.z - selfPos.z) * (localPos.z - selfPos.z) * Curvature;
            // Example: with Curvature 0.002 and offsets of 30 and 40, newY is -(1.8 + 3.2) = -5.
            float newY = -offsetX - offsetZ;
            mCacheTranform.position = Unity.SetY(selfPos,mOriginalPosY + newY);
            oldPos = localPos;
        }
    }
}
