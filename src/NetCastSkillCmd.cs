/*
 * Holds the state of one networked skill cast: where and how it was cast, an optional target, a
 * direct move with position, direction, speed and time, and a path move along waypoints.
 * JudgeReach marks arrival at the last waypoint, and Clear resets the fields so the object can be
 * reused.
 */
using System.Collections.Generic;

public class NetCastSkillCmd
{
    public uint SetLocalTime;           //实现逻辑表现
    public bool IsActivity;             //进入Action状态
    public bool Raceable;               //动作是否允许别的动作（主动支持的动作）打断，默认不被打断，Actor通知动作，共享的系统资源会被抢占权限

    public bool WithTarget;             //是否用特定目标作为技能的作用目标
    public ushort TargetInstId;         //目标实体的InstId
    public Actor TargetActor;           //目标Actor.
    public UnityEngine.Vector2 TargetPosV2;      //目标位置

    public UnityEngine.Vector2 CastPosV2;        //发技能时我的坐标
    public float CastRot;               //发技能时我的旋转
    public uint SkillId;                //技能ID
    public uint SkillInstId;            //技能实例ID
    public bool ExecuteFlag;            //Action状态执行完毕
    public bool IsComplete;             //动作整个生命周期完毕

    public float LastSKillRotate = 0;   //给个skill Rotate初始值

    public bool IsSkillMove;


    public UnityEngine.Vector2 MovePosV2;        //目标位置
    public UnityEngine.Vector2 MoveDirV2;        //位移方向，如果设置了目标对象，则后面两个方向在每帧自动计算
    public float MoveSpeed;             //位移速度

    public float MoveTime;              //位移持续时间,如果只设置该参数，则位置移动在指定时间完成 //若是URF的时间，则需要用到技能的淡出状态

    

    public bool IsSkillMoveAlong;
    public uint MoveAlongTime;          //总的位移时间 

    /// <summary>
    /// Created once by the initializer and only emptied, not replaced, by Clear, so a held
    /// reference to the list stays valid across reuse.
    /// </summary>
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
    /// PosV2s must hold at least one point, because on an empty list the index Count - 1 is -1 and
    /// the indexer throws; this method only ever sets IsReach to true and never back to false.
    /// </summary>
    public void JudgeReach()
    {
        UnityEngine.Vector2 lastPos = PosV2s[PosV2s.Count - 1];
        // Uses a fixed distance of 0.01: for example, last point (3, 4) and PosV2 (3, 4.005) are
        // 0.005 apart, so IsReach becomes true.
        if ((lastPos - PosV2).magnitude <= 0.01)
            IsReach = true;
    }



    /// <summary>
    /// Leaves SetLocalTime and LastSKillRotate as they were.
    /// </summary>
    public void Clear()
    {
        IsActivity      = false;
        Raceable        = false;

        WithTarget      = false;
        TargetInstId    = 0;
        TargetActor     = null;
        TargetPosV2      = UnityEngine.Vector2.zero;

        CastPosV2       = UnityEngine.Vector2.zero;
        CastRot         = 0;
        SkillId         = 0;
        SkillInstId     = 0;
        ExecuteFlag     = false;
        IsComplete      = false;
        IsSkillMove     = false;
        MovePosV2       = UnityEngine.Vector2.zero;
        MoveDirV2       = UnityEngine.Vector2.zero;
        MoveSpeed       = 0;
        MoveTime        = 0;

        IsSkillMoveAlong    = false;
        MoveAlongTime       = 0;
        PosV2s.Clear();
        SegIdx              = 0;
        SegLengthLeft       = 0;
        DirV2               = UnityEngine.Vector2.zero;
        PosV2               = UnityEngine.Vector2.zero;
        StopR               = 0.01f;
        IsReach             = false;
        // After Clear, ReachStand is false and Speed is 0 rather than the initializer values true
        // and 2.0, so a reused object needs both set again.
        ReachStand          = false;
        Speed               = 0;
        LastUpdateTime      = 0;
    }
}
