/*
 * Holds the path-following state of a networked move: waypoints, the segment being approached with
 * its remaining length, direction, position and speed. JudgeReach marks arrival and Clear resets
 * everything for reuse.
 */
using System.Collections.Generic;

public class NetMoveAlongCmd
{
    public uint SetLocalTime;           //实现逻辑表现
    public bool IsActivity;             //进入Action状态

    public List<UnityEngine.Vector2> PosV2s = new List<UnityEngine.Vector2>();         //路径点
    
    public ushort SegIdx;               //当前正在靠近路径点的Idx
    public float SegLengthLeft;         //距离当前点还剩多长路
    public UnityEngine.Vector2 DirV2;           //速度方向

    public UnityEngine.Vector2 PosV2;           //当前位置
    public float StopR = 0.01f;         //已方向停步、到达
    public bool IsReach;                //是否已经到达目标点
    public bool ReachStand = true;      //是否到达目标点后站立，寻路功能用
    public float Speed = 2.0f;          //行进速度



    public uint LastUpdateTime;         //上一次更新时间

    /// <summary>
    /// Needs at least one waypoint or the indexer throws; arrival means within a fixed 0.01 of the
    /// last point.
    /// </summary>
    public void JudgeReach()
    {
        UnityEngine.Vector2 lastPos = PosV2s[PosV2s.Count - 1];
        if ((lastPos - PosV2).magnitude <= 0.01)
            IsReach = true;
    }

    public void Clear()
    {
        IsActivity          = false;
        PosV2s.Clear();
        SegIdx              = 0;
        SegLengthLeft       = 0;
        DirV2               = UnityEngine.Vector2.zero;
        PosV2               = UnityEngine.Vector2.zero;
        StopR               = 0.01f;
        IsReach             = false;
        // Clear leaves ReachStand false and Speed 0, not the initializer values.
        ReachStand          = false;
        Speed               = 0;
        LastUpdateTime      = 0;
    }
}
