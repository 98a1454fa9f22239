/*
 * Time helpers for the game client. They convert between DateTime and epoch-based counts, format
 * second counts as clock or unit text, and keep a client estimate of server time.
 * RequestServerTime stores a single callback and sends a server-time request. OnRecv_ServerTime
 * handles the reply: it saves the server's DateTime in serverTime and the local moment in
 * curTimeBase, then fires and clears the callback. GetCurrentTimeByClient adds the local time
 * passed since curTimeBase to serverTime. Text formatting goes through StringUtil.StringBuild and
 * GameMessage localization.
 */
using UnityEngine;
using System;
using NetProto;
using NetClient;

public class TimeUtil
{
    /// <summary>
    /// serverTime and curTimeBase are written together on a successful sync and read together by
    /// GetCurrentTimeByClient.
    /// </summary>
    public static DateTime serverTime = new DateTime();
    public static DateTime curTimeBase = new DateTime();
    public static DateTime dt_1970 = new DateTime(1970, 1, 1);
    public static System.DateTime dt_2014 = new System.DateTime(2014, 01, 01, 0, 0, 0, 0);
    /// <summary>
    /// Holds one pending callback; a second request made before a reply replaces the first
    /// callback.
    /// </summary>
    static Action<bool> getServerTimeCallBack = null;
    public static string GetNowTimeString()
    {
        return DateTime.Now.ToString("HH:mm:ss.fff");
    }

