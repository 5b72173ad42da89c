/*
 * Keeps a clock offset between this device and the server and derives server-aligned times from
 * it. SetServerTS stores the offset in whole seconds. GetUtcTimeNow and GetLocalTimeNow subtract
 * it from the device clock, and the timestamp, day-count and remaining-time helpers build on
 * GetUtcTimeNow. Until SetServerTS runs the offset is 0, so the helpers follow the device clock.
 */
using UnityEngine;
using System;

public class TimeUtil : MonoBehaviour
{
    static int _serverOffset;
    static int _serverTS = 0;

    public static void SetServerTS(int sts)
    {
        _serverTS = sts;
        DateTime d1 = new System.DateTime(1970, 1, 1, 0, 0, 0);
        TimeSpan t1 = System.DateTime.UtcNow - d1;
        double now = t1.TotalSeconds;

        // The offset is device seconds minus server seconds: a device at 1100 and a server at 1000
        // give 100, which later calls subtract.
        _serverOffset = (int)now - _serverTS;
    }

    //得到服务器UTC时间
    public static DateTime GetUtcTimeNow()
    {
        DateTime curTime = System.DateTime.UtcNow;
        curTime = curTime.AddSeconds(-_serverOffset);
        return curTime;
    }

    //得到本地时间
    public static DateTime GetLocalTimeNow()
    {
        DateTime curTime = System.DateTime.Now;
        curTime = curTime.AddSeconds(-_serverOffset);
        return curTime;
    }

    //获取从创建角色到现在的天数
    public static int GetCreateDays()
    {
        // Counts whole days since the role was created, starting from 1: created 30 hours ago
        // gives 108000 / 86400 = 1, plus 1 = 2.
        int days = ((int)GetLocalTS() - UserRoleManager.Instance.userRoleInfo.srvData.create_time) / 86400 + 1;
        return days;
    }

    public static int GetCreateDaysHours()
    {
        // Hours past the last full day since creation: 30 hours gives 108000 % 86400 = 21600, and
        // 21600 / 3600 = 6.
        int hours = (((int)GetLocalTS() - UserRoleManager.Instance.userRoleInfo.srvData.create_time) % 86400)/3600;
        return hours;
    }

    public static int CompareLocalTimeTs(int sts)
    {
        int localTS = (int)GetLocalTS();

        if (localTS > sts) { return 1; }
        if (localTS < sts) { return -1; }
        return 0;
    }

    /// <summary>
    /// Returns fractional Unix seconds on the server-aligned UTC clock; callers that cast to int
    /// drop the fraction.
    /// </summary>
    public static double GetLocalTS()
    {
        DateTime d1 = new System.DateTime(1970, 1, 1, 0, 0, 0);
        return (GetUtcTimeNow() - d1).TotalSeconds;
    }

    //通过服务器秒数来得到DateTime的时间
    public static DateTime GetServerTS(int sts)
    {
        DateTime curTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        curTime = curTime.AddSeconds(sts);
        return curTime;
    }

    //获取今年的第几天
    public static int GetDayOfYear()
    {
        return GetUtcTimeNow().DayOfYear;
    }

    public static int GetDayOfMonth()
    {
        return GetUtcTimeNow().Day;
    }
    public static int GetMonth()
    {
        return GetUtcTimeNow().Month;
    }
    //通过since1970SecUtc和服务器的UTC时间获取时间差，返回时间差
    public static TimeSpan GetTimeSpanUtcNow(int since1970SecUtc)
    {
        DateTime d2 = GetServerTS(since1970SecUtc);
        TimeSpan t2 = GetUtcTimeNow() - d2;
        return t2;
    }

    //获取剩余时长
    public static double GetRemainTimeWithSince1970SecUtc(int since1970SecUtc, int expireSec)
    {
        // A start time in the future returns the full expireSec; otherwise the result is expireSec
        // minus the time elapsed, floored at 0. Started 40 s ago with a 60 s expiry, it returns
        // 20.
        DateTime d2 = GetServerTS(since1970SecUtc);
        TimeSpan t2 = GetUtcTimeNow() - d2;
        if (t2.TotalSeconds <= 0)
        {
            return expireSec;
        }
        double timeout = expireSec - t2.TotalSeconds;
        if (timeout <= 0)
        {
            timeout = 0;
        }
        return timeout;
    }

    //客户端自己通过时区获得时间
    public static DateTime GetDateTimeWithTimeZoneOffset(int offsetSec)
    {
        // offsetSec is added to server UTC; 28800, for example, gives a time 8 hours ahead.
        DateTime curTime = GetUtcTimeNow();
        curTime = curTime.AddSeconds(offsetSec);
        return curTime;
    }

}
