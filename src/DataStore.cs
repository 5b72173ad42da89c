using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LitJson;

/// <summary>
/// DataStore 缓存使用DB查询的数据，将使用DB查询的使用全部放到这里
/// 发送消息后需要添加，从DB中查询数据添加到这里面；
/// 调用handleDataSyncWithJsonString，处理数据到这
/// </summary>
public class DataStore
{
    public class NotifyItem
    {
        public string tbl;
        public int type;
        public Dictionary<string, object> data;
    }

    private static DataStore _instance = null;
    public static DataStore Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataStore();
                _instance.init();
            }
            return _instance;
        }
    }


    private bool _initialized = false;

    private Dictionary<string, DataDesc> _playerTables = new Dictionary<string, DataDesc>();
    public Dictionary<string, DataDesc> PlayerTables
    {
        get
        {
            return _playerTables;
        }
        set
        {
            _playerTables = value;
        }
    }

    private List<NotifyItem> _notifyList = new List<NotifyItem>();

    private void RegistEventMapping()
    {
    }

    #region 处理数据 

    /// <summary>
    /// json字符串
    /// 通过调用DataSync函数，调用这个函数
    /// </summary>
    /// <param name="json"></param>
    public void handleDataSyncWithJsonString(string json)
    {
        if (json == null || json == string.Empty)
        {
            Debug.Log(string.Format("handleDataSyncWithJsonString json string is empty"));
            return;
        }
        JsonData jsonObj = JsonMapper.ToObject(json);
        handleDataSync(jsonObj);
    }

    void AddToNotifyList(string tbl, int type, Dictionary<string, object> data)
    {
        NotifyItem item = new NotifyItem();
        item.tbl = tbl;
        item.type = type;
        item.data = data;
        _notifyList.Add(item);
    }

    void NotifyListeners(string tbl, int type, Dictionary<string, object> data)
    {
        if (_initialized)
        {
#if DebugMode
            string info = null;
            switch (type)
            {
                case 0:
                    info = "insert";
                    break;
                case 1:
                    info = "delete";
                    break;
                case 2:
                    info = "update";
                    break;
                default:
                    break;
            }
            if (info == null)
            {
                return;
            }

#endif

            EventDispatcher.SendEvent(tbl, tbl, type, data);
        }
    }

    /// <summary>
    /// 重置数据
    /// 这里面有执行sql语句的功能
    /// </summary>
    public void Reset()
    {
        initTables();
        _initialized = false;
    }

    public void Ready()
    {
        _initialized = true;
    }

    private void init()
    {
        RegistEventMapping();
    }


    /// <summary>
    /// 执行sql语句
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public List<Dictionary<string, object>> Query(string sql, params object[] options)
    {
        var result = DBManager.Instance.execute(sql, options);
        return result;
    }

    /// <summary>
    /// 处理接收到的数据
    /// </summary>
    /// <param name="json"></param>
    public void handleDataSync(JsonData json)
    {
#if DebugMode
        long t_start = DateTime.Now.Ticks;
#endif

        if (json != null)
        {
            _notifyList.Clear();
            Query("BEGIN");
            try
            {

            JsonData obj = json;
            if (((IDictionary)obj).Contains("update"))
            {
                JsonData datas = obj["update"];
                for (int i = 0; i < datas.Count; i++)
                {
                    UpdatePlayerData(datas[i]);
                }
            }

            if (((IDictionary)obj).Contains("delete"))
            {
                JsonData datas = obj["delete"];
                for (int i = 0; i < datas.Count; i++)
                {
                    DeletePlayerData(datas[i]);
                }
            }
            Query("COMMIT");
            }
            catch
            {
                Query("ROLLBACK");
                throw;
            }

            for (int i = 0; i < _notifyList.Count; i++)
            {
                NotifyItem ni = _notifyList[i];
                NotifyListeners(ni.tbl, ni.type, ni.data);
            }

#if DebugMode
            Debug.Log("DataStore.handleDataSync time cost : " + TimeUtil.GetElapseTime(t_start) + " ms");
#endif
        }
        else
        {
            Debug.Log(string.Format("handleDataSync json is null"));
        }
    }

    #endregion

    #region 更改数据库中字段
    /// <summary>
    /// 通过一个json字段，更新数据库中某个字段
    /// </summary>
    /// <param name="json"></param>
    public void UpdatePlayerData(JsonData json)
    {
        string tbl = (string)json["tbl"];
        DataDesc dataDesc = null;
        if (PlayerTables.TryGetValue(tbl, out dataDesc))
        {
            string sql = "REPLACE INTO " + tbl + " ";

            string dataOrg = (string)json["data"];
            string[] dataArray = dataOrg.Split('|');

            List<string> colSql = new List<string>();
            List<string> colVals = new List<string>();
            List<object> vals = new List<object>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            int j = 0;
            foreach (var key in dataDesc.columns.Keys)
            {
                colSql.Add("\"" + key + "\"");
                colVals.Add("?");

                object val = getColumnValue(dataDesc.columns[key], dataArray[j++]);
                vals.Add(val);
                data[key] = val;
            }

            sql += "(" + string.Join(",", colSql.ToArray()) + ") VALUES (" + string.Join(",", colVals.ToArray()) + ")";
            Query(sql, vals.ToArray());

            AddToNotifyList(tbl, 0, data);
        }
    }

    /// <summary>
    /// 通过类型和值的字母转换
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private object getColumnValue(string type, string value)
    {
        if (type == "INTEGER")
        {
            return Convert.ToInt32(value);
        }
        else if (type == "FLOAT")
        {
            return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 从DB中删除符合条件的
    /// </summary>
    /// <param name="json"></param>
    public void DeletePlayerData(JsonData json)
    {
        string tbl = (string)json["tbl"];
        DataDesc dataDesc = null;
        if (PlayerTables.TryGetValue(tbl, out dataDesc))
        {
            string sql = "DELETE FROM " + tbl + " WHERE ";

            string dataOrg = (string)json["data"];
            string[] dataArray = dataOrg.Split('|');

            List<string> colSql = new List<string>();
            List<object> vals = new List<object>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            int j = 0;
            foreach (string key in dataDesc.primaryKeys)
            {
                colSql.Add("\"" + key + "\"=?");

                object val = getColumnValue(dataDesc.columns[key], dataArray[j++]);
                vals.Add(val);
                data[key] = val;
            }

            sql += string.Join(" AND ", colSql.ToArray());
            Query(sql, vals.ToArray());

            AddToNotifyList(tbl, 1, data);
        }
    }
    #endregion 更改数据库中数据

    /// <summary>
    /// 打印返回的数据
    /// </summary>
    /// <param name="result"></param>
    public static void PrintResult(List<Dictionary<string, object>> result)
    {
        Debug.Log("Query Result:\n*********************************");
        foreach (var item in result)
        {
            string s = string.Empty;

            foreach (var col in item)
            {
                s += col.Key + "=" + col.Value + ", ";
            }

            Debug.Log("Row: " + s);
        }
    }

    /// <summary>
    /// 玩家数据库表
    /// </summary>
    public void InitPlayerTables()
    {
        _playerTables.Clear();

        var ta = Resources.Load<TextAsset>("PlayerTableSchame");
        var pts = JsonMapper.ToObject(ta.text);
        var data = pts["data"];
        for (int i = 0; i < data.Count; i++)
        {
            var rawDataDesc = data[i];
            DataDesc dataDesc = new DataDesc();
            dataDesc.tableName = (string)rawDataDesc["tbl"];
            for (int j = 0; j < rawDataDesc["pk"].Count; j++)
            {
                dataDesc.primaryKeys.Add((string)rawDataDesc["pk"][j]);
            }

            foreach (var col in rawDataDesc["cols"].Keys)
            {
                int type = (int)rawDataDesc["cols"][col];
                string newType = "FLOAT";
                if (type == 1)
                {
                    newType = "INTEGER";
                }
                else if (type == 2)
                {
                    newType = "TEXT";
                }
                dataDesc.columns.Add(col, newType);
            }

            _playerTables.Add(dataDesc.tableName, dataDesc);
        }

        if (GameRoot.HasNetWork && GameRoot.netStatVersion == 1)
        {
            Instance.initTables();
        }
    }
    public void SetSchema(JsonData json)
    {
        if (PlayerTables.Count > 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            JsonData tbl = json[i];
            DataDesc dataDesc = new DataDesc();
            dataDesc.tableName = (string)tbl["tbl"];
            for (int j = 0; j < tbl["pk"].Count; j++)
            {
                dataDesc.primaryKeys.Add((string)tbl["pk"][j]);
            }

            foreach (var col in tbl["cols"].Keys)
            {
                int type = (int)tbl["cols"][col];
                string newType = "FLOAT";
                if (type == 1)
                {
                    newType = "INTEGER";
                }
                else if (type == 2)
                {
                    newType = "TEXT";
                }

                dataDesc.columns.Add(col, newType);
            }

            PlayerTables.Add(dataDesc.tableName, dataDesc);
        }

        if (GameRoot.netStatVersion == 1)
        {
            initTables();
        }
    }
    public void initTables()
    {
        foreach (var dd in PlayerTables)
        {
            createTableByDesc(dd.Value);
        }
    }

    private void createTableByDesc(DataDesc dd)
    {
        Query("DROP TABLE IF EXISTS " + dd.tableName);

        string ct = "CREATE TABLE player." + dd.tableName + " (";

        foreach (var col in dd.columns)
        {
            ct += ("\"" + col.Key + "\"" + " " + col.Value.ToUpper() + ", ");
        }

        ct += ("PRIMARY KEY(" + string.Join(",", dd.primaryKeys.ToArray()) + "))");

        Query(ct);
    }

}
