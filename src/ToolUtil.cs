/*
 * Static helpers for parsing config strings, reading Unix time, and drawing weighted or ranged
 * random numbers from one shared System.Random.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

using Ixvovik;

public class ToolUtil
{
    //本项目数据解析使用解析表达式的方式
    public static Dictionary<string, string> SplitByEquals(string para)
    {
        // Parses "a=1,b=2" into {a:1, b:2} and skips empty segments left by doubled or trailing
        // commas. Text after a second '=' is dropped, and a segment with no '=' or a repeated key
        // throws.
        Dictionary<string, string> ret = new Dictionary<string, string>();
        string[] contents = para.Split(',');
        for (int i = 0; i < contents.Length; ++i)
        {
            if (contents[i] != string.Empty)
            {
                string content = contents[i];
                string[] irregularData = content.Split('=');
                ret.Add(irregularData[0], irregularData[1]);
            }
        }
        return ret;
    }

    //解析
    public static List<int> splitByOr(string para)
    {
        // Parses "1|5|9" into [1,5,9]; Convert.ToInt32 throws on any piece that is not a number,
        // including an empty one.
        List<int> or = new List<int>();
        string[] orS = para.Split('|');
        for (int i = 0; i < orS.Length; ++i)
        {
            or.Add(Convert.ToInt32(orS[i]));
        }
        return or;
    }

    //判断字符是否是空
    public static bool isEmpty(string val)
    {
        return string.IsNullOrEmpty(val);
    }

    //获取当前时间的的时间戳
    public static int getTimeNow()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The millisecond total is truncated to long before dividing by 1000, giving whole
        // seconds.
        return (int)((long)ts.TotalMilliseconds / 1000);
    }


    private static System.Random sharedRandom = new System.Random();

    //看这个里面哪个物品RATE出来
    public static int hitRate(string[] rate)
    {
        //将概率扩充
        int extendAmness = 1000;
        //将概率空间1-X的数字序列，生成随机数

        int totalNum = 0;
        // Each rate is scaled by 1000 into an integer weight: "0.2" and "0.3" give 200 and 300,
        // for a total of 500.
        int[] rateIntData = new int[rate.Length];
        for (int i = 0; i < rate.Length; i++)
        {
            //将概率扩充成整数
            int value = (int)(float.Parse(rate[i]) * extendAmness);
            rateIntData[i] = value;
            totalNum += value;
        }

        // Next(1000) yields 0 to 999, so the roll runs from 1 to 1000.
        int random = 1 + sharedRandom.Next(extendAmness);//返回的是1到extendAmness之间的数


        float last = 0;
        float cur = 0;

        // The bounds are rescaled to 1000, so weights count relative to their total: 200/500
        // covers (0,400] and 300/500 covers (400,1000], so a roll of 450 returns index 1. When
        // every weight is 0 the bounds become NaN, no comparison holds, and 0 is returned.
        for (int j = 0; j < rateIntData.Length; j++)
        {
            cur = last;
            last += (float)(rateIntData[j]) / (float)totalNum * extendAmness;
            //这个随机数落在这个范围 返回j  就是rate里对应的数据  开始时last为0 cur为0
            if (cur < random && random <= last)
            {
                return j;
            }
        }
        //没有落在任何范围时返回0
        return 0;
    }
    //得到某个范围的随机数
    public static int getRateInRange(int min, int max)
    {

        // Returns an integer from min to max inclusive; Next excludes its upper bound, hence max +
        // 1.
        int range = max - min;

        //min与max相等
        if (range == 0)
        {
            return min;
        }

        sharedRandom.Next(min, max + 1);
        //返回min~max之间的随机数
        int random = sharedRandom.Next(min, max + 1);
        return random;
    }


    public static int getTodayNumOfYear()
    {
        return System.DateTime.Now.DayOfYear;
    }

    //以time（s）为参数查计算哪一年的第几天
    public static int getDayNumOfYear(int time)
    {
        // For example, time 86400 gives 2 January, day 2.
        DateTime dt = new DateTime(1970, 1, 1).AddSeconds(time);
        return dt.DayOfYear;
    }

    //得到当前的UTC时间
    public static int getNowUtcSeconds()
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
        return (int)(System.DateTime.UtcNow - dt).TotalSeconds;
    }
}
