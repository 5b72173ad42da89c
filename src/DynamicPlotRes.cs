/*
 * Handles one plot config zip under persistentDataPath/plot. Its check and download flow matches
 * the language resource, but the URL carries a client folder. Extract runs only when
 * DynamicResManager.NeedUpdateConfigDB() is true. It then unzips the archive and reads name.dat as
 * JSON, and handleDB drops and recreates a table named after the resource. The table is filled row
 * by row inside a single BEGIN/COMMIT.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Ixvovik;

public class DynamicPlotRes : DynamicRes
{
    string localPath;
    int downloadRetry;

    public DynamicPlotRes(string ver, string name, string md5, double size): base(ver, name, md5, size)
    {
        localPath = UnityEngine.Application.persistentDataPath + "/plot";
    }

    public override bool IsNew()
    {
        string file = localPath + "/" + name + ".zip";
        if (!File.Exists(file))
        {
            return true;
        }
        Debug.Log("Checking lang file:" + name + " md5:" + md5 + " size:" + size);
        string localMd5 = FileUtil.GetMD5(file);
        Debug.Log("Local file md5:" + localMd5);
        return localMd5 != md5;
    }

    string getUrl()
    {
        if (ver == "0")
        {
            // For example, ver "3" and name "story" give "/plot_3/client/story.zip".
            return "/plot/client/" + name + ".zip";
        }
        return "/plot_" + ver + "/client/" + name + ".zip";
    }

    public override void Download(string cdnBase)
    {
        Debug.Log("Download lang file:" + name + "  " + cdnBase + getUrl());
        int taskID = RADownloadMgr.Instance().AddDownloadTask(
            cdnBase + getUrl(),
            localPath,
            name + ".zip",
            (RADownloadTask task, int cur, int total) =>
            {
                downloaded = cur;
            },
            (RADownloadTask task, DownloadResponse resp) =>
                {
                    if(resp.errCode == 0)
                    {
                        status = STATUS_DOWNLOADED;
                    } else {
                        if (downloadRetry < 3)
                        {
                            downloadRetry++;
                            Download(cdnBase);
                        } else {
                            status = STATUS_DOWN_FAILED;
                        }
                    }
                });
        downTaskId = taskID;
    }

    public override void Extract()
    {
        string file = localPath + "/" + name + ".zip";
        // When this is false, nothing is unpacked or loaded, yet status still becomes extracted so
        // callers follow the same path either way.
        if (DynamicResManager.NeedUpdateConfigDB())
        {
            RAZip.UnZip(file, localPath);
            // The archive must contain a file named after the resource with a .dat extension,
            // holding the pk, cols and data members read below.
            JsonData json = JsonMapper.ToObject(new StreamReader(localPath + "/" + name + ".dat"));
            handleDB(json);
        } else {
            Debug.Log("Config DB is new, skip extract file:" + file);
        }
        status = STATUS_EXTRACTED;
    }

    private static string quoteName(string identifier)
    {
        // Embedded quotes are doubled inside the double-quoted identifier, so a"b becomes "a""b".
        return "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Expects "pk" as a single key column name, "cols" mapping each column name to a numeric type
    /// code, and "data" as an array of strings with fields separated by '|'.
    /// </summary>
    private void handleDB(JsonData json)
    {
        DataDesc dataDesc = new DataDesc();
        dataDesc.tableName = name;
        dataDesc.primaryKeys.Add((string)json["pk"]);
        foreach(string col in json["cols"].Keys)
        {
            // Code 1 maps to INTEGER and code 2 to TEXT. Any other code falls back to FLOAT.
            int col_type = (int)json["cols"][col];
            string type = "FLOAT";
            if(col_type == 1)
            {
                type = "INTEGER";
            }
            else if(col_type == 2)
            {
                type = "TEXT";
            }

            dataDesc.columns.Add(col, type);
        }

        // drop then create table
        DBManager.Instance.execute("DROP TABLE IF EXISTS " + quoteName(dataDesc.tableName));
        string create = "CREATE TABLE " + quoteName(dataDesc.tableName) + " (";

        foreach(KeyValuePair<string, string> kv in dataDesc.columns)
        {
            create += quoteName(kv.Key) + " " + kv.Value.ToUpper() + ", ";
        }

        // The primary key names are joined without quoting. For example, pk "id" with cols
        // {"id":1,"title":2,"rate":0} and table t yields CREATE TABLE "t" ("id" INTEGER, "title"
        // TEXT, "rate" FLOAT, PRIMARY KEY(id)).
        create += "PRIMARY KEY(" + string.Join(",", dataDesc.primaryKeys.ToArray()) + "))";
        Debug.Log("Create SQL:" + create);

        DBManager.Instance.execute(create);

        // batch insert data
        DBManager.Instance.execute("BEGIN");
        // Every row runs inside the single transaction opened just before the loop and committed
        // after it.
        for(int i=0; i<json["data"].Count; i++)
        {
            JsonData oneline = json["data"][i];
            // REPLACE INTO makes a row whose primary key repeats an earlier row overwrite that
            // earlier row.
            string insert = "REPLACE INTO " + quoteName(name) + " ";
            string line = (string)oneline;
            string[] columns = line.Split('|');

            List<string> colList = new List<string>();
            List<string> placeHolders = new List<string>();
            List<object> values = new List<object>();
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();
            int valueIndex = 0;
            // Fields are paired with columns by position, in the order dataDesc.columns enumerates
            // its keys. For example, "7|Intro|0.5" gives 7, "Intro" and 0.5. Fewer fields than
            // columns throws IndexOutOfRangeException, and extra fields are ignored.
            foreach(string col in dataDesc.columns.Keys)
            {
                colList.Add(quoteName(col));
                placeHolders.Add("?");
                object value = getColumnValue(dataDesc.columns[col], columns[valueIndex++]);
                values.Add(value);
                dicColValue[col] = value;
            }
            insert += "(" + string.Join(",", colList.ToArray()) + ") VALUES (" + string.Join(",", placeHolders.ToArray()) + ")";

            // Values are bound to the ? placeholders, not written into the SQL text.
            DBManager.Instance.execute(insert, values.ToArray());
        }
        DBManager.Instance.execute("COMMIT");

    }

    /// <summary>
    /// type is one of the strings chosen in handleDB. For INTEGER or FLOAT, an empty field throws
    /// FormatException, and "1.5" also fails for INTEGER. Any other type returns the field text
    /// unchanged.
    /// </summary>
    private object getColumnValue(string type, string value)
    {
        if(type == "INTEGER")
        {
            // Parsed with the invariant culture, so the format does not depend on the device locale.
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
        else if(type == "FLOAT")
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
        else
        {
            return value;
        }
    }
}
