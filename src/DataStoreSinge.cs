/*
 * Adds a separate singleton on top of DataStore with write helpers that pass SQL straight to
 * DBManager.executeUpdate. The base class syncs from JSON instead.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LitJson;


/// <summary>
/// 单机版主要将数据库接口封装好，业务层只负责查数据，不用写数据库，还是以之前的OperateLocalData的方式来实现单机版
/// </summary>
public class DataStoreSinge : DataStore
{
    private static DataStoreSinge _instance = null;
    /// <summary>
    /// Hides DataStore.Instance, so the two singletons are distinct objects with separate state.
    /// </summary>
    new public static DataStoreSinge Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataStoreSinge();
                _instance.init();
            }
            return _instance;
        }
    }

    void init()
    {
        RegistEventMapping();
    }

    void RegistEventMapping()
    {
    }

    /// <summary>
    /// For example, flds [hp, lv], types [INTEGER, INTEGER], vals ["5","2"], conditions [id] and
    /// conditionsValues ["7"] give update T set "hp"=?,"lv"=? where id=? bound to 5, 2, "7".
    /// </summary>
    public void executeUpdate(List<string> flds, List<string> types, List<string> vals, List<string> conditions, List<string> conditionsValues, string tableName)
    {
        List<object> values = new List<object>();
        List<string> strList = new List<string>();
        List<string> strListOff = new List<string>();
        string sql = "update " + tableName + " set ";
        foreach (string str in flds)
        {
            strList.Add("\"" + str + "\"=?");
        }

        // The where clause is only added when there are conditions.
        string condition = "";
        if (conditions != null && conditions.Count > 0)
        {
            condition = " where ";
            for (int i = 0; i < conditions.Count; i++)
            {
                if (i == 0)
                {
                    condition = condition + conditions[i] + "=?";
                }
                else
                {
                    condition = condition + " and " + conditions[i] + "=?";
                }
            }
        }

        // Conversion is driven by vals.Count, so types needs at least that many entries and its
        // order must match vals.
        for (int i = 0; i < vals.Count; i++)
        {
            object _val = getColumnValue(types[i], vals[i]);
            values.Add(_val);
        }

        if (conditions != null && conditions.Count > 0)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                // Condition values are bound as strings, without type conversion.
                values.Add(conditionsValues[i]);
            }
        }

        sql += string.Join(",", strList.ToArray());
        sql += condition;
        DBManager.Instance.executeUpdate(sql, values.ToArray());
    }

    //update, insert, delete,
    public void excuteSql(string sql)
    {
        // Passes null options, so the SQL must be complete with no placeholders.
        DBManager.Instance.executeUpdate(sql, null);
    }

    /// <summary>
    /// 通过类型和值的字母转换
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private object getColumnValue(string type, string value)
    {
        // Int32.Parse and Single.Parse use the current culture, and non-numeric text throws
        // FormatException.
        if (type == "INTEGER")
        {
            return Int32.Parse(value);
        }
        else if (type == "FLOAT")
        {
            return Single.Parse(value);
        }
        else
        {
            return value;
        }
    }

}
