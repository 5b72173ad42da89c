/*
 * Shows a multiplayer loading screen: one slot per player with name, icon and VIP level, whose
 * progress is updated from OnGVELoading events, while the next scene loads asynchronously with
 * activation held back. Update reports local progress to GVEManager in two phases, then checks all
 * players' progress before letting GVEManager finish and activate the scene. A 40 second timer
 * forces the finish regardless.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;
using System;
using System.IO;

public class GVELoadingPage : PageBase
{
    public Image bgImg;
    public string loadingSceneName;
    public GVEPLInfo[] _pInfos;
    private AsyncOperation asyncOperation;
    private bool isLoading;
    public Text _gameLevel;
    protected float _timeCounter;
    private float _curProgress = 0;
    protected float _timeCounter1;
    private bool _canUpdate = true;

    private void Awake()
    {
        UIAudioManager.Instance.StopBgMusic();
        for (int i = 0; i < _pInfos.Length; i++)
        {
            _pInfos[i].gameObject.SetActive(false);
        }
        // Player i fills slot i, so _pInfos must be at least as long as PlayerIds; Members is
        // indexed by player id, not by slot.
        for (int i = 0; i < GVEPlayerManager.Instance.PlayerIds.Count; i++)
        {
            _pInfos[i].gameObject.SetActive(true);
            _pInfos[i].ID = GVEPlayerManager.Instance.PlayerIds[i];
            _pInfos[i].Init(
                GVEPlayerManager.Instance.Members[_pInfos[i].ID].MemInfo.name,
                GVEPlayerManager.Instance.Members[_pInfos[i].ID].MemInfo.icon,
                GVEPlayerManager.Instance.Members[_pInfos[i].ID].MemInfo.vipLv);
        }
        _gameLevel.text = StageManager.Instance.GetStageLevelText(GVEManager.Instance.CurStage.ConfigData.mode);

        EventDispatcher.RegEvent("OnGVELoading", OnGVELoading);
    }

    private object[] OnGVELoading(bool needCallBack, object[] options)
    {
        // The casts need exactly a boxed int and a boxed float; the first active slot with that id
        // takes the value.
        int id = (int)options[0];
        float process = (float)options[1];
        for (int j = 0; j < _pInfos.Length; j++)
        {
            if (_pInfos[j].gameObject.activeInHierarchy && _pInfos[j].ID == id)
            {
                _pInfos[j].LoadingProcess = process;
                break;
            }
        }
        return null;
    }

    // Use this for initialization
    public void Start()
    {
        Resources.UnloadUnusedAssets();
        GameRoot.GC();

        _timeCounter = 0;
        string name = PageManager.Instance.GetLoadingSceneName();
        if (name != null)
        {
            // With allowSceneActivation false, Unity holds progress at 0.9 until activation is
            // allowed, which is why Update tests for above 0.89.
            asyncOperation = Application.LoadLevelAsync(name);
            asyncOperation.allowSceneActivation = false;
            isLoading = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_canUpdate)
        {
            if (isLoading)
            {
                _timeCounter += Time.deltaTime;
                if (_timeCounter > 0.1f)
                {
                    _timeCounter = 0;
                    if (asyncOperation != null)
                    {
                        // The first phase reports half the scene progress: 0.6 becomes 0.3,
                        // topping out near 0.45.
                        GVEManager.Instance.UpdateStageLoading(asyncOperation.progress / 2);
                    }
                }
                if (asyncOperation.progress > 0.89f)
                {
                    isLoading = false;
                    // The second phase starts at 0.5 and climbs 0.15 per second up to 0.99,
                    // reaching that cap about 3.3 seconds later.
                    _curProgress = 0.5f;
                }
            }
            else if (asyncOperation != null && asyncOperation.progress > 0.89f)
            {
                _timeCounter += Time.deltaTime;
                if (_timeCounter > 0.1f)
                {
                    _timeCounter = 0;
                    if (asyncOperation != null)
                    {
                        GVEManager.Instance.UpdateStageLoading(_curProgress);
                    }
                    // Checked on each 0.1 second tick, since other players' progress arrives
                    // through events.
                    NotifyLoadingOver();
                }
                _curProgress += Time.deltaTime * 0.15f;
                if (_curProgress > 0.99f)
                {
                    _curProgress = 0.99f;
                }
            }

        }

        // Counts whether or not loading is done; at 40 seconds it stops the phased updates, clears
        // the loading flag, forces the finish and clears the room, once only because the timer
        // then stays at 40 or more.
        if (_timeCounter1 < 40)
        {
            _timeCounter1 += Time.deltaTime;
            if (_timeCounter1 >= 40)
            {
                _canUpdate = false;
                PageManager._inLoadingS = false;
                GVEManager.Instance.NotifyLoadingOver(() =>
                {
                    asyncOperation.allowSceneActivation = true;
                });
                GVERoomManager.Instance.Clear();
            }
        }
    }

    void NotifyLoadingOver()
    {
        bool notifyGo = true;
        for (int i = 0; i < GVEPlayerManager.Instance.Members.Length; i++)
        {
            // Empty member slots are skipped; any present member below 0.90 holds the finish back.
            if (GVEPlayerManager.Instance.Members[i] != null && GVEPlayerManager.Instance.Members[i].progress < 0.90f)
            {
                notifyGo = false;
            }
        }
        if (notifyGo)
        {
            GVEManager.Instance.NotifyLoadingOver(() =>
            {
                asyncOperation.allowSceneActivation = true;
            });
        }
    }

    void OnDestroy()
    {
        PageManager._inLoadingS = false;
        EventDispatcher.UnRegEvent("OnGVELoading", OnGVELoading);
    }

    //在加载页面显示的随机图片
    Sprite GetRandomLoadingBg()
    {
        Sprite sprite = null;
        List<string> paths = LoginManager.Instance.GetGameLoadingBgFullPathsDownloaded();
        int cnt = paths.Count;
        if (cnt == 0)
        {
            return sprite;
        }
        // The integer Range excludes its upper bound, so index runs from 0 to cnt - 1.
        int index = UnityEngine.Random.Range(0, cnt);
        Texture2D texture2D;
        byte[] fd = FileUtil.ReadFile(paths[index]);
        // The 2x2 size is replaced by LoadImage with the image's own size.
        texture2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
        texture2D.LoadImage(fd);
        sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                            new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
        texture2D = null;
        paths.Clear();
        paths = null;
        return sprite;
    }
}
