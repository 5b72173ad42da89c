using System.Collections.Generic;
using System.Collections;
using System;
using Ixvovik;
using UnityEngine;
using System.IO;
using UObject = UnityEngine.Object;
using LitJson;

/// <summary>
/// One bundle file plus its dependency names; the file is opened only on the first Init.
/// </summary>
public class Bundle
{
    // assetbundle
    private AssetBundle ab;

    // bundle have been loaded or not
    private bool isLoaded;

    // path from here to the bundle
    private string path;

    // name of bundle
    private string name;

    // include in bundle, or depends on other bundle
    private List<string> allDeps;

    // bundle depends on that directly 
    private List<string> directDeps;


    #region public methods
    public Bundle(string name)
    {
        this.name = name;
        allDeps = new List<string>();
        directDeps = new List<string>();
    }

    public string Name()
    {
        return name;
    }

    /// <summary>
    /// set the path of the bundle file to be read
    /// </summary>
    /// <param name="path"></param>
    public void SetFilePath(string path)
    {
        this.path = path;
    }

    /// <summary>
    /// set all dependencies of this bundle
    /// </summary>
    /// <param name="deps"></param>
    public void SetAllDependency(string[] deps)
    {
        allDeps.Clear();
        allDeps.AddRange(deps);
    }

    /// <summary>
    /// set direct dependencies of this bundle
    /// </summary>
    /// <param name="deps"></param>
    public void SetDirectDependency(string[] deps)
    {
        directDeps.Clear();
        directDeps.AddRange(deps);
    }

    /// <summary>
    /// init load bundle file ( in File path )
    /// </summary>
    public void Init()
    {
        // Loading twice is skipped, which also ends recursion when two bundles list each other.
        if (!isLoaded)
        {
            Assert.Be(path != null, "The file path for bundle [{0}] is not set", name);
            ab = FileUtil.CreateAssetBundleFromFile(path);
            Log.D("[Bundle] [Load] {0}", name);
            // Set before the dependencies are loaded, so a dependency that lists this bundle back
            // does not load it again.
            isLoaded = true;

            // Every listed dependency is loaded eagerly, not just the direct ones.
            foreach (var dep in allDeps)
            {
                ResManager.GetInstance().LoadBundle(dep);
            }
        }
    }

    public string[] GetPaths()
    {
        return ab.GetAllAssetNames();
    }

    public bool IsLoaded()
    {
        return isLoaded;
    }

    public UObject Load(string name)
    {
        return ab.LoadAsset(name);
    }

    /// <summary>
    /// Marks the bundle as unloaded even if it was never opened, so the next Init reopens the file.
    /// </summary>
    public void UnLoad(bool unloadAllLoadedObjects )
    {
        Log.D("[Bundle] [Unload] {0}", name);
        if (ab != null)
        {
            ab.Unload(unloadAllLoadedObjects);
        }
        isLoaded = false;
    }
    #endregion
}

public class ResManager
{
    private ResManager()
    {

    }

