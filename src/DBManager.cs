/*
 * Picks the system data and player database files from the network mode and the encryption flag.
 * On iOS and Android it first copies them from streaming assets to the persistent data path. It
 * then opens the system database in one DBSession and attaches the player file under the schema
 * name player. All other queries go through execute and executeUpdate on that shared session, so
 * Init must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Ixvovik;

public class DBManager : MonoBehaviour
{
    /// <summary>
    /// Shared by Open, Attach, execute and executeUpdate; created in Init and closed in OnDestroy,
    /// so queries made before Init or after destruction have no session.
    /// </summary>
    DBSession _session = null;
    private string _dataDBName;
    private string _systemDBPath;
    private string _systemPlayerPath;
    private string _playerDBDir;
    private string _playerDBName;
    /// <summary>
    /// 1 selects the locked file names and sets the password; 0 selects the plain files; in single
    /// mode any other value leaves _dataDBName unset.
    /// </summary>
    private int _encrpted = 1;
    /// <summary>
    /// Stays empty unless _encrpted is 1, and is passed both when opening the system file and in
    /// the ATTACH KEY clause.
    /// </summary>
    private string _password = string.Empty;

    /// <summary>
    /// 游戏启动的时候会初始化
    /// </summary>
    public static DBManager Instance
    {
        // Yields null while GameRoot.Instance is null, so callers that run before the root exists
        // get no manager.
        get { return GameRoot.Instance != null ? GameRoot.Instance.dbManager : null; }
    }

    void Awake()
    {
    }

    /// <summary>
    /// 初始化数据库连接
    /// </summary>
    public void Init()
    {
        // A fresh session is made on every Init call.
        _session = new DBSession();
        Debug.Log("*-> DBManager->Init");
        // 加载系统数据库
        if (GameRoot.netStatVersion == 1)
        {
            // With netStatVersion 1 the data file ignores the encryption flag, while the player
            // file below still follows it.
            _dataDBName = CommonConstants.NET_DATA_DB;
        }
        else
        {
            if (_encrpted == 0)
            {
                _dataDBName = CommonConstants.SINGLE_DATA_DB;
            }
            else if (_encrpted == 1)
            {
                _dataDBName = CommonConstants.SINGLE_DATA_DB_LOCK;
            }
        }
        // 加载个人数据库

        _playerDBName = CommonConstants.PLAYER_DB;
        if (_encrpted == 1)
        {
            _password = CommonConstants.PASSWORD;
            _playerDBName = CommonConstants.PLAYER_DB_LOCK;
        }

        // No separator is inserted before _dataDBName, whereas the player path adds "/DB/" itself.
        _systemDBPath = Application.streamingAssetsPath + _dataDBName;
        _systemPlayerPath = Application.streamingAssetsPath + "/DB/" + _playerDBName;

        // Kept apart from the file name so that Open and Attach can rebuild the player path.
        _playerDBDir = Application.streamingAssetsPath + "/DB/";

        // 如果是iPad，Iphone，android,从persistentDataPath加载数据库
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // On these platforms the files live in persistentDataPath, and every path set above is
            // replaced to point there.
            if (!Directory.Exists(Application.persistentDataPath + "/DB"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/DB");
            }

            _systemDBPath = Application.persistentDataPath + _dataDBName;
            // Copies only when the target is missing, so a file already in persistentDataPath is
            // kept across launches.
            if (!File.Exists(Application.persistentDataPath + _dataDBName))
            {
                CopyFileFromStreamingAssetsToPersistentDataPath(_dataDBName);
            }

            _playerDBDir = Application.persistentDataPath + "/DB/";
            _systemPlayerPath = Application.persistentDataPath + "/DB/" + _playerDBName;
            // Same rule for the player file, so existing player data is not overwritten by the
            // bundled copy.
            if (!File.Exists(Application.persistentDataPath + "/DB/" + _playerDBName))
            {
                CopyFileFromStreamingAssetsToPersistentDataPath("/DB/" + _playerDBName);
            }
        }

        // The return value of Open is ignored, so Init goes on to the existence logs and network
        // flags even when opening fails.
        Open();

        if (FileUtil.IsExist(_systemDBPath))
        {
            Debug.Log(_systemDBPath + "*-> DOES exist!");
            Ixvovik.Log.D("{0} DOES exist!", _systemDBPath);
        }
        else
        {
            Debug.Log(_systemDBPath + "*-> DOES NOT exist!");
            Ixvovik.Log.D("{0} DOES NOT exist!", _systemDBPath);
        }

        if (FileUtil.IsExist(_systemPlayerPath))
        {
            Debug.Log(_systemPlayerPath + "*-> DOES exist!");
            Ixvovik.Log.D("{0} DOES exist!", _systemPlayerPath);
        }
        else
        {
            Debug.Log(_systemPlayerPath + "*-> DOES NOT exist!");
            Ixvovik.Log.D("{0} DOES NOT exist!", _systemPlayerPath);
        }

        // HasNetWork copies NeedNetWork, and in debug builds Debug_NetWork then overrides it.
        if (GlobalMiscData.NeedNetWork)
        {
            GameRoot.HasNetWork = true;
        }
        else
        {
            GameRoot.HasNetWork = false;
        }

        if (GameRoot.isDebug)
        {
            GameRoot.HasNetWork = GameRoot.Debug_NetWork;
        }
    }

    public string GetSystemDBPath()
    {
        return _systemDBPath;
    }

    /// <summary>
    /// relativePath is appended to both roots unchanged. On Android the source is fetched with WWW
    /// and the loop blocks until the download completes; elsewhere the file is read directly.
    /// </summary>
    private void CopyFileFromStreamingAssetsToPersistentDataPath(string relativePath)
    {
        string from = Application.streamingAssetsPath + relativePath;
        string to = Application.persistentDataPath + relativePath;
        //如果是android
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(from);
            while (!www.isDone) { }
            byte[] data = www.bytes;
            FileUtil.WriteFile(to, data);
        }
        else
        {
            byte[] data = FileUtil.ReadFile(from);
            FileUtil.WriteFile(to, data);
        }
    }

    /// <summary>
    /// The system file gets a second open attempt before failing. The player file is then passed to
    /// DBSession.Make and attached; the method returns false at the first failure.
    /// </summary>
    private bool Open()
    {
        if (!_session.Open(_systemDBPath, _password))
        {
            if (!_session.Open(_systemDBPath, _password))
            {
                Debug.LogError(string.Format("can not open db : {0}", _systemDBPath));
                return false;
            }
        }

        DBSession.Make(_playerDBDir + _playerDBName, _password);
        if (!Attach())
        {
            Debug.LogError("attach playerDB failed");
            return false;
        }

        return true;
    }

    //把数据放入Object "colName", object 中
    public List<Dictionary<string, object>> execute(string sql, params object[] options)
    {
        // Returns null when the first step is neither ROW nor DONE. A query with no rows gives an
        // empty list, which the DAO callers rely on for their Count checks.
        IntPtr stmt = _session.PrepareWithParam(sql, options);

        int status = _session.Step(stmt);
        if (status != SqliteConst.ROW && status != SqliteConst.DONE)
        {
            return null;
        }

        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        while (status == SqliteConst.ROW)
        {
            int numberOfCols = _session.ColumnCount(stmt);
            var row = new Dictionary<string, object>();
            for (int col = 0; col < numberOfCols; col++)
            {
                string colName = _session.ColumnName(stmt, col);
                // When two result columns share a name, such as id from a join, the later column's
                // value replaces the earlier one.
                if (row.ContainsKey(colName))
                {
                    row[colName] = _session.ColumnObject(stmt, col);
                }
                else
                {
                    row.Add(colName, _session.ColumnObject(stmt, col));
                }
            }
            list.Add(row);
            status = _session.Step(stmt);
        }
        _session.Finalize(stmt);
        return list;
    }

    //连接playerDB
    bool Attach()
    {
        Debug.Log("Player.db Attach");
        // Built the same way as the path Open passes to DBSession.Make.
        string playerDBPath = string.Format("{0}{1}", _playerDBDir, _playerDBName);

        string sql = null;
        if (_encrpted == 1)
        {
            // The KEY clause gives the player file the same password as the system file; the log
            // line masks it.
            sql = string.Format("ATTACH '{0}' AS 'player' KEY '{1}'", playerDBPath, _password);
            Debug.Log(string.Format("ATTACH '{0}' AS 'player' KEY '{1}'", playerDBPath, "***"));
        }
        else
        {
            sql = string.Format("ATTACH '{0}' AS 'player'", playerDBPath);
            Debug.Log(string.Format("ATTACH '{0}' AS 'player'", playerDBPath));
            Debug.Log(string.Format("ATTACH '{0}' AS 'player' KEY '{1}'", playerDBPath, _password));
        }
        // Success means only that execute returned a list, that is, the ATTACH stepped to ROW or
        // DONE.
        var result = execute(sql);
        if (result != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Intert / Delete / Update
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="options"></param>
    public void executeUpdate(string sql, params object[] options)
    {
        // The step result is never checked; the statement is finalized after the step.
        IntPtr stmt = _session.PrepareWithParam(sql, options);
        _session.Step(stmt);
        _session.Finalize(stmt);
    }

    /// <summary>
    /// Nulling the session after Close prevents a second close if OnDestroy runs again.
    /// </summary>
    void OnDestroy()
    {
        if (_session != null)
        {
            _session.Close();
            _session = null;
        }
    }
}
