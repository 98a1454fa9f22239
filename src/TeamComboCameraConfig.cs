using System;
using UnityEngine;
using NetClient;
#if UNITY_EDITOR
using UnityEditor;
#endif

//组队连技相机
public class TeamComboCameraConfig : ScriptableObject
{
    //ActorShowInfo
    public int TraceCount;
    public float TraceDuration;
    public float CameraDistance;
    //MaxRotAngle    直线移动角度范围： 取值范围【-360度，360度】 对应技能释放最大角度
    //AngularVelocity    旋转角速度：0.1-1000(单位 度/秒)    视野平航 1
    public float MaxRotAngle;
    public float AngularVelocity;
    [Obsolete]
    public bool UseTPS;
    [Obsolete]
    public bool CutCamera;
    [Obsolete]
    public float TpsRotateUpDownAngle;
    //TpsDistance    相机视野距离 技能起始位置 2 
    [Obsolete]
    public float TpsDistance;
};