    private static object locker = new object();
    private static ResManager instance;
    /// <summary>
    /// Double-checked lock creates one instance; the manifest is read once inside the lock.
    /// </summary>
    public static ResManager GetInstance()
    {
        if (instance == null)
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new ResManager();
                    instance.InitAssetBundle();
                }
            }
        }

        return instance;
    }

    private Dictionary<string, Bundle> bundleMap = new Dictionary<string, Bundle>();
    private Dictionary<string, string> assetsMap = new Dictionary<string, string>();

    /// <summary>
    /// init the cache of bundles ,which created by the version.json file
    /// </summary>
    private void InitAssetBundle()
    {
        try
        {
            // Only a manifest in persistent data is read; without it the maps stay empty and every
            // Load falls back to Resources.
            string outterMapFile = Path.Combine(Application.persistentDataPath, "version.json");
            if (FileUtil.IsExist(outterMapFile))
            {
                Log.W("[ResManager] [InitAssetBundle] Outter version file exist!");
                string content = FileUtil.GetContent(outterMapFile);
                InitAssetMapFileWithContent(content);
            }

            // A bundle whose file is missing keeps a null path and fails its assert when first
            // loaded.
            foreach (var i in bundleMap.Keys)
            {
                string outterPath = Path.Combine(Application.persistentDataPath, i);
                if (File.Exists(outterPath))
                {
                    Log.D("[ResManager] [InitAssetBundle] bundle [{0}] from Outter", i);
                    SetBundlePath(i, outterPath);
                }
                else
                {
                    Log.W("[ResManager] [InitAssetBundle] the bundle name [{0}] neither in the inner and outter path", i);
                }
            }
        }
        catch (Exception e)
        {
            Log.W("can't init internal asset bundle due to {0}", e.Message);
        }
    }

    /// <summary>
    /// init the cache of assets 
    /// </summary>
    /// <param name="versionJsonFile"> Json file which has the configuration about the assets</param>
    public void InitAssetMapFile(string versionJsonFile)
    {
        string content = File.ReadAllText(versionJsonFile);
        InitAssetMapFileWithContent(content);
    }

	/// <summary>
    /// 初始化文件清单《资产清单》
    /// </summary>
    /// <param name="content"></param>
    public void InitAssetMapFileWithContent(string content)
    {
        // The manifest is a JSON array of bundle entries; each entry needs paths and scenePaths,
        // which are iterated without a null check.
        var p = JsonMapper.ToObject<List<BundleConfig>>(content);
        
        foreach (var c in p)
        {
            Bundle bundle = new Bundle(c.name);
            // A name already present is unloaded without destroying objects taken from it, then
            // replaced by a new unloaded entry with no file path.
            if (bundleMap.ContainsKey(c.name))
            {
                Bundle loaded = bundleMap[c.name];
                loaded.UnLoad(false);
                bundleMap.Remove(c.name);
            }

            bundleMap.Add(c.name, bundle);

            foreach (var i in c.paths)
            {
                // record position of asset
                assetsMap[i] = c.name;
            }

            foreach (var i in c.scenePaths)
            {
                assetsMap[i] = c.name;
            }

            
            
            bundle.SetAllDependency(c.allDeps);
            bundle.SetDirectDependency(c.directDeps);
        }     
    }

    /// <summary>
    /// set the path of file for bundle with given name
    /// </summary>
    /// <param name="name"></param>
    /// <param name="filePath"></param>
    public void SetBundlePath(string name , string filePath )
    {
        Assert.Be(bundleMap.ContainsKey(name), "try to set file path of bundle [{0}] which is not in the bundleMap ", name);
        Bundle bundle = bundleMap[name];
        bundle.SetFilePath(filePath);
    }

    /// <summary>
    /// get the Bundle with specified name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Bundle GetBundleByName(string name)
    {
        Bundle b = null;
        bundleMap.TryGetValue(name, out b);
        return b;
    }

    /// <summary>
    /// get all bundles in cache
    /// </summary>
    /// <returns></returns>
    public string[] AllBundles()
    {
        // Gives a snapshot, so the array does not change when bundles are added or removed later.
        ArrayList array = new ArrayList(bundleMap.Keys);
        return (string[])array.ToArray(typeof(string));
    }

    /// <summary>
    /// reset all state
    /// </summary>
    public void Reset()
    {
        // Objects already taken from bundles stay alive; only the bundles and the lookup maps are
        // released.
        UnloadAll(false);

        bundleMap.Clear();
        assetsMap.Clear();
    }

    /// <summary>
    /// unload all bundles
    /// </summary>
    /// <param name="unLoadUsedObject">the object which has been loaded from the bundle</param>
    public void UnloadAll(bool unLoadUsedObject)
    {
        foreach (var k in bundleMap.Keys)
        {
            // The keys are only read, not changed, so the dictionary can be enumerated here
            // without error.
            bundleMap[k].UnLoad(unLoadUsedObject);
        }
    }
    
    /// <summary>
    /// load the bundle file with it's name 
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Bundle LoadBundle(string name)
    {
        Assert.Be(bundleMap.ContainsKey(name), "The bundle [{0}] is not in bundle cache", name);
        Bundle bundle = bundleMap[name];
        // Init loads all dependencies first, so when this returns, assets that reference other
        // bundles can be resolved.
        if (!bundle.IsLoaded())
        {
            bundle.Init();
        }

        return bundle;
    }

    /// <summary>
    /// unload bundle file with it's name
    /// </summary>
    /// <param name="name"></param>
    /// <param name="unloadAllLoadedObjects"></param>
    public void UnloadBundle(string name, bool unloadAllLoadedObjects = false)
    {
        Assert.Be(bundleMap.ContainsKey(name), "The bundle [{0}] is not in bundle cache", name);
        Bundle bundle = bundleMap[name];
        // Dependencies stay loaded; only this bundle is released.
        bundle.UnLoad(unloadAllLoadedObjects);
    }      

    /// <summary>
    /// load scene assets with it's file path ( in build settings ? in bundle ? or in outside bundle path ? ) 
    /// </summary>
    /// <param name="scenePath"></param>
    public string LoadScene(string scenePath)
    {
        // The name is taken before the path changes, so a path like "Scenes/Main.unity" returns
        // "Main".
        string name = Path.GetFileNameWithoutExtension(scenePath);

        scenePath = "Assets/" + scenePath;
        // Manifest keys are matched in lower case, so "Scenes/Main.unity" is looked up as
        // "assets/scenes/main.unity".
        scenePath = scenePath.ToLower();
        if (assetsMap.ContainsKey(scenePath))
        {
            string bundleName = assetsMap[scenePath];
            Ixvovik.Log.D("[ResManager] [LoadScene] [{0}] get the scene bundle [{1}]", scenePath, bundleName);
            // Only the bundle is loaded here; the caller loads the scene by the returned name,
            // which finds the built-in copy when no bundle holds it.
            LoadBundle(bundleName);
        }
        else
        {
            Ixvovik.Log.W("get bundle failed with the path [{0}], use in build settings", scenePath);
        }

        return name;
    }

    /// <summary>
    /// load asset from it's path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public UObject Load(string path)
    {
        UObject assets = null;

        // The lower-case path is also what gets passed to Resources.Load.
        path = path.ToLower();

        if(assetsMap.ContainsKey(path) )
        {
            var bundleName = assetsMap[path];
            var bundle = LoadBundle(bundleName);
            assets = bundle.Load(path);
        }


        // A null result from the bundle, whether the asset was not found or the path is not in the
        // manifest, falls back to the resources packed with the game.
        if (assets == null)
        {
            assets = Resources.Load(path);
        }

        Assert.Be(assets != null, "can't load asset [{0}] from bundle or AssetDatabase", path);

        return assets;
    }
}
