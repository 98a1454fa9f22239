/*
 * Keeps one instance of each UI window, keyed by window name, and tracks whether each is open,
 * closed but cached, or showing the shared dark mask. Opening a window loads its prefab (at once
 * or through a queued asset-bundle request that Update polls each frame), instantiates it hidden,
 * parents it by layer, then marks it active and calls DoOpenWindow. Closing moves the name back to
 * the inactive list and keeps the instance for reuse, while scene-change methods close or destroy
 * windows by their environment. Opening and closing also switch main-stage cameras, lights and
 * input flags, and register or remove escape-key handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;
public class UIWindowController : Singleton<UIWindowController>  
{
     /// <summary>
     /// Pairs a pending asset-bundle load with the window name it fills and the callback to run
     /// once Update sees it finish.
     /// </summary>
     private struct UIRequest
    {
        public AssetBundleRequest assetBundleReq;
        public string name;
        public Action callback;
    }


    /// <summary>
    /// Prefab cache by window name, filled by both the synchronous loaders and the async queue;
    /// DestroyWin and ClearAssetObject drop entries so the next open loads again.
    /// </summary>
    private Dictionary<string, GameObject> allWinPrefabDict = new Dictionary<string, GameObject>(); 

        /// <summary>
        /// One instance per window name. Presence here means the window exists in the scene, open
        /// or not; the two lists below record which state it is in.
        /// </summary>
        private Dictionary<string, UIBaseWindow> allWinInstDict = new Dictionary<string, UIBaseWindow>();
        
        /// <summary>
        /// Names of instantiated windows that are closed but kept alive so reopening skips
        /// instantiation.
        /// </summary>
        private List<string> unactivatedWinList = new List<string>();

        /// <summary>
        /// Names of open windows in opening order; the close-all loops walk it from the end because
        /// CloseWindow removes entries from it.
        /// </summary>
        private List<string> activatedWinList = new List<string>();


        /// <summary>
        /// Open windows that want the mask, ordered so the last entry is the one the mask is
        /// attached to.
        /// </summary>
        private List<string> maskWinList = new List<string>();

        /// <summary>
        /// Pending async prefab loads, handled strictly first-in first-out by Update, one
        /// completion check per frame.
        /// </summary>
        private Queue<UIRequest> requestQueue = new Queue<UIRequest>();

        private GameObject m_WindowMask;
        /// <summary>
        /// Created from the "WindowMask" prefab on first use and reused; ClearAssetObject drops the
        /// reference so the next access creates a new one.
        /// </summary>
        private GameObject windowMask
        {
            get
            {
                if (m_WindowMask == null)
                {
                    GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("WindowMask");
                    m_WindowMask = GameObject.Instantiate(prefab) as GameObject;
                    m_WindowMask.name = "WindowMask";
                }
                return m_WindowMask;
            }
        }



        private GameObject m_HeroExhibition;
        /// <summary>
        /// Lazily instantiated at the prefab's own position; if LoadHeroExhibition runs first, its
        /// copy at (0, 5000, 0) is returned instead. The two properties below work the same way.
        /// </summary>
        public GameObject heroExhibition
        {
            get
            {
                if (m_HeroExhibition == null)
                {
                    m_HeroExhibition = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroExhibition")) as GameObject;
                    m_HeroExhibition.name = "HeroExhibition";
                }
                return m_HeroExhibition;
            }
        }

        private GameObject m_HeroStroy;
        public GameObject heroStroy
        {
            get
            {
                if (m_HeroStroy == null)
                {
                    m_HeroStroy = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroStroy")) as GameObject;
                    m_HeroStroy.name = "HeroStroy";
                }
                return m_HeroStroy;
            }
        }

        private GameObject m_TeamEditExhibition;
        public GameObject teamEditExhibition
        {
            get
            {
                if (m_TeamEditExhibition == null)
                {
                    m_TeamEditExhibition = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamEditExhibition")) as GameObject;
                    m_TeamEditExhibition.name = "TeamEditExhibition";
                }
                return m_TeamEditExhibition;
            }
        }
        /// <summary>
        /// Run memory above this value marks the device as plentiful, which stops the scene-change
        /// methods from destroying windows.
        /// </summary>
        static long thresholdMem = 1572864;
        private bool plentifulMem = false;
        /// <summary>
        /// Must run before windows are opened: it fixes plentifulMem once, then OnInit clears every
        /// cache and list and creates the UI root.
        /// </summary>
        public void Init()
        {
            long mem = Singleton<ThirdPlatformManager>.Instance.GetRunMemory();
            plentifulMem = mem > thresholdMem;
            OnInit();
        }

        public void UnInit() 
        { 
        }

        #region IAppWindowController Members

        /// <summary>
        /// Returns null both when no instance exists and when the instance is not of type T,
        /// because of the "as" cast.
        /// </summary>
        public T GetWindow<T>(string windowName) where T : UIBaseWindow
        {
            UIBaseWindow win;
            allWinInstDict.TryGetValue(windowName, out win);

            if (win != null)
            {
                return win as T;
            }
            return null;
        }


        /// <summary>
        /// Hands out a copy, so callers can iterate it while windows open or close; it always
        /// returns true.
        /// </summary>
        public bool TryGetActivedWindowList(out List<string> _activedList)
        {
            _activedList = new List<string>(activatedWinList);
            return true;
        }

        public bool IsWindowOpened(string windowName)
        {
            bool result = activatedWinList.Contains(windowName);
            return result;
        }
        #endregion

        #region 公共操作方法
        //记录loading窗口
        private UIBaseWindow loadingWindow;
        /// <summary>
        /// 打开loading窗口
        /// </summary>
        public void OpenLoadingWindow(string _loadingWindowName,bool fromLocal = false)
        {
            UIBaseWindow win = null;
            // Only one loading window can exist at a time; a second call while one is held does
            // nothing, even with a different name. It loads through the loading-scene loader.
            if (loadingWindow == null)
            {
                win = InstantiateWin(_loadingWindowName, true, fromLocal);
                win.transform.SetAsLastSibling();
                win.DoOpenWindow(null);
                loadingWindow = win;
            }
        }

        public void CloseLoadingWindow(string _loadingWindowName, bool _playAnimation = true)
        {
            if(loadingWindow != null)
            {
                loadingWindow.DoCloseWindow(_playAnimation);
                // The instance is destroyed, not cached, so the name given must be the one used to
                // open it or the held window is left in place while the field is cleared.
                DestroyWin(_loadingWindowName);
                loadingWindow = null;
            }
        }
        /// <summary>
        ///  打开界面接口
        /// </summary>
        public void OpenWindow(string winName, CatBizBase _windowBiz = null, Action<UIBaseWindow> _callback = null)
        {
            // Without a cached instance and outside local-asset mode, the prefab is fetched
            // asynchronously and the window opens in the completion callback; the caller's
            // callback then runs later, and not at all if the prefab failed to load.
            if (!allWinInstDict.ContainsKey(winName) &&  !DebugAsset.Load_LocalAsset)
            {
                LoadUIPrefabAsync(winName, () =>
                {
                    // The async path only opens the window if the load actually cached a prefab; a
                    // missing bundle ends with a warning.
                    if (allWinPrefabDict.ContainsKey(winName))
                    {
                        UIBaseWindow openWindow = OpenWindowSync(winName, _windowBiz);
                        if (_callback != null)
                            _callback(openWindow);
                    }
                    else
                    {
                        CatDebugger.LogWarning(string.Format("没有找到{0}窗口预制", winName));
                    }
                });

            }
            else
            {
                UIBaseWindow openWindow = OpenWindowSync(winName, _windowBiz);
                if (_callback != null)
                    _callback(openWindow);
            }
        }

        /// <summary>
        /// 调用次方法加载的UI窗口发生加载调用卡顿是正常现象，必须调用者想好如何去优化
        /// ！剔除原OpenWindow窗口加载的过渡期，调用端必须想好相应的展示表现来屏蔽时间和性能上的开销
        /// </summary>
        public UIBaseWindow OpenWindowSync(string winName, CatBizBase _windowBiz = null)
        {
            // An already open window is returned as is, without calling DoOpenWindow again or
            // touching mask and escape state.
            if (activatedWinList.Contains(winName))
            {
                return allWinInstDict[winName];
            }
            // A closed-but-cached window skips this; InstantiateWin also returns an existing
            // instance, so it never creates a second copy.
            if (!unactivatedWinList.Contains(winName))
            {
                InstantiateWin(winName);
            }
            UIBaseWindow win = null;
            if (allWinInstDict.TryGetValue(winName, out win))
            {
                AddToActivatedList(winName);
                win.DoOpenWindow(_windowBiz);
                CatDebugger.Log(TimeUtil.GetNowTimeString() + " OpenWindow " + winName);
                UpdateMainStageCameraAndLightWhenOpen(win);
                // Reopening moves the name to the end of the mask list, so the mask goes behind
                // the newest mask window.
                if (win.winInfo.mask)
                {
                    AddMaskWinToList(winName);
                    UpdateWinMask();
                }
                if (win is IEscapeClickHandler)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(win as IEscapeClickHandler);
                }
                // Non-Default windows are moved to the end of their parent's children so they draw
                // above siblings of the same root.
                if (win.winInfo.windowType != WindowType.Default)
                {
                    win.transform.SetAsLastSibling();
                }
                return win;
            }
            else
            {
                CatDebugger.Log(string.Format("尝试打开<color=yellow>{0}</color>失败！，请检查资源是否存在！", winName));
            }
            return null;
        }

        /// <summary>
        /// 此方式用于loading界面打开窗口
        /// </summary>
        public UIBaseWindow OpenWindowFromLoading(string winName, CatBizBase _windowBiz = null, bool _fromLocal = false)
        {
            // Same flow as OpenWindowSync, but the prefab comes from the loading-scene loader,
            // there is no open log, and windows are not moved to the front.
            if (activatedWinList.Contains(winName))
            {
                return allWinInstDict[winName];
            }
            if (!unactivatedWinList.Contains(winName))
            {
                InstantiateWin(winName, true, _fromLocal);
            }
            UIBaseWindow win = null;
            if (allWinInstDict.TryGetValue(winName, out win))
            {
                AddToActivatedList(winName);
                win.DoOpenWindow(_windowBiz);
                UpdateMainStageCameraAndLightWhenOpen(win);
                if (win.winInfo.mask)
                {
                    AddMaskWinToList(winName);
                    UpdateWinMask();
                }
                if (win is IEscapeClickHandler)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(win as IEscapeClickHandler);
                }
                return win;
            }
            return null;
        }

        /// <summary>
        /// 关闭某window
        /// </summary>
        public void CloseWindow(string winName, bool playAnimation = true)
        {
            //关闭前把界面添加到未激活窗体标记列表中
            if (activatedWinList.Contains(winName))
            {
                UIBaseWindow win = null;
                if (allWinInstDict.TryGetValue(winName, out win))
                {
                    // The name leaves the active list before the input update runs, so
                    // UpdateOperationWhenWindowClose does not count the closing window as still
                    // open.
                    AddToUnactivatedList(winName);
                    win.DoCloseWindow(playAnimation);
                    UpdateOperationWhenWindowClose(win);
                    TryRemoveEscapeHandler(win);
                    if (win.winInfo.mask)
                    {
                        RemoveMaskWinFromList(winName);
                        UpdateWinMask();
                    }
                }
                else
                {
                    CatDebugger.LogWarning(string.Format("窗体{0}无法获得！", winName));
                }
            }
        }

        /// <summary>
        /// 关闭所有的窗口（包括主界面）
        /// </summary>
        public void CloseAllWindow()
        {
            // Iterates backwards because each CloseWindow removes the current name; animations are
            // skipped.
            for (int i = activatedWinList.Count - 1; i >= 0; --i)
            {
                CloseWindow(activatedWinList[i],false);
            }
        }

        /// <summary>
        /// 退出副本时 其他系统窗口全部关闭
        /// </summary>
        public void CloseNoSystemWindow()
        {
            for (int i = activatedWinList.Count - 1; i >= 0; --i)
            {
                UIBaseWindow win = null;
                allWinInstDict.TryGetValue(activatedWinList[i], out win);
                if (win.winInfo.windowType != WindowType.System)
                    CloseWindow(activatedWinList[i],true);
            }
        }

        public void CloseFullScreenAndModelWindow()
        {
            for (int i = activatedWinList.Count - 1; i >= 0; --i)
            {
                UIBaseWindow win = null;
                allWinInstDict.TryGetValue(activatedWinList[i], out win);
                // MainWin stays open even if it is modal or full screen, and names with no
                // instance are skipped.
                if (win == null || win is MainWin)
                {
                    continue;
                }
                if (win.winInfo.windowType == WindowType.Modal
                    || win.winInfo.FullScreenWin)
                {
                    CloseWindow(activatedWinList[i], true);
                }

            }
        }

        /// <summary>
        /// Destroys the GameObject and then clears the name from every list and the prefab cache;
        /// an unknown name just finds nothing to remove.
        /// </summary>
        public void DestroyWin(string winName)
        {
            if (allWinInstDict.ContainsKey(winName))
            {
                GameObject winObj = allWinInstDict[winName].gameObject;

                GameObject.Destroy(winObj);
            }

            allWinInstDict.Remove(winName);
            activatedWinList.Remove(winName);  
            unactivatedWinList.Remove(winName);      
            maskWinList.Remove(winName);
            allWinPrefabDict.Remove(winName);
        }
      #endregion


        #region inner functions

        /// <summary>
        ///  根据窗口的环境，以大厅场景为基准判断是否需要立即销毁所有窗口
        /// </summary>
        public void DestroyOtherSeceneWin(WindowEnvironment _WE)
        {
            // Names are collected and destroyed after the loop because removing keys from a
            // Dictionary while enumerating its Keys throws.
            var needDestroy = new List<string>();
            UIBaseWindow win = null;
            foreach (var winName in allWinInstDict.Keys)
            {
                allWinInstDict.TryGetValue(winName, out win);
                if (win != null && win.winInfo.windowEnvironment != _WE)
                {
                    // Windows of another environment are closed without animation; the mask list
                    // is not updated here.
                    if (activatedWinList.Contains(winName))
                    {
                        AddToUnactivatedList(winName);
                        win.DoCloseWindow(false);
                        TryRemoveEscapeHandler(win);
                    }
                    // Destruction happens only on low-memory devices and never for Common windows.
                    // Example: target MainCity and a Dungeon window gives destroy; target Dungeon
                    // and a MainCity window meets neither condition, so it is only closed.
                    if (!plentifulMem)
                    {
                        // 主城到副本 副本到主城 都需要销毁
                        if (win.winInfo.windowEnvironment == WindowEnvironment.Dungeon || _WE == WindowEnvironment.MainCity)
                        {
                            if (win.winInfo.windowEnvironment != WindowEnvironment.Common)
                                needDestroy.Add(winName);
                        }
                    }
                }
            }

            for (int i = needDestroy.Count - 1; i >= 0; --i)
            {
                DestroyWin(needDestroy[i]);
            }
        }

        /// <summary>
        /// 销毁非地下城的界面，从副本回大厅
        /// </summary>
        public void DestroyNonDungeonWin()
        {
            // On plentiful-memory devices this does nothing; otherwise every non-Dungeon window is
            // closed without animation and destroyed.
            var needDestroy = new List<string>();
            UIBaseWindow win = null;
            foreach (var winName in allWinInstDict.Keys)
            {
                allWinInstDict.TryGetValue(winName, out win);
                if (win != null && !plentifulMem)
                {
                    if(win.winInfo.windowEnvironment != WindowEnvironment.Dungeon)
                    {
                        if (activatedWinList.Contains(winName))
                        {
                            // The name is not moved to the inactive list because DestroyWin clears
                            // it from every list afterwards.
                            win.DoCloseWindow(false);
                            TryRemoveEscapeHandler(win);
                        }
                        needDestroy.Add(winName);
                    }
                }
            }

            for (int i = needDestroy.Count - 1; i >= 0; --i)
            {
                DestroyWin(needDestroy[i]);
            }
        }

        /// <summary>
        /// 判断当前是否有全屏界面激活
        /// </summary>
        public bool IsAnyFullScreenWinActived()
        {
            bool res = false;
            UIBaseWindow win = null;
            // Stops at the first open window flagged full screen; names without an instance are
            // skipped.
            for (int i = 0; i < activatedWinList.Count; ++i)
            {
                allWinInstDict.TryGetValue(activatedWinList[i], out win);
                if(win != null && win.winInfo.FullScreenWin)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        public GameObject GetWindowGameObject(string _winName)
        {
            GameObject go = null;

            UIBaseWindow win = null;
            allWinInstDict.TryGetValue(_winName, out win);
            if (win != null)
            {
                go = win.gameObject;
            }

            return go;
        }


        /// <summary>
        /// Places the object at (0, 5000, 0), but only if nothing exists yet; an earlier read of
        /// heroExhibition already created one at the prefab position.
        /// </summary>
        public void LoadHeroExhibition()
        {
            if (m_HeroExhibition == null)
            {
                m_HeroExhibition = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroExhibition"),new Vector3(0f,5000f,0f), Quaternion.identity) as GameObject;
                m_HeroExhibition.name = "HeroExhibition";
            }
        }

        public void LoadHeroStroy()
        {
            if (m_HeroStroy == null)
            {
                m_HeroStroy = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroStroy"),new Vector3(0f,5000f,0f), Quaternion.identity) as GameObject;
                m_HeroStroy.name = "HeroStroy";
            }
        }

        public void LoadTeamEditExhibition()
        {
            if (m_TeamEditExhibition == null)
            {
                // The team-edit object is placed at the origin, unlike the two objects above.
                m_TeamEditExhibition = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamEditExhibition"),new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
                m_TeamEditExhibition.name = "TeamEditExhibition";
            }
        }
         #endregion
        /// <summary>
        /// Clearing first means a second Init forgets instances that are still in the scene rather
        /// than destroying them.
        /// </summary>
        private void OnInit()
        {
            ClearAll();
            UGUITool.CreateUIRoot();
        }

        /// <summary>
        /// 主界面mono预加载
        /// </summary>
        public void PreCreateWins(string _winName)
        {
            // In local-asset mode the window is instantiated now and recorded as closed; otherwise
            // only its prefab is cached asynchronously, and the instance is created on first open.
            if (DebugAsset.Load_LocalAsset)
            {
                UIBaseWindow win = InstantiateWin(_winName);
                if (win != null)
                {
                    AddToUnactivatedList(_winName);
                }
            }
            else
            {
                LoadUIPrefabAsync(_winName, null);
            }
        }

        private UIBaseWindow InstantiateWin(string winName, bool fromLoading = false, bool fromLocal = false)
        {

            UIBaseWindow win = null;
            // Reuses an existing instance; otherwise loads the prefab, clones it, names the clone
            // after the key and parents it by layer.
            if (!allWinInstDict.TryGetValue(winName, out win))
            {
                GameObject prefab = GetWinPrefab(winName, fromLoading, fromLocal);
                if (prefab == null)
                {
                    CatDebugger.LogWarning(string.Format("无法获得窗口{0}资源！",winName));
                    return null;
                }
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.name = winName;
                // New instances start inactive, so nothing shows until a later open call.
                go.SetActive(false);
                win = go.GetComponent<UIBaseWindow>();
                WinSetParent(win);
                allWinInstDict.Add(winName, win);
            }

            return win;
        }
        private void LoadUIPrefabAsync(string _winName, Action _callback)
        {
            GameObject go = null;
            if (allWinPrefabDict.TryGetValue(_winName, out go))
            {
                if (_callback != null)
                {
                    _callback();
                }
                return;
            }
            else
            {
                // The bundle name drops the last three characters of the window name, for example
                // "ShopWin" becomes "Win_Shop"; names shorter than three characters make Substring
                // throw.
                string pathName = "Win_" + _winName.Substring(0, _winName.Length - 3);
                AssetBundleRequest req = Singleton<LocalAssetMgr>.Instance.Load_UIPrefabAsync(pathName);


                // A missing or already-finished request calls back at once. A finished one caches
                // its asset first; a missing one fails the callback's prefab-dictionary check.
                if (req == null || req.isDone)
                {
                    go = req != null ? req.asset as GameObject : null;
                    if (go != null)
                        allWinPrefabDict[_winName] = go;
                    if (_callback != null)
                    {
                        _callback();
                    }
                    return;
                }
                else
                {
                    UIRequest request = new UIRequest();
                    request.assetBundleReq = req;
                    request.name = _winName;
                    request.callback = _callback;
                    // The network waiting window is shown during the load unless a stage is
                    // loading; Update closes it when the last queued request finishes.
                    if(!Singleton<StageMgr>.Instance.IsLoading)
                        Singleton<WaitingLink>.Instance.OpenWaitting(100);
                    requestQueue.Enqueue(request);
                }
            }
        }

        /// <summary>
        /// Must be called every frame by its owner; only the head request is checked, so a finished
        /// request waits behind an unfinished earlier one.
        /// </summary>
        public void Update()
        {
            if(requestQueue.Count > 0)
            {
                UIRequest request = requestQueue.Peek();
                if (request.assetBundleReq.isDone)
                {
                    // The waiting window is closed only when this is the last queued request,
                    // before its callback runs.
                    if(requestQueue.Count == 1)
                        Singleton<WaitingLink>.Instance.CloseWaitting(100);
                    GameObject win = request.assetBundleReq.asset as GameObject;
                    if(win == null)
                    {
                        CatDebugger.LogWarning(string.Format("没有找到{0}窗口预制", request.name));
                    }
                    else
                    {
                        if (allWinPrefabDict.ContainsKey(request.name))
                            allWinPrefabDict[request.name] = win;
                        else
                        {
                            allWinPrefabDict.Add(request.name, win);
                        }
                    }
                    
                    if (request.callback != null)
                    {
                        request.callback();
                    }
                    // Dequeuing after the callback keeps the count above zero while the callback
                    // runs, so a load it starts does not close the waiting window early.
                    requestQueue.Dequeue();
                }
            }
        }

        private void ClearAll()
        {
            allWinInstDict.Clear();
            allWinPrefabDict.Clear();
            unactivatedWinList.Clear();
            activatedWinList.Clear();
            maskWinList.Clear();
        }

        /// <summary>
        /// 清除预制体引用
        /// </summary>
        public void ClearAssetObject()
        {
            // Only drops references; the mask and exhibition objects already in the scene are not
            // destroyed here, and the lazy getters will create new ones.
            m_WindowMask = null;
            allWinPrefabDict.Clear();
            m_HeroExhibition = null;
            m_HeroStroy = null;
            m_TeamEditExhibition = null;
        }

        /// <summary>
        /// 缓存预制
        /// </summary>
        private GameObject AddWinPrefab(string windowName,bool fromLoading = false,bool fromLocal = false)
        {
            GameObject go = null;
            // Loads synchronously and caches only a non-null prefab, so a failed load is retried
            // on the next request.
            if (!allWinPrefabDict.ContainsKey(windowName))
            {
                go = LoadResource(windowName, fromLoading, fromLocal);
                if (go == null)
                {
                    CatDebugger.LogWarning(string.Format("没有找到{0}窗口预制", windowName));
                    return go;
                }
                allWinPrefabDict[windowName] = go;
            }
            return go;
        }

        /// <summary>
        /// 获取预制
        /// </summary>
        private GameObject GetWinPrefab(string windowName,bool fromLoading = false, bool fromLocal = false)
        {
            GameObject go = null;
            if (!allWinPrefabDict.TryGetValue(windowName, out go))
            {
                go = AddWinPrefab(windowName,fromLoading,fromLocal);
            }
            return go;
        }

        /// <summary>
        /// 根据UI分层设置窗口父物体
        /// </summary>
        private void WinSetParent(UIBaseWindow window)
        {
            // Windows on any other layer are left unparented.
            if (window.gameObject.layer == Layer.UILayer)
            {
                UIRootTwoD.Instance.SortWindow(window.transform, window.winInfo.windowType);
            }
            else if (window.gameObject.layer == Layer.UI3DLayer)
            {
                UIRootThreeD.Instance.SortWindow(window.transform, window.winInfo.windowType);
            }
            else if (window.gameObject.layer == Layer.LoadingLayer)
            {
                UIRootOverLay.Instance.SortWindow(window.transform, window.winInfo.windowType);
            }
        }

        /// <summary>
        /// 加载预制
        /// </summary>
        private GameObject LoadResource(string windowName, bool fromLoading = false, bool fromLocal = false)
        {
            GameObject go = null;
            // Loading windows use the loading-scene loader, others the UI prefab loader; both
            // build the same "Win_" name as the async path.
            if (!fromLoading)
            {
                go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Win_" + windowName.Substring(0, windowName.Length - 3),fromLocal);
            }
            else
            {
                go = Singleton<LocalAssetMgr>.Instance.Load_LoadScenes("Win_" + windowName.Substring(0, windowName.Length - 3),fromLocal);
            }
            if(go == null)
            {
                CatDebugger.LogWarning(string.Format("无法获得{0}窗体的资源！", windowName));
                return null;
            }
            return go;
        }

        //未激活窗口列表添加
        private void AddToUnactivatedList(string winName)
        {
            // Removes the name from the active list and appends it to the inactive list.
            if (activatedWinList.Contains(winName))
            {
                activatedWinList.Remove(winName);
            }
            if (!activatedWinList.Contains(winName))
            {
                unactivatedWinList.Add(winName);
            }
        }

        //激活窗口列表添加
        private void AddToActivatedList(string winName)
        {
            if (unactivatedWinList.Contains(winName))
            {
                unactivatedWinList.Remove(winName);
            }
            if (!activatedWinList.Contains(winName))
            {
                activatedWinList.Add(winName);
            }
        }
        
        /// <summary>
        /// Remove-then-add keeps each name once and puts it at the end, which UpdateWinMask treats
        /// as the top.
        /// </summary>
        private void AddMaskWinToList(string _winName)
        {
            if(maskWinList.Contains(_winName))
            {
                maskWinList.Remove(_winName);
            }
            maskWinList.Add(_winName);
        }
        private void RemoveMaskWinFromList(string _winName)
        {
            if(maskWinList.Contains(_winName))
            {
                maskWinList.Remove(_winName);
            }
        }

        private void UpdateWinMask()
        {
            if(maskWinList.Count > 0)
            {
                UIBaseWindow win = null;
                // The shared mask is handed to the newest mask window; if that name has no
                // instance the mask stays where it was.
                if(allWinInstDict.TryGetValue(maskWinList[maskWinList.Count-1],out win))
                {
                    win.AddWindowMask(windowMask);
                    windowMask.SetActive(true);
                }
            }
            else
            {
                // With no mask window left, the mask is unparented and hidden rather than
                // destroyed, so the next mask window reuses it.
                windowMask.transform.SetParent(null);
                windowMask.SetActive(false);
            }
        }
		
/// <summary>
        /// 窗口关闭时 一些操作
        /// </summary>
        private void UpdateOperationWhenWindowClose(UIBaseWindow _window)
        {
            try
            {
                if (_window == null)
                    return;
                UIBaseWindow uiWin = _window;
                UIWindowInfo windowInfo = uiWin.winInfo;
                if (windowInfo == null)
                    return;
                // Input flags are only touched on the main stage, and only when a modal,
                // full-screen or StageInfoWin window closes.
                if (!(Singleton<StageMgr>.Instance.Stage is MainStage))
                    return;
                if (uiWin.winInfo.windowType == WindowType.Modal
                    || uiWin.winInfo.FullScreenWin
                    || uiWin is StageInfoWin)
                {
                    UIBaseWindow mainWin;
                    bool enabled = false;
                    int isAnyNormalWinOpen = 0;
                    // Camera and world-map input is re-enabled only if MainWin is open and no
                    // other open window is modal or full screen; without an open MainWin it stays
                    // disabled.
                    if (allWinInstDict.TryGetValue("MainWin", out mainWin))
                    {
                        if (activatedWinList.IndexOf("MainWin") != -1)
                        {
                            UIBaseWindow win;
                            for (int i = 0; i < activatedWinList.Count; ++i)
                            {
                                if (allWinInstDict.TryGetValue(activatedWinList[i], out win))
                                {
                                    if (win.winInfo.windowType == WindowType.Modal
                                    || win.winInfo.FullScreenWin)
                                    {
                                        ++isAnyNormalWinOpen;
                                        break;
                                    }
                                }
                            }
                            if (isAnyNormalWinOpen > 0)
                                enabled = false;
                            else
                                enabled = true;
                        }
                    }
                    // Chapter operation is re-enabled on every such close, regardless of the check
                    // above.
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isAcceptOperationForChapter = true;
                    SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = enabled;
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = enabled;
                }
            }
            catch (System.Exception e)
            {
                CatDebugger.LogError(e.Message);
            }
        }

        /// <summary>
        /// 窗口打开相机切换
        /// </summary>
        private void UpdateMainStageCameraAndLightWhenOpen(UIBaseWindow _window)
        {
            try
            {
                if (_window == null)
                    return;
                UIBaseWindow uiWin = _window;
                UIWindowInfo windowInfo = uiWin.winInfo;
                if (windowInfo == null)
                    return;
                MainStage mainStage = null;
                if (Singleton<StageMgr>.Instance.Stage is MainStage)
                {
                    mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                }
                else
                    return;
                // Opening MainWin restores the world view: world and city cameras on, exhibition,
                // lucky-draw and team-edit cameras off, master and flare lights on, UI light off.
                if (_window is MainWin)
                {
                    SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = true;
                    BuildingController.IsAllBuildingAcceptInput = true;
                    if (CameraManager.MainWorldCamera != null)
                    {
                        CameraManager.MainWorldCamera.enabled = true;
                    }
                    if (CameraManager.MainCityCamera != null)
                    {
                        CameraManager.MainCityCamera.enabled = true;
                    }
                    if (CameraManager.HeroExhibitiomCamera != null)
                    {
                        CameraManager.HeroExhibitiomCamera.enabled = false;
                    }
                    if (CameraManager.LuckDrawCamera != null)
                    {
                        CameraManager.LuckDrawCamera.enabled = false;
                    }
                    if (CameraManager.TeamEditCamera != null)
                    {
                        CameraManager.TeamEditCamera.enabled = false;
                    }
                    if (mainStage.MasterLight != null)
                        mainStage.MasterLight.enabled = true;
                    if (mainStage.UILight != null)
                        mainStage.UILight.enabled = false;
                    if (mainStage.FlareRedLight != null)
                        mainStage.FlareRedLight.enabled = true;
                }
                else
                {
                    // Modal and StageInfoWin windows block camera and world-map input; CloseWindow
                    // restores it through UpdateOperationWhenWindowClose.
                    if (uiWin.winInfo.windowType == WindowType.Modal)
                    {
                        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;
                    }
                    if (uiWin is StageInfoWin)
                    {
                        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                CatDebugger.LogError(e.Message);
            }
        }

        /// <summary>
        /// 尝试关掉escapeHandler lua mono脚本以及AppWindow
        /// </summary>
        private void TryRemoveEscapeHandler(UIBaseWindow window)
        {
            IEscapeClickHandler handler = null;
            // The handler is the window itself when it implements the interface, otherwise its
            // LuaBehaviour component if that does.
            LuaFramework.LuaBehaviour luaBehaviour = window.gameObject.GetComponent<LuaFramework.LuaBehaviour>();
            if (window is IEscapeClickHandler)
            {
                handler = (IEscapeClickHandler)window;
            }
            else if (luaBehaviour != null && luaBehaviour is IEscapeClickHandler)
            {
                handler = luaBehaviour;
            }

            if (handler != null)
            {
                Singleton<RollBackKeyMgr>.Instance.TryRemoveEscapeHandler(handler);
            }
        }

    
}