    public static DateTime FromUTC(long utc)
    {
        DateTime baseTime = DateTime.MinValue;
        // The epoch is shifted into the local zone so that offsets line up with local DateTime
        // values. utc is in milliseconds, while ToUTC returns seconds.
        baseTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970).AddMilliseconds(utc);
        return baseTime;
    }

    public static int ToUTC(DateTime time)
    {
        DateTime baseTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        // Returns seconds as an int, not milliseconds.
        return (int)time.Subtract(baseTime).TotalSeconds;
    }

    public static long GetNowTimeMs()
    {
        DateTime baseTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        TimeSpan curTimeSpan = DateTime.Now.Subtract(baseTime);
        return (long)curTimeSpan.TotalMilliseconds;
    }

    /// <summary>
    /// 获得今天零点的时间戳
    /// </summary>
    public static long GetTodayZeroClock()
    {
        DateTime now = DateTime.Now;
        // Date drops the time of day, so the result is local midnight in milliseconds from the
        // epoch.
        DateTime todayZeroClock = now.Date;
        DateTime baseTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        return (long)todayZeroClock.Subtract(baseTime).TotalMilliseconds;
    }

    /// <summary>
    /// 将秒数转化成00:00:00的样式
    /// </summary>
    /// <returns>字符串.</returns>
    /// <param name="_seconds">欧.</param>
    public static string ConvertSecondsToFormatStringHMS(int _seconds)
    {
        // Hours do not wrap at 24. Example: 90061 gives "25:01:01".
        int h = _seconds / 3600;
        int m = _seconds / 60 % 60;
        int s = _seconds % 60;

        return StringUtil.StringBuild(h.ToString("D2"), ":", m.ToString("D2"), ":", s.ToString("D2"));
    }
    public static string ConvertSecondsToFormatStringMS(int _seconds)
    {
        // Hours are dropped. Example: 3725 gives "02:05".
        int m = _seconds / 60 % 60;
        int s = _seconds % 60;
        return StringUtil.StringBuild(m.ToString("D2"), ":", s.ToString("D2"));
    }

    /// <summary>
    /// 将秒数转化成最大时间单位的文本(天/小时/分钟/秒).
    /// </summary>
    /// <returns>字符串.</returns>
    /// <param name="_seconds">欧.</param>
    public static string ConvertSecondsToString(int _seconds)
    {
        // Only the largest non-zero unit is shown, truncated. Example: 7322 gives 2 with the Hour
        // text, and 0 gives 0 with the Second text.
        int d = _seconds / 86400;
        if (d > 0)
        {
            return StringUtil.StringBuild(d, GameMessage.GetLang("Day"));
        }

        int h = _seconds / 3600;
        if (h > 0)
        {
            return StringUtil.StringBuild(h, GameMessage.GetLang("Hour"));
        }

        int m = _seconds / 60 % 60;

        if (m > 0)
        {
            return StringUtil.StringBuild(m, GameMessage.GetLang("Minute"));
        }
        int s = _seconds % 60;

        return StringUtil.StringBuild(s, GameMessage.GetLang("Second"));
    }

    /// <summary>
    /// 将秒数转换离线加速的文本格式
    /// </summary>
    public static string ConvertOffLineTimeString(int _seconds)
    {
        string tips = string.Empty;

        // Each unit is the whole total, not a remainder, and each test needs more than 1. Example:
        // exactly 7 days gives week 1, so it falls to the day branch with 7. 90 seconds gives min
        // 1, so it falls to OfflineTimeTips_1.
        int week = _seconds / (7 * 24 * 3600);
        int day = _seconds / (24 * 3600);
        int hour = _seconds / (3600);
        int min = _seconds / 60;

        if (week > 1)
        {
            tips = GameMessage.GetLang("OfflineTimeTips_5");
        }
        else if (day > 1)
        {
            tips = string.Format(GameMessage.GetLang("OfflineTimeTips_4"), day);
        }
        else if (hour > 1)
        {
            tips = string.Format(GameMessage.GetLang("OfflineTimeTips_3"), hour);
        }
        else if (min > 1)
        {
            tips = string.Format(GameMessage.GetLang("OfflineTimeTips_2"), min);
        }
        else
        {
            tips = GameMessage.GetLang("OfflineTimeTips_1");
        }

        return tips;
    }

    /// <summary>
    /// 计算日期
    /// </summary>
    public static DateTime GetDataTime(int time)
    {
        // time counts seconds from dt_2014; a negative value gives a date before it.
        TimeSpan span = new TimeSpan(0, 0, time);

        DateTime dtime = dt_2014.Add(span);
        return dtime;
    }

    public static string GetNormTimeFormat(DateTime _datetime)
    {
        // Month and day are padded to two digits, while the year is not.
        return StringUtil.StringBuild(_datetime.Year.ToString(), ".", _datetime.Month.ToString("D2"), ".", _datetime.Day.ToString("D2"));
    }

    public static double GetDeltaTimeInSeconds(DateTime time1, DateTime time2)
    {
        // Positive when time1 is the later of the two.
        TimeSpan deltaTime = time1 - time2;
        return deltaTime.TotalSeconds;
    }

    /// <summary>
    /// 将秒数转化成00:00:00的样式, 当有天数时会包含天数
    /// </summary>
    public static string ConvertSecondsToStringByActivity(int _seconds)
    {
        string str = string.Empty;

        int d = _seconds / 86400;
        // Hours wrap at 24 here because days are shown separately. Example: 90061 gives 1, the Day
        // text, then " 01:01:01".
        int h = _seconds / 3600 % 24;
        int m = _seconds / 60 % 60;
        int s = _seconds % 60;

        if (d > 0)
        {
            str = StringUtil.StringBuild(d.ToString(), GameMessage.GetLang("Day"), " ", h.ToString("D2"), ":", m.ToString("D2"), ":", s.ToString("D2"));
        }
        else
        {
            str = StringUtil.StringBuild(h.ToString("D2"), ":", m.ToString("D2"), ":", s.ToString("D2"));
        }

        return str;
    }

    public static void RequestServerTime(Action<bool> _callBack = null)
    {
        // The callback is stored before sending, so OnRecv_ServerTime can find it when the reply
        // arrives.
        getServerTimeCallBack = _callBack;
        RequestServerTime(OnRecv_ServerTime);
    }

    public static DateTime GetCurrentTimeByClient()
    {
        // Before any successful sync, both fields hold the default DateTime, so this returns
        // DateTime.Now.
        return serverTime + (DateTime.Now - curTimeBase);
    }

    static void RequestServerTime(Action<ProtoSend, ProtoRecv> _handler)
    {
        GetServerTime testUserLogin = new GetServerTime();
        ProtoSend request =
            new ProtoSend(OutCodes.GetServerTime, MessageType.Request, (byte)c2s_message_code.c2s_get_server_time, testUserLogin, true);

        // The reply is routed to _handler, which the public overload sets to OnRecv_ServerTime.
        LogicSession.Instance.InteralSend(request, _handler);
    }

    static void OnRecv_ServerTime(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // A failure reply reports false and clears the callback; serverTime and curTimeBase
            // keep their earlier values.
            case InCodes.OpNg:
                if (getServerTimeCallBack != null)
                {
                    getServerTimeCallBack(false);
                    getServerTimeCallBack = null;
                }
                break;
            case InCodes.GetServerTimeOk:
                DateTime localTime = DateTime.Now;

                GetServerTimeOk gstOk = new GetServerTimeOk();
                _protoRecv.UnPack(gstOk);

                serverTime = new DateTime((int)gstOk._year, (int)gstOk._month, (int)gstOk._day,
                    (int)gstOk._hour, (int)gstOk._minute, (int)gstOk._second);
                // localTime was read before unpacking, so localTime minus DateTime.Now is zero or
                // negative, and this moves serverTime back by the time the unpacking took.
                serverTime = serverTime.Add(localTime - DateTime.Now);

                curTimeBase = DateTime.Now;

                // The callback is cleared after it runs, so a later reply does not call it again.
                // Reply codes other than these two leave it waiting.
                if (getServerTimeCallBack != null)
                {
                    getServerTimeCallBack(true);
                    getServerTimeCallBack = null;
                }
                break;
        }
    }
}
