/*
 * Holds an opponent's info and a power value for an async battle, with a 180 countdown.
 */
using UniRx;

public class AsyncBattleBiz : CatBizBase
{
    public OpponentInfo Playinfo;
    public int CurPower;
    public int countdown = 180;

    public AsyncBattleBiz(OpponentInfo _info, int _curPower)
    {
        Playinfo = _info;
        CurPower = _curPower;
    }
}
