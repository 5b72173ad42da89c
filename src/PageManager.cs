/*
 * Keeps the navigation history of full-screen pages under one UI root, tracks pop-up pages, and
 * switches scenes. Each visit pushes a PageData holding name, options and page instance onto
 * _pageStack, and the top entry belongs to the page being shown. GoPage and the Back methods first
 * let the current page play its exit. They then hide and cache it if its name is in notDesPages,
 * or destroy it, and mark its entry isDestroyed so a later return rebuilds it from name and
 * options. GoScene drops every page reference and loads a loading scene; EnterUIScene must then be
 * called with the new root before pages can be shown again.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;
using System.Collections;
using System;
/// <summary>
/// page管理器接收各种命令在scene之间切换
/// </summary>
public class PageManager : MonoBehaviour
{
    public class PageData
    {
        public string name;
        public object[] options;
        /// <summary>
        /// 如果page被cache下来再开启 标记为true再开启重新创建
        /// </summary>
        public bool isDestroyed;
        /// <summary>
        /// Null whenever isDestroyed is true; set only while the instance is kept for this entry.
        /// </summary>
        public PageBase page;

        public PageData(string name, object[] op, bool isDestroy, PageBase pb)
        {
            this.name = name;
            this.options = op;
            this.isDestroyed = isDestroy;
            this.page = pb;
        }
    }

    /// <summary>
    /// GoScene sets this to true, and while it stays true further GoScene calls do nothing.
    /// </summary>
    public static bool _inLoadingS = false;
    private GameObject _mainUIRoot;

    /// <summary>
    /// Set by EnterUIScene and cleared by GoScene; GoPage, GoPageEx and AddPage refuse to run while
    /// it is false.
    /// </summary>
    private bool _isInUIScene;

    /// <summary>
    /// Page instance that Exit and Destroy act on; ShowNewPage sets it to the page it pushes.
    /// </summary>
    private PageBase _curActivePage;
    private string _curPageName;

    /// <summary>
    /// Non-generic Stack holding PageData; entries are cast back on pop and peek.
    /// </summary>
    Stack _pageStack = new Stack();

    private string _sceneName;
    //go Scene保存参数
    private object[] _sceneParams;

    /// <summary>
    /// pop page array
    /// </summary>
    List<PopPageBase> _popPageArray = new List<PopPageBase>();

    /// <summary>
    /// 重用的page
    /// </summary>
    Dictionary<string, PageBase> _reusePages = new Dictionary<string, PageBase>();

    /// <summary>
    /// Names whose pages are hidden and cached in _reusePages on an animated exit instead of being
    /// destroyed; filled by Init.
    /// </summary>
    private List<string> notDesPages = new List<string>();

    public bool IsInUIScene
    {
        get { return _isInUIScene; }
    }

    public static PageManager Instance
    {
        get
        {
            // Null when GameRoot.Instance is absent, so callers must check before use.
            return GameRoot.Instance != null ? GameRoot.Instance.pageManager : null;
        }
    }

    

    //////////////////////////////public function
    public bool Init()
    {

        // Init must run before navigation; until then every page is destroyed on exit.
        notDesPages.Add("GameMainPage");
        notDesPages.Add("SelectLevelPage");
        notDesPages.Add("CommandoPage");
        notDesPages.Add("StorePage");
        notDesPages.Add("ChallengeOverviewPage");
        notDesPages.Add("StoragePage");
        notDesPages.Add("MissionPage");
        notDesPages.Add("FriendPage");
        notDesPages.Add("PKSelectPage");
        notDesPages.Add("SettingPage");
        notDesPages.Add("GameMainPage");
        notDesPages.Add("TeamPage");
        notDesPages.Add("SurvivalModePage");
        notDesPages.Add("WeaponReplace");
        notDesPages.Add("WeaponInfoPage");

        return true;
    }



    public object[] GetCurSceneParams()
    {
        return _sceneParams;
    }

    public string GetLoadingSceneName()
    {
        // Returns the same field as GetCurSceneName: the target passed to the last accepted
        // GoScene.
        return _sceneName;
    }
    public string GetCurSceneName()
    {
        return _sceneName;
    }
    public string GetCurPageName()
    {
        return _curPageName;
    }
    /// <summary>
    /// 进入新的page
    /// </summary>
    public void GoPage(string pageName, params object[] options)
    {
        // Locked features stop here through Booter.OnLockClick before any other check, so a locked
        // store never touches the stack.
        if (pageName == "StorePage")
        {
            if (!Booter.IsStoreUnlocked)
            {
                Booter.OnLockClick("store");
                return;
            }
        }
        else if (pageName == "MainRolePage")
        {
            if (!Booter.IsPlayerUpgradeUnlocked)
            {
                Booter.OnLockClick("PlayerUpgrade");
                return;
            }
        }

        if (!_isInUIScene || string.IsNullOrEmpty(pageName))
        {
            Assert.Be(false, "[PageManager] Can't GoPage When not in UIScene or page name can't be null.");
            return;
        }

        // Reopening the current page is a no-op here; GoPageEx is the path that re-creates it.
        if (pageName == _curPageName)
            return;

        // Done before the exit so the page can report its state while still alive.
        SaveCurPageData();

        // The new page appears only in the exit callback, after the current page's exit animation,
        // so the old and new pages never animate together.
        DestroyCurPage(() =>
        {
            ShowNewPage(pageName, options);
            EventDispatcher.SendEvent(TutorialMainUI.EventType.ChangePage.ToString(), pageName);
        });
    }

    /// <summary>
    /// 保存原始hierachery的目录，不清空返回栈
    /// </summary>
    /// <param name="pageName"></param>
    /// <param name="options"></param>
    public void GoPageEx(string pageName, params object[] options)
    {
        if (!_isInUIScene || string.IsNullOrEmpty(pageName))
        {
            Assert.Be(false, "[PageManager] Can't GoPage When not in UIScene or page name can't be null.");
            return;
        }

        // Captured because DestroyCurPage clears _curPageName.
        string tempPageName = _curPageName;
        if (pageName != tempPageName)
            SaveCurPageData();
        
        // Unlike GoPage, the page is destroyed right away, with no exit animation and no caching,
        // even for names in notDesPages.
        DestroyCurPage();
        ShowNewPage(pageName, options);
        // Reopening the same page pushes a second entry for it; popping the top one keeps the
        // stack depth unchanged when there is more than one entry.
        if (pageName == tempPageName)
        {
            if (_pageStack.Count > 1)
            {
                _pageStack.Pop();
            }
        }
    }

    //把一个page插入target之前，必须target的名字一致，第二个参数只判断应该插入page的名字
    public void AddPageDataWithTargetFront(PageManager.PageData targetPd, PageManager.PageData pd)
    {
        // Rebuilds the whole stack. It pops every entry into a list, top first, slips pd in just
        // before the first entry named like targetPd, then pushes the list back in reverse.
        // Example: bottom-to-top A,B,C with target B and new P gives the list C,P,B,A and the
        // stack A,B,P,C, so Back from C reaches P before B.
        List<PageManager.PageData> pageDataTempArray = new List<PageManager.PageData>();
        bool isHasPush = false;
        while (_pageStack.Count > 0)
        {
            PageManager.PageData tempPD = (PageManager.PageData)_pageStack.Pop();
            if (!isHasPush && tempPD.name == targetPd.name)
            {
                pageDataTempArray.Add(pd);
                isHasPush = true;
            }

            pageDataTempArray.Add(tempPD);
        }

        // When no entry matches, both go above everything: the list becomes pd,targetPd,C,B,A and
        // the stack A,B,C,targetPd,pd, with pd on top.
        if (!isHasPush)
        {
            Ixvovik.Log.D("AddPageDataWithTargetFront target={0} not  new={1} error", targetPd.name, pd.name);
            pageDataTempArray.Insert(0, targetPd);
            pageDataTempArray.Insert(0, pd);
        }
        Assert.Be(_pageStack.Count == 0, "AddPageDataWithTargetFront stack is not empty");
        for (int i = pageDataTempArray.Count - 1; i >= 0; --i)
        {
            _pageStack.Push(pageDataTempArray[i]);
        }
    }
    
    /// <summary>
    /// 压入新的page
    /// </summary>
    public void AddPage(string pageName, params object[] options)
    {
        // Shows the new page over the current one without exiting it, so the old page stays active
        // and its entry keeps isDestroyed false for Back.
        if (!_isInUIScene || string.IsNullOrEmpty(pageName))
        {
            Assert.Be(false, "[PageManager] Can't AddPage When not in UIScene or page name can't be null.");
            return;
        }

        if (pageName == _curPageName)
            return;

        ShowNewPage(pageName, options);
    }

    public void GoScene(string sceneName, params object[] options)
    {
        // Only a call made while no load is running takes effect.
        if (!_inLoadingS)
        {
            _inLoadingS = true;
            // Cached and pop-up pages belong to the old scene, so their references are dropped.
            _reusePages.Clear();
            _popPageArray.Clear();
            GameRoot.Instance.ResumeGame();
            _isInUIScene = false;
            _sceneName = sceneName;
            _sceneParams = options;

            // Every entry keeps only name and options, so each page is rebuilt through ShowNewPage
            // when the UI scene returns.
            foreach (PageData pd in _pageStack)
            {
                pd.isDestroyed = true;
                pd.page = null;
            }
            _curActivePage = null;
            _curPageName = null;

            // The target is not loaded directly; an intermediate scene is chosen instead. That is
            // LeaveGame for the UI scene, LoadingPVP for a PVP level in PVP mode, LoadingGVE in
            // team PVE, and Loading otherwise. The target name stays in _sceneName for
            // GetLoadingSceneName.
            if (sceneName == "UIScene")
            {
                if (Ixvovik.NetworkManager.Instance != null)
                {
                    Ixvovik.NetworkManager.Instance.ResetNetworkState();
                }
                EventDispatcher.SendEvent("OnLeaveGame");

                Application.LoadLevelAsync("LeaveGame");
            }
            else if (GlobalMiscData.Instance.isPVPGame() && RoomManager.Instance.IsPVPLevel(sceneName))
            {
                Application.LoadLevelAsync("LoadingPVP");
            }
            else if (GlobalMiscData.Instance.isTeamPVEGame())
            {
                Application.LoadLevelAsync("LoadingGVE");
            }
            else
            {
                Application.LoadLevelAsync("Loading");
            }

        }
    }

    /// <summary>
    /// 退出返回上一个page 如果上一个page被删除了重新创建
    /// </summary>
    public void Back()
    {
        // Needs an entry beneath the current one to return to.
        if (_pageStack.Count <= 1)
            return;

        DestroyCurPage(() =>
        {
            // Drops the exited page's entry and looks at the one below; a destroyed one is popped
            // too, because ShowNewPage pushes a fresh entry for it.
            _pageStack.Pop();
            PageData pd = GetTopPageData(false);
            if (pd != null && pd.isDestroyed)
            {
                _pageStack.Pop();
                ShowNewPage(pd.name, pd.options);
            }
            else
            {
                // A live entry, as left beneath AddPage, is made current again as it is, without
                // Init or Enter.
                _curActivePage = pd.page;
                _curPageName = pd.name;
            }

            EventDispatcher.SendEvent(TutorialMainUI.EventType.ChangePage.ToString(), pd.name);
        });
        
    }

    /// <summary>
    /// 退出几个page直到退到某个page
    /// </summary>
    public void BackToPage(string pageName, params object[] options)
    {
        // Returns only when the stack is empty.
        if (IsFirstPage())
            return;

        DestroyCurPage(() =>
        {
            PageData findPd = null;
            // Pops entries, starting with the exited page's own, until the name matches or two
            // remain; the two bottom entries are never checked. Example: stack R,A,B,C with target
            // A pops C and B, stops with R,A, and falls through to GoPage, which pushes a new A.
            while (_pageStack.Count > 2)
            {
                PageData pd = GetTopPageData(true);
                if (pd.name == pageName)
                {
                    findPd = pd;
                    break;
                }
            }

            if (findPd != null)
            {
                if (findPd.isDestroyed)
                {
                    ShowNewPage(findPd.name, findPd.options);
                }
                else
                {
                    // Pushed back because the search popped it.
                    _pageStack.Push(findPd);
                    _curActivePage = findPd.page;
                    _curPageName = findPd.name;
                }
            }
            else
            {
                // _curActivePage is already null here, so GoPage shows the page without a second
                // exit.
                GoPage(pageName, options);
            }
        });
            
         
    }

    /// <summary>
    /// 进入UIScene
    /// </summary>
    public void EnterUIScene(GameObject uiRoot)
    {
        Debug.Log("EnterUIScene");
        _isInUIScene = true;
        _mainUIRoot = uiRoot;

        //如果pageStack为0，说明是初始化
        if (_pageStack.Count == 0)
        {
            // An empty stack means first entry into the UI scene; false is passed to EnterPage as
            // its single option.
            GoPage("EnterPage", false);
        }
        else
        {
            int newStorySceneId = 0;
            if (StageManager.Instance.IsNewChapterUnLocked() &&
                    !StageManager.Instance.IsLastChapterStoryEndShowed() &&
                    GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
            {
                int chapterId = StageManager.Instance.GetNewestChapterUnLocked() - 1;
                OtherSceneEnterUIScene();
            }
            else if (StageManager.Instance.IsNeedPlayStageStory(out newStorySceneId))
            {
                // Marked as played before the page is restored.
                StageManager.Instance.SetStageStoryPlayed(newStorySceneId, true);
                OtherSceneEnterUIScene();
            }
            else
            {
                OtherSceneEnterUIScene();
            }
        }
    }

    private void OtherSceneEnterUIScene()
    {
        UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f,true);

        // Parameters given to GoScene name the page to return to. For example, GoScene("UIScene",
        // "StorePage", 3) leads to BackToPage("StorePage") with options {3}.
        if (_sceneParams != null && _sceneParams.Length > 0)
        {
            // 如果scene参数长度大于1，第一个参数是page名，后面的参数是page的参数
            if (_sceneParams.Length > 1)
            {
                object[] pageParams = new object[_sceneParams.Length - 1];
                for (int i = 1; i < _sceneParams.Length; ++i)
                {
                    pageParams[i - 1] = _sceneParams[i];
                }
                BackToPage((string)_sceneParams[0], pageParams);
            }
            else
            {
                BackToPage((string)_sceneParams[0]);
            }
        }
        else
        {
            // Without parameters, the top entry, whose page GoScene dropped, is popped and
            // reopened through GoPage, which pushes it again with its saved options.
            PageData pd = (PageData)_pageStack.Pop();
            GoPage(pd.name, pd.options);
        }
    }

    public float GetScaleFactor()
    {
        // Needs EnterUIScene to have set a root that carries a Canvas.
        return _mainUIRoot.GetComponent<Canvas>().scaleFactor;
    }
    
    /// <summary>
    /// Pop any page in the page manager.
    /// </summary>
    public PopPageBase PopPage(string popPageName, params object[] options)
    {
        UnityEngine.Object pagePrefab;
        // Prefab lookup depends on GameRoot.netStatVersion: the _zy variant first, then the
        // PopPages folder for 1 or PopPages_Single for 2; other values leave the prefab null.
        if (GameRoot.netStatVersion == 1)
        {
            pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/PopPages_zy/" + popPageName + "_zy");
            if (pagePrefab == null)
            {
                pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/PopPages/" + popPageName);
            }
        }
        else if (GameRoot.netStatVersion == 2)
        {
            pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/PopPages_zy/" + popPageName + "_zy");
            if (pagePrefab == null)
            {
                pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/PopPages_Single/" + popPageName);
            }
        }
        else
        {
            pagePrefab = null;
        }

        GameObject prefabGameObject = Instantiate(pagePrefab) as GameObject;
        prefabGameObject.transform.SetParent(_mainUIRoot.transform, false);
        prefabGameObject.name = popPageName;

        PopPageBase ppb = prefabGameObject.GetComponent<PopPageBase>();
        // The pop-up is not added to _popPageArray here; that list changes only through
        // PushPopPage and PopPopPage.
        ppb.Init(options);

        return ppb;
    }

    /// <summary>
    /// Get top stack pop pages.
    /// </summary>
    /// <returns>The top stack pop page.</returns>
    public PopPageBase GetTopStackPopPage() {
        if (_popPageArray.Count > 0)
        {
            // The last pushed pop-up is the top one.
            return _popPageArray[_popPageArray.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Push the pop page to stack.
    /// </summary>
    /// <param name="ppb">Ppb.</param>
    public void PushPopPage(PopPageBase ppb) {
        _popPageArray.Add(ppb);
    }

    /// <summary>
    /// Pops the pop page from stack.
    /// </summary>
    /// <param name="ppb">Ppb.</param>
    public void PopPopPage(PopPageBase ppb) {
        _popPageArray.Remove(ppb);
    }

    // 判断是否存在弹出页面
    public bool HasPopPage()
    {
        return _popPageArray.Count>0?true:false;
    }

    public bool CloseSignPage()
    {
        // Walks backwards so that, if Close removes the entry through PopPopPage, the entries
        // still to visit keep their indices; true is returned whether or not a SignPage was found.
        for(int i=_popPageArray.Count-1; i>=0; i--){
            if(_popPageArray[i] is SignPage){
                _popPageArray[i].Close();
            }
        }
        return true;
    }

    public bool ChangeLanguageRefreshLabel()
    {
        if (_mainUIRoot != null)
        {
            DateTime t1 = DateTime.Now;
            // The first pass covers inactive labels too and the second only active ones, so active
            // labels reload twice; the elapsed milliseconds are logged.
            Label[] labels = _mainUIRoot.GetComponentsInChildren<Label>(true);
            for (int j = 0; j < labels.Length; j++)
            {
                labels[j].ReLoadText();
            }
            Label[] labelArr = _mainUIRoot.GetComponentsInChildren<Label>(false);
            for (int i = 0; i < labelArr.Length; i++)
            {
                labelArr[i].ReLoadText();
            }
            Debug.Log((DateTime.Now - t1).TotalMilliseconds);
            return true;
        }
        else
        {
            return false;
        }
    }
    //////////////////private function
    private void SaveCurPageData()
    {
        // The top entry is taken to be the current page's; its options change only when the page
        // returns non-null.
        if (_curActivePage != null)
        {
            PageData pd = GetTopPageData();
            if (pd != null)
            {
                object[] options = _curActivePage.GetSaveOptions();
                if (options != null)
                {
                    pd.options = options;
                }
            }
        }
    }

    private void ShowNewPage(string pageName, object[] options)
    {
        if (pageName == "SelectLevelPage" &&
            StageManager.Instance.IsNewChapterUnLocked() &&
            !StageManager.Instance.IsLastChapterStoryEndShowed())
        {
            int chapterId = StageManager.Instance.GetNewestChapterUnLocked() - 1;
        }
        else
        {
            CreateNewPage(pageName, options);
        }
    }

    private void CreateNewPage(string pageName, object[] options)
    {
        PageBase page = null;
        // A page cached by DestroyCurPage is reused and stays in _reusePages, so the same instance
        // serves every later visit; Awake does not run again, but Init and Enter do.
        _reusePages.TryGetValue(pageName, out page);
        if (page == null)
        {
            UnityEngine.Object pagePrefab;
            // Version 1 tries the _zy variant, then Pages; version 2 tries _zy, then Page_Single,
            // then Pages; any other version leaves the prefab null.
            if (GameRoot.netStatVersion == 1)
            {
                pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/Pages_zy/" + pageName + "_zy");
                if (pagePrefab == null)
                {
                    pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/Pages/" + pageName);
                }
            }
            else if (GameRoot.netStatVersion == 2)
            {
                pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/Pages_zy/" + pageName + "_zy");
                if (pagePrefab == null)
                {
                    pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/Page_Single/" + pageName);
                    if (pagePrefab == null)
                    {
                        pagePrefab = UnityEngine.Resources.Load("Prefabs/UI/Pages/" + pageName);
                    }

                }
            }
            else
            {
                pagePrefab = null;
            }
            Debug.Log("pagePrefab=" + pagePrefab);
            GameObject prefabGameObject = Instantiate(pagePrefab) as GameObject;
            prefabGameObject.transform.SetParent(_mainUIRoot.transform, false);
            
            Debug.Log("GetPageBaseScript");
            page = prefabGameObject.GetComponent<PageBase>();
        }

        page.gameObject.SetActive(true);

        // The last sibling is drawn over the other children of the UI root.
        page.transform.SetAsLastSibling();
        page.Init(options);
        page.Enter();

        // Pushed after Init and Enter, so during them the previous entry is still on top.
        _pageStack.Push(new PageData(pageName, options, false, page));
        _curActivePage = page;
        _curPageName = pageName;
    }

    private void DestroyCurPage()
    {
        if (_curActivePage != null)
        {
            // Unity destroys the object at the end of the frame, and PageBase.OnDestroy then runs
            // OnExit.
            Destroy(_curActivePage.gameObject);
            _curActivePage = null;
            _curPageName = null;

            PageData pd = GetTopPageData();
            if (pd != null)
            {
                // The entry keeps name and options so Back can rebuild the page.
                pd.isDestroyed = true;
                pd.page = null;
            }
        }
    }

    private void DestroyCurPage(System.Action completed)
    {
        if (_curActivePage != null)
        {
            _curActivePage.Exit(() =>
            {
                // Runs after the exit animation; _curActivePage and _curPageName are read at that
                // moment, not when Exit was called.
                if (notDesPages.Contains(_curPageName))
                {
                    if (!_reusePages.ContainsKey(_curPageName))
                    {
                        _reusePages.Add(_curPageName, _curActivePage);
                    }
                    // Hidden, not destroyed; PageBase.OnDisable then re-enables its Animators.
                    _curActivePage.gameObject.SetActive(false);
                }
                else
                {
                    Destroy(_curActivePage.gameObject);
                }

                _curActivePage = null;
                _curPageName = null;

                // The entry is marked destroyed even for a cached page; CreateNewPage then finds
                // the instance in _reusePages when the entry is reopened.
                PageData pd = GetTopPageData();
                if (pd != null)
                {
                    pd.isDestroyed = true;
                    pd.page = null;
                }

                if (completed != null)
                    completed();
                });
        }
        else
        {
            // Without a current page, completed runs at once, inside this call.
            if (completed != null)
                completed();
        }
    }

    private PageData GetTopPageData(bool isRemove = false)
    {
        // Returns null on an empty stack; otherwise it pops when isRemove is true and only peeks
        // when it is false.
        if (_pageStack.Count == 0)
            return null;

        if (isRemove)
            return (PageData)_pageStack.Pop();
        else
            return (PageData)_pageStack.Peek();
    }

    private bool IsFirstPage()
    {
        return _pageStack.Count == 0;
    }

    public bool IsRootPage()
    {
        // GameMainPage and EnterPage count as root pages.
        if (_curPageName != null && (_curPageName == "GameMainPage"|| _curPageName == "EnterPage"))
        {
            return true;
        }
        return false;
    }
}
