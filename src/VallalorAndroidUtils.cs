/*
 * Locates the app's main Android expansion (obb) file and reports whether it exists. Init reads
 * the package name and versionCode from the current activity through the Java bridge. It then
 * builds the obb folder under external storage and the main.<version>.<package>.obb path, caching
 * all of them in static fields. CheckObbIsExist only reads those cached fields, so Init must run
 * first. GetMainOBBPathEx reruns Init and recomputes the path on every call.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;

public class VallalorAndroidUtils : MonoBehaviour {

    private const string Environment_MEDIA_MOUNTED = "mounted";
    private const string DownLoadURL = "https://203.0.113.10:8081/install/obb/";
    /// <summary>
    /// Set to the app's versionCode by InitOBBData; zero means Init has not run yet, and
    /// CheckObbIsExist then reports failure.
    /// </summary>
    private static int _obbVersion;
    private static AndroidJavaClass Environment;

    private static string _obbPackage = string.Empty;
    private static string _expansionFilePath = string.Empty;
    private static string _mainObbPath = string.Empty;

    /// <summary>
    /// Init
    /// </summary>
    public static void Init()
    {
        InitOBBData();
    }

    /// <summary>
    /// Check if the Obb files exist
    /// </summary>
    /// <returns></returns>
    public static bool CheckObbIsExist()
    {
        if (_obbVersion == 0)
        {
            Debug.Log("CheckObbIsExist >> obbVersion is no init");
            return false;
        }

        if (_expansionFilePath == null)
        {
            Debug.Log("CheckObbIsExist >> GetExpansionFilePath error");
            return false;
        }

        if (_mainObbPath == null)
        {
            Debug.Log("CheckObbIsExist >> GetMainOBBPath error");
            return false;
        }

        // Only an actual file at the computed main obb path counts; the folder existing is not
        // enough.
        if (!FileUtil.IsExist(_mainObbPath))
        {
            Debug.Log("CheckObbIsExist >> obb file is no exist");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Get Expansion file Path
    /// </summary>
    /// <returns></returns>
    private static string GetExpansionFilePath()
    {
        AndroidJavaClass _environment = new AndroidJavaClass("android.os.Environment");
        // Returns null when external storage is not in the "mounted" state, and callers then leave
        // the main obb path unset.
        if (_environment.CallStatic<string>("getExternalStorageState") != Environment_MEDIA_MOUNTED)
        {
            Debug.Log("Environment_MEDIA_MOUNTED error");
            return null;
        }
        using (AndroidJavaObject abv = _environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            string _storagePath = abv.Call<string>("getPath");
            // This local shadows the static field of the same name, so the field changes only
            // where InitOBBData stores the return value. Example: storage path /storage/emulated/0
            // and package com.example.game give /storage/emulated/0/Android/obb/com.example.game.
            string _expansionFilePath = string.Format("{0}/{1}/{2}", _storagePath, "Android/obb", _obbPackage);
            return _expansionFilePath;
        }
    }

    /// <summary>
    /// Get MainOBB File Path
    /// </summary>
    /// <returns></returns>
    public static string GetMainOBBPathEx()
    {
        // Init refreshes package and version on each call, and the path is then computed again
        // instead of read from the cached field.
        Init();
        string _expansionFilePath = GetExpansionFilePath();
        return GetMainOBBPath(_expansionFilePath);
    }

    private static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null)
        {
            return null;
        }

        // With versionCode 12 this yields .../main.12.com.example.game.obb, the same name
        // GatMainOBBFileName builds.
        string _mainObbPath = string.Format("{0}/main.{1}.{2}.obb", expansionFilePath, _obbVersion, _obbPackage);
        return _mainObbPath;
    }

    private static string GatMainOBBFileName()
    {
        return string.Format("main.{0}.{1}.obb", _obbVersion, _obbPackage);
    }


    /// <summary>
    /// 初始化OBB数据
    /// </summary>
    private static void InitOBBData()
    {
        AndroidJavaClass _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (_unityPlayer != null)
        {
            AndroidJavaObject _activity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _obbPackage = _activity.Call<string>("getPackageName");

            // get versionCode
            AndroidJavaObject packageManager = _activity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", _obbPackage, 0);
            // versionCode must be read before the paths are built, since GetMainOBBPath embeds it
            // in the file name.
            _obbVersion = packageInfo.Get<int>("versionCode");

            _expansionFilePath = GetExpansionFilePath();
            if (_expansionFilePath != null)
            {
                _mainObbPath = GetMainOBBPath(_expansionFilePath);
            }
        }
        else
        {
            Debug.Log("GetOBBData error");
        }
    }
}
