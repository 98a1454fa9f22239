/// <summary>
/// Holds a timed networked move made of remaining time, last update time, current position and
/// direction; Clear zeroes every field except SetLocalTime so the object can be reused.
/// </summary>
public class NetMoveCmd
{
    public uint SetLocalTime;    //实现逻辑表现
    public bool IsActivity;      //进入Action状态
    public uint Time;            //剩余时间
    public uint LastTime;        //上一次更新时间
    public UnityEngine.Vector2 PosV2;  //当前位置
    public UnityEngine.Vector2 DirV2;  //方向

    public void Clear()
    {
        IsActivity  = false;
        Time        = 0;
        LastTime    = 0;
        PosV2       = UnityEngine.Vector2.zero;
        DirV2       = UnityEngine.Vector2.zero;
    }
}
