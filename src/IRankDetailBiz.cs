/*
 * Requests rank details, taking a parameterless Action callback.
 */
using System;

public interface IRankDetailBiz
{
    void ReqRankDetail(Action _cb);
}
