/*
 * Loads the game's assets from three kinds of source and caches many of them by name. The sources
 * are Resources folders when a caller passes fromLocal, editor project paths under
 * Assets/ExternalResources when DebugAsset.Load_LocalAsset is set, and asset bundles through
 * AssetBundleMgr or LoadAssetBundle. The assets include text tables, Lua scripts, UI prefabs and
 * sprites, actor models, animator controllers, clips, audio, effects and dungeon or UGC data. Many
 * loaders return null after a failed editor-path lookup instead of falling back to the bundle.
 * Effects are also kept in exEffectPool instances keyed by effect name; Load_Effect fills these on
 * demand and RecycleEffect hands instances back. Init must run to completion as a coroutine before
 * Inited is true, and ClearCacheDic and the Unload methods drop cached entries and ask
 * UnLoadAssetBundle to release bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 数据资源管理类，用于AssetBundle.LoadAsset加载资源
/// </summary>
public class LocalAssetMgr : Singleton<LocalAssetMgr>
{
    /// <summary>
    /// Static root object behind GoEffectRoot; ClearAllEffect destroys every child under it.
    /// </summary>
    private static GameObject goEffectRoot = null;
    /// <summary>
    /// Static root object behind GoUIprefabRoot; ClearAllUIPrefab destroys every child under it.
    /// </summary>
    private static GameObject goUIPrefabRoot = null;
    /// <summary>
    /// Creates the root lazily, so code that reads it before Init has finished still gets an
    /// object. Unity's overloaded == also reports a destroyed object as null, so a destroyed root
    /// is rebuilt on the next read.
    /// </summary>
    public static GameObject GoEffectRoot
    {
        get
        {
            if (goEffectRoot == null) InitEffectRoot();
            return goEffectRoot;
        }
    }
    /// <summary>
    /// Lazily created in the same way as GoEffectRoot, through InitUIPrefabRoot.
    /// </summary>
    public static GameObject GoUIprefabRoot
    {
        get
        {
            if (goUIPrefabRoot == null) InitUIPrefabRoot();
            return goUIPrefabRoot;
        }
    }

    #region local folder path

    /// <summary>
    /// GetActorNameByModelId joins this prefix to a model id, so model 1001 becomes "Race_1001".
    /// That string is the actor prefab name, the key in actorModelCacheDict and part of the bundle
    /// path "mob/Race_1001.unity3d".
    /// </summary>
    public const string MobNamePrefix = "Race_";

    //AssetBundle(统一加载资源文件)
    public const string ab_refdata = "refdata.unity3d";

    /// <summary>
    /// Bundle file names passed straight to AssetBundleMgr; ab_commonAnimation is the exception and
    /// gets a "mobanimation/" prefix in Load_CommonAnimatorController.
    /// </summary>
    public const string ab_language = "language.unity3d";
    public const string ab_lua = "lua.unity3d";
    public const string ab_dungeonStatic = "dungeon_static.unity3d";
    public const string ab_loadingScenes = "loadingScenes.unity3d";
    public const string ab_commonAnimation = "commonanimationclips.unity3d";

    //resource folder path
    public const string local_path = "Assets/ExternalResources/";
    /// <summary>
    /// Editor project paths, used only when DebugAsset.Load_LocalAsset is set. Each loader appends
    /// the asset name plus an extension such as ".txt", ".prefab", ".controller", ".asset" or
    /// ".wav".
    /// </summary>
    public const string local_refdata = "Assets/ExternalResources/refdata/";
    public const string local_language = "Assets/ExternalResources/refdata/Language/";
    public const string local_lua = "Assets/ExternalResources/lua/";
    public const string local_ui = "Assets/ExternalResources/ui/";
    public const string local_loading_config = "Assets/ExternalResources/ui/Loading/Config/";
    public const string local_loading_material = "Assets/ExternalResources/ui/Loading/Materials/";
    // Actors prefabs
    public const string local_mob = "Assets/ExternalResources/mob/";
    public const string local_mob_actor_material = "Assets/ExternalResources/mob/ActorMats/";
    public const string local_mob_battle_actor = "Assets/ExternalResources/mob/BattleActorAnimatorControllers/";
    public const string local_ugc_actor = "Assets/ExternalResources/mob/UGCAnimatorControllers/";
    public const string local_mob_exhibition_actor = "Assets/ExternalResources/mob/ExhibitionActorAnimation/";
    public const string local_mob_common_actor = "Assets/ExternalResources/mob/CommonAnimationClips/";
    public const string local_animation_clip = "Assets/ExternalResources/mob/AnimationClips/";
    // effect path
    public const string local_effect = "Assets/ExternalResources/effect/";
    public const string local_effect_material = "Assets/ExternalResources/effect/sfxobj/Material/";
    public const string local_buff_effect = "Assets/ExternalResources/effect/BuffEffect/";
    public const string local_scene_effect = "Assets/ExternalResources/effect/SceneEffect/";
    public const string local_ui_effect = "Assets/ExternalResources/effect/UI_Effect/";
    public const string local_drop_item_effect = "Assets/ExternalResources/effect/DropItems/";
    // scene effect path
    public const string local_scene_box = "Assets/ExternalResources/effect/Breakable/Boxes/";
    // music path
    public const string local_music = "Assets/ExternalResources/music/";
    // dungeon static
    public const string local_dungeon_static = "Assets/ExternalResources/dungeon_static/";
    public const string local_scene_door = "Assets/ExternalResources/scene/Doors/";
    // audio path
    public const string local_audio = "Assets/ExternalResources/audio/";
    // other assets
    public const string local_map = "Assets/ExternalResources/map/Prefabs/";
    public const string local_map_data = "Assets/ExternalResources/map/UGCData/";
    // guild
    public const string local_guild = "Assets/ExternalResources/mob/Guild/";
    
    //basic folder path
    public const string basic_ui = "Game/UI/";
    /// <summary>
    /// Paths relative to a Resources folder for Resources.Load, used when a caller passes
    /// fromLocal. No extension is appended, and basic_loading_language has no trailing slash, so
    /// any separator must come from the name.
    /// </summary>
    public const string basic_shader = "Shader";
    public const string basic_language = "Game/refdata/";
    public const string basic_refdata = "Game/refdata/";
    public const string basic_loading_language = "game/loading";
    public const string basic_music = "game/music/";
    public const string basic_mob = "game/mob/";
    public const string basic_audio = "game/audio/";

    #endregion



    //是否已初始化
    public bool Inited = false;

    /// <summary>
    /// Each entry becomes a bundle path "ui/&lt;entry&gt;.unity3d", and both UI prefab loaders
    /// request all of them before taking a prefab from "ui/uiwin.unity3d". Load_UISprite builds
    /// names of the same "ui/ui&lt;pack&gt;" shape from a pack name.
    /// </summary>
    private string[] UIDependenciesAssetBundle = { "uiface", "uiitemicon", "uiloadingtexture", "uimedal", "uiportrait", "uiskill", "uiskin", "uiskinbattle", "uiskinbg", "uiskinpopup", "uiskinpre", "uitower", "uiugcicon", "uiweapons", "uiwin", "uiunlock" };

    /// <summary>
    /// 粒子特效池
    /// </summary>
    private Dictionary<string, exEffectPool> effectPoolDict = new Dictionary<string, exEffectPool>();
    //动画状态机缓存
    private Dictionary<string, RuntimeAnimatorController> animatorControllerDict = new Dictionary<string, RuntimeAnimatorController>();
    //动画剪辑缓存
    private Dictionary<string, AnimationClip> animationClipDict = new Dictionary<string, AnimationClip>();
    //预设缓存
    private Dictionary<string, GameObject> GamePrefabCacheDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Actor prefabs keyed by actor name such as "Race_1001". GetActorPrefab and
    /// Load_Actor_Async(int, ...) fill it, UnloadActorAsset removes single entries and
    /// UnLoadUnUseActorModel empties it.
    /// </summary>
    private Dictionary<string, GameObject> actorModelCacheDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// HitEvent assets keyed by skill id, filled only by Load_HitEventInfo with successful loads.
    /// </summary>
    private Dictionary<int, HitEvent> hitEventDict = new Dictionary<int, HitEvent>();
    /// <summary>
    /// Actor materials keyed by asset name. UnloadActorAsset strips the "(Instance)" suffix from
    /// renderer material names so they match these keys.
    /// </summary>
    private Dictionary<string, Material> materialDict = new Dictionary<string, Material>();

    /// <summary>
    /// UI预设池
    /// </summary>
    private Dictionary<string, exUIPrefabPool> UIPrefabPoolDict = new Dictionary<string, exUIPrefabPool>();
    /// <summary>
    /// Maps a lower-cased sprite pack name to its bundle path, so a pack "Skill" is resolved once
    /// to "ui/uiskill.unity3d" and then read from here.
    /// </summary>
    private Dictionary<string, string> packUISpriteABNameDict = new Dictionary<string, string>();

    /// <summary>
    /// Keyed by "&lt;modelId&gt;_attackedAnimClipInfo"; only successful loads are stored, so a
    /// missing asset is looked up again on every call.
    /// </summary>
    private Dictionary<string, AttackAnimClipInfo> attackedAnimClipInfoDic = new Dictionary<string, AttackAnimClipInfo>();
    #region 公共方法

    /// <summary>
    /// Must be driven as a coroutine. It yields one frame at a time until Unity's Caching.ready is
    /// true, then creates both pool roots, and only after that sets Inited.
    /// </summary>
    public IEnumerator Init()
    {
        while (!Caching.ready)
        {
            yield return null;
        }
        InitEffectRoot();
        InitUIPrefabRoot();
        Inited = true;
    }

    /// <summary>
    /// 通过特效名字获取特效池
    /// </summary>
    /// <param name="_effectName">特效名字</param>
    /// <returns>特效池</returns>
    public exEffectPool GetEffectPoolByName(string _effectName)
    {
        // Returns null when no pool exists for the name; unlike Load_Effect, it never creates one.
        if(effectPoolDict.ContainsKey(_effectName))
        {
            return effectPoolDict[_effectName];
        }
        return null;
    }

    /// <summary>
    /// Looks up the actor's ModelId from _heroID and loads the new clip through
    /// Load_AnimationClip's cache. It then wraps the animator's current controller in a fresh
    /// AnimatorOverrideController with the state clip named _oldName replaced. The override is only
    /// returned; assigning it to the animator is left to the caller, and each call builds a new
    /// one.
    /// </summary>
    public AnimatorOverrideController ChangeAnimation(int _heroID, Animator _animtor, string _oldName, string _newName)
    {
        RefActor refActor = RefActor.GetRefData(_heroID);
        AnimationClip newClip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(refActor.ModelId, _newName);
        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = _animtor.runtimeAnimatorController;
        overrideController[_oldName] = newClip;
        return overrideController;
    }

    /// <summary>
    /// Returns early when the root already exists. Placing the root at the origin with identity
    /// rotation and unit scale makes a child's local transform equal its world transform.
    /// DontDestroyOnLoad keeps the root and its children alive across scene loads.
    /// </summary>
    private static void InitEffectRoot()
    {
        if (goEffectRoot != null)
            return;

        goEffectRoot = new GameObject("Go_Effect_Pool_Root");
        goEffectRoot.transform.position = Vector3.zero;
        goEffectRoot.transform.rotation = Quaternion.identity;
        goEffectRoot.transform.localScale = new Vector3(1, 1, 1);
        GameObject.DontDestroyOnLoad(goEffectRoot);
    }

    /// <summary>
    /// Same construction as InitEffectRoot, for the UI prefab pool root.
    /// </summary>
    private static void InitUIPrefabRoot()
    {
        if (goUIPrefabRoot != null)
            return;

        goUIPrefabRoot = new GameObject("Go_UIPrefab_Pool_Root");
        goUIPrefabRoot.transform.position = Vector3.zero;
        goUIPrefabRoot.transform.rotation = Quaternion.identity;
        goUIPrefabRoot.transform.localScale = new Vector3(1, 1, 1);
        GameObject.DontDestroyOnLoad(goUIPrefabRoot);
    }

    /// <summary>
    /// Normalises the script name before lookup. Any directory part is dropped and ".lua" is added
    /// when missing, so "ui/login" becomes "login.lua" and "login.lua" stays as it is.
    /// </summary>
    public TextAsset Load_Lua(string LuaName)
    {
        // The check is "> 0", so a slash at index 0 alone, as in "/login", leaves the name
        // unsplit.
        if (LuaName.LastIndexOf("/") > 0)
        {
            string[] tempNames = LuaName.Split('/');
            LuaName = tempNames[tempNames.Length - 1];
        }
        if (!LuaName.EndsWith(".lua"))
        {
            LuaName = LuaName + ".lua";
        }
        // The scripts are kept as "<name>.lua.bytes", the files the bundle's assets are built from.
        if (DebugAsset.Load_LocalAsset)
        {
            return Resources.LoadAssetAtPath(local_lua + LuaName + ".bytes", typeof(TextAsset)) as TextAsset;
        }

        // In bundle mode the asset is looked up by the normalised name, for example "login.lua",
        // without the ".bytes" suffix.
        return Singleton<AssetBundleMgr>.Instance.LoadAsset<TextAsset>(ab_lua, LuaName, true);
    }

    // 表格
    public void Load_RefData(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
        // Tries up to three sources in order. First Resources at "Game/refdata/<name>" when
        // fromLocal is set. If that gave nothing and local-asset mode is on, it tries the editor
        // file "<name>.txt" under refdata, and a miss there logs and returns without ever calling
        // callback. Only otherwise does it fall back to the ab_refdata bundle. The callback
        // therefore runs synchronously for the first two sources and later, from a coroutine, for
        // the bundle.
        TextAsset asset = null;
        if (fromLocal)
        {
            string path = basic_refdata + name;
            asset = Resources.Load<TextAsset>(path);
            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + path);
            }
        }
        if (null == asset && DebugAsset.Load_LocalAsset)
        {
            string LocaltablePath = local_refdata + name + ".txt";
            // File.Exists resolves this relative path against the process working directory, so
            // the check only finds the file when that directory is the project folder.
            if (System.IO.File.Exists(LocaltablePath))
            {
                asset = Resources.LoadAssetAtPath(LocaltablePath, typeof(TextAsset)) as TextAsset;
            }
            else
            {
                CatDebugger.LogError(LocaltablePath + "is not exist!");
            }

            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + LocaltablePath);
                // Returning here means the bundle is never tried and callback is never invoked
                // while local-asset mode is on.
                return;
            }
        }

        if (null != asset)
        {
            callback(asset);
        }
        else
        {
            // The bundle load runs through CoDelegator.Coroutine, so this method returns before
            // the text arrives; the lambda just forwards the loaded asset to callback.
            CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((_tableText) =>
            {
                callback(_tableText);
            }, ab_refdata, name, true));
        }
    }

    /// <summary>
    /// 加载语言包
    /// </summary>
    public void Load_LanguageData(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
        // Same three-step flow as Load_RefData. The editor file comes from refdata/Language and
        // the bundle from ab_language. The fromLocal branch uses basic_refdata, which holds the
        // same value as basic_language.
        TextAsset asset = null;
        if (fromLocal)
        {
            string path = basic_refdata + name;
            asset = Resources.Load<TextAsset>(path);
            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + path);
            }
        }
        if (null == asset && DebugAsset.Load_LocalAsset)
        {
            string LocaltablePath = local_language + name + ".txt";
            if (System.IO.File.Exists(LocaltablePath))
            {
                asset = Resources.LoadAssetAtPath(LocaltablePath, typeof(TextAsset)) as TextAsset;
            }
            else
            {
                CatDebugger.LogError(LocaltablePath + "is not exist!");
            }

            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + LocaltablePath);
                return;
            }
        }

        if (null != asset)
        {
            callback(asset);
        }
        else
        {
            CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((_tableText) =>
            {
                callback(_tableText);
            }, ab_language, name, true));
        }
    }

    // loading语言包
    public void Load_RefLoadingLanguage(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
        // Same three-step flow as Load_RefData, using the "game/loading" Resources prefix, the
        // ui/Loading/Config editor folder and the ab_loadingScenes bundle. The name is appended to
        // "game/loading" with no separator.
        TextAsset asset = null;
        if (fromLocal)
        {
            string path = basic_loading_language + name;
            asset = Resources.Load<TextAsset>(path);
            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + path);
            }
        }
        if (null == asset && DebugAsset.Load_LocalAsset)
        {
            string LocaltablePath = local_loading_config + name + ".txt";
            if (System.IO.File.Exists(LocaltablePath))
            {
                asset = Resources.LoadAssetAtPath(LocaltablePath, typeof(TextAsset)) as TextAsset;
            }
            else
            {
                CatDebugger.LogError(LocaltablePath + "is not exist!");
            }

            if (null == asset)
            {
                CatDebugger.LogError("Failed Load_RefData from " + LocaltablePath);
                return;
            }
        }

        if (null != asset)
        {
            callback(asset);
        }
        else
        {
            CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((_tableText) =>
            {
                callback(_tableText);
            }, ab_loadingScenes, name, true));
        }
    }

    /// <summary>
    /// Looks in three places: Resources "Game/UI/Prefab/&lt;name&gt;", then in local-asset mode the
    /// editor folders output/Win/UIPrefab and output/Win in that order, then the UI bundles. A miss
    /// in both editor folders returns null only when logError is true; with logError false control
    /// continues to the bundle branch.
    /// </summary>
    public GameObject Load_UIPrefab(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject obj = null;
        if (fromLocal)
        {
            string path = basic_ui + "Prefab/" + name;
            obj = Resources.Load(path) as GameObject;
        }
        if (null == obj && DebugAsset.Load_LocalAsset)
        {
            // 没有相同名称的文件夹 统一到UIPrefab中
            string matchPath = "output/Win/UIPrefab/";
            string path = local_ui + matchPath + name + ".prefab";
            obj = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == obj)//加载不到
            {
                matchPath = "output/Win/";
                path = local_ui + matchPath + name + ".prefab";
                // Only the second editor lookup is wrapped in a profiling sample.
                exDebugHelper.StartProfile(string.Format("star LoadAssetAtPath UI prefab {0}", name));
                obj = Resources.LoadAssetAtPath<GameObject>(path);
                exDebugHelper.EndProfile();
                if (null == obj)
                {
                    if (logError)
                    {
                        CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
                        return null;
                    }
                }
            }
        }
        if (null == obj)
        {
            // dirLoaded stays empty, so the paths built below are "ui/<dependency>.unity3d" and
            // "ui/uiwin.unity3d".
            string dirLoaded = string.Empty;
            foreach (string assetBundle in UIDependenciesAssetBundle)
            {
                // Each dependency bundle is requested with a null asset name, and the result is
                // discarded.
                Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>("ui/" + assetBundle + dirLoaded + ".unity3d", null, true);
            }
            string ab_UI = "ui/uiwin" + dirLoaded + ".unity3d";
            // The prefab itself always comes from the uiwin bundle, whatever its name.
            obj = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_UI, name, true);
        }

        return obj;
    }

    /// <summary>
    /// Has no Resources or editor-path branch. Every dependency bundle is loaded through
    /// AssetBundleMgr.LoadAssetBundleFormLocal first, and the returned AssetBundleRequest for the
    /// uiwin prefab must be awaited by the caller, which then reads its asset.
    /// </summary>
    public AssetBundleRequest Load_UIPrefabAsync(string name)
    {
        foreach (string assetBundle in UIDependenciesAssetBundle)
        {
            AssetBundleMgr.LoadAssetBundleFormLocal("ui/" + assetBundle + ".unity3d", true);
        }
        string ab_UI = "ui/uiwin.unity3d";
        return Singleton<AssetBundleMgr>.Instance.LoadAssetAsync<GameObject>(ab_UI, name, true);
    }

    /// <summary>
    /// Its three sources are exclusive, unlike most loaders here. With fromLocal set, a Resources
    /// miss returns null without trying anything else. In local-asset mode the sprite comes only
    /// from "ui/output/Sprite/&lt;pack&gt;/&lt;name&gt;.png". Only when neither applies is a bundle
    /// used.
    /// </summary>
    public Sprite Load_UISprite(string pack, string name, bool fromLocal = false)
    {
        Sprite sprite = null;
        string ab_UI;
        if (fromLocal)
        {
            string path = basic_ui + "Sprite/" + pack + "/";
            string filePath = path + name;
            sprite = Resources.Load<Sprite>(filePath);
        }
        else if (DebugAsset.Load_LocalAsset)
        {
            string assetPath = "Assets/ExternalResources/ui/output/Sprite/" + pack + "/" + name + ".png";
            sprite = Resources.LoadAssetAtPath<Sprite>(assetPath);
            if (sprite == null)
            {
                CatDebugger.LogError("Load_UISprite: sprite = " + assetPath + ", failed!");
                return null;
            }
        }
        else
        {
            // The pack is lower-cased for both the key and the path, so "Skill" and "skill" share
            // one entry.
            if (!packUISpriteABNameDict.TryGetValue(pack.ToLower(), out ab_UI))
            {
                ab_UI = "ui/ui" + pack.ToLower() + ".unity3d";
                packUISpriteABNameDict.Add(pack.ToLower(), ab_UI);
            }
        
            sprite = Singleton<AssetBundleMgr>.Instance.LoadAsset<Sprite>(ab_UI, name, true);
        }

        return sprite;
    }

    //从prefabPool中获取UIprefab的对象
    public GameObject Get_UIPrefabInstantiate(string name)
    {
        // When a pool exists for the name, an object is taken from it and activated. Otherwise a
        // new copy of the prefab from Load_UIPrefab is instantiated, and that copy does not belong
        // to any pool.
        GameObject obj = null;

        if (UIPrefabPoolDict.ContainsKey(name))
        {
            exUIPrefabPool uiPrefabPool = UIPrefabPoolDict[name];
            obj = uiPrefabPool.Require();
            obj.SetActive(true);
            return obj;
        }

        //如果UIPrefabPool没有该Prefab
        if (obj == null)
        {
            obj = UnityEngine.Object.Instantiate(this.Load_UIPrefab(name)) as GameObject;
            return obj;
        }

        return null;
    }


    /// <summary>
    /// Only empties actorModelCacheDict; it unloads no bundles and destroys no objects.
    /// ClearCacheDic calls it as part of a full reset.
    /// </summary>
    public void UnLoadUnUseActorModel()
    {
        actorModelCacheDict.Clear();
    }



    /// <summary>
    /// Local-asset mode reads "&lt;scene&gt;.asset" from dungeon_static as PathFinderData and
    /// returns null on a miss without trying the bundle. Otherwise the asset named after the scene
    /// comes from ab_dungeonStatic. Both failures are logged as errors.
    /// </summary>
    public PathFinderData Load_DungeonNavData(string _sceneName)
    {
        PathFinderData dungeonData = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + _sceneName + ".asset";
            dungeonData = Resources.LoadAssetAtPath(localPosDataPath, typeof(PathFinderData)) as PathFinderData;
            if (null == dungeonData)
            {
                CatDebugger.LogError("Load_dungeonNavData null , name:" + _sceneName);
                return null;
            }
        }
        if (null == dungeonData)
        {
            dungeonData = Singleton<AssetBundleMgr>.Instance.LoadAsset<PathFinderData>(ab_dungeonStatic, _sceneName, true);
            if (null == dungeonData)
            {
                CatDebugger.LogError("dungeon nav data not find name : " + _sceneName);
                return null;
            }
        }
        return dungeonData;
    }

    /// <summary>
    /// Same lookup as Load_DungeonNavData but for FreeFallData. A local miss is logged as a
    /// warning, and a bundle miss returns null without logging.
    /// </summary>
    public FreeFallData Load_DungeonFreeFallData(string _sceneName)
    {
        FreeFallData dungeonData = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + _sceneName + ".asset";
            dungeonData = Resources.LoadAssetAtPath(localPosDataPath, typeof(FreeFallData)) as FreeFallData;
            if (null == dungeonData)
            {
                CatDebugger.LogWarning("Load_DungeonFreeFallData null,name:" + _sceneName);
                return null;
            }
        }
        if (null == dungeonData)
        {
            dungeonData = Singleton<AssetBundleMgr>.Instance.LoadAsset<FreeFallData>(ab_dungeonStatic, _sceneName, true);
            if (null == dungeonData)
            {
                return null;
            }
        }
        return dungeonData;
    }
    /// <summary>
    /// Same lookup as Load_DungeonFreeFallData, for MaterialData; a local miss is a warning and a
    /// bundle miss is silent.
    /// </summary>
    public MaterialData Load_DungeonGroundMeterialData(string _sceneName)
    {
        MaterialData dungeonData = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + _sceneName + ".asset";
            dungeonData = Resources.LoadAssetAtPath(localPosDataPath, typeof(MaterialData)) as MaterialData;
            if (null == dungeonData)
            {
                CatDebugger.LogWarning("Load_DungeonGroundMeterialData null,name:" + _sceneName);
                return null;
            }
        }
        if (null == dungeonData)
        {
            dungeonData = Singleton<AssetBundleMgr>.Instance.LoadAsset<MaterialData>(ab_dungeonStatic, _sceneName, true);
            if (null == dungeonData)
            {
                return null;
            }
        }
        return dungeonData;
    }

    public UGCBaseMapData Load_DungeonGroundUGCBaseMapData(int _map_id, int _map_level)
    {
        UGCBaseMapData dungeonData = null;
        // Builds the asset name from both numbers, so map 3 at level 2 gives "ugc_3_2"; the same
        // name is used for the editor path and the bundle.
        string assetDataName = string.Concat("ugc_", _map_id, "_", _map_level);
        
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + assetDataName + ".asset";
            dungeonData = Resources.LoadAssetAtPath(localPosDataPath, typeof(UGCBaseMapData)) as UGCBaseMapData;
            if (null == dungeonData)
            {
                CatDebugger.LogError("Load_DungeonGroundUGCBaseMapData null,_map_id:" + _map_id + "_map_level:" + _map_level);
                return null;
            }
        }
        if (null == dungeonData)
        {
            dungeonData = Singleton<AssetBundleMgr>.Instance.LoadAsset<UGCBaseMapData>(ab_dungeonStatic, assetDataName, true);
            if (null == dungeonData)
            {
                CatDebugger.LogError("ugc base map data not find name : " + assetDataName);
                return null;
            }
        }
        return dungeonData;
    }

    public UGCBuildingMapInfo Load_UGCBuildingMapInfo(int _map_id,string config="")
    {
        UGCBuildingMapInfo ugcMapInfo = null;

        // config is inserted with no separator, so map 7 gives "ugc_7" with the default empty
        // config and "ugc_b_7" with config "b_".
        string assetDataName = "ugc_" + config + _map_id;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + assetDataName + ".asset";
            ugcMapInfo = Resources.LoadAssetAtPath(localPosDataPath, typeof(UGCBuildingMapInfo)) as UGCBuildingMapInfo;
            if (null == ugcMapInfo)
            {
                CatDebugger.LogError("Load_UGCBuildingMapInfo null,_map_id:" + _map_id);
                return null;
            }
        }
        if (null == ugcMapInfo)
        {
            ugcMapInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<UGCBuildingMapInfo>(ab_dungeonStatic, assetDataName, true);
            if (null == ugcMapInfo)
            {
                CatDebugger.LogError("Load_UGCBuildingMapInfo not find name : " + assetDataName);
                return null;
            }
        }
        return ugcMapInfo;
    }

    /// <summary>
    /// Unlike the other dungeon loaders, it returns a new instance rather than the prefab. Map 5 is
    /// read from "UGC_Terrain_5.prefab" in local-asset mode and as the asset "UGC_Terrain_5" from
    /// ab_dungeonStatic otherwise.
    /// </summary>
    public GameObject LoadUGCTerrain(int _mapId)
    {
        GameObject dungeonData = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string  localTileAssetName = string.Format("UGC_Terrain_{0}.prefab", _mapId.ToString());
            string localPosDataPath = local_dungeon_static + localTileAssetName;
            dungeonData = Resources.LoadAssetAtPath(localPosDataPath, typeof(GameObject)) as GameObject;
            if (null == dungeonData)
            {
                CatDebugger.LogError("LoadUGCTerrain null,_map_id:" + _mapId);
                return null;
            }
        }

        if (null == dungeonData)
        {
            string assetTileName = string.Format("UGC_Terrain_{0}", _mapId.ToString());
            dungeonData = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, assetTileName, true);
            if (null == dungeonData)
            {
                CatDebugger.LogError("ugc base map data not find name : " + assetTileName);
                return null;
            }
        }

        if(dungeonData != null)
        {
            return UnityEngine.Object.Instantiate(dungeonData) as GameObject;
        }

        return null;
    }

    /// <summary>
    /// In local-asset mode it checks scene/Doors first and dungeon_static second, returning null
    /// only when both miss. The bundle fallback goes through LoadAssetBundle's levels bundle rather
    /// than AssetBundleMgr, and a miss there is logged and returns null.
    /// </summary>
    public GameObject Load_SceneDoor(string _doorPrefabName)
    {
        GameObject _doorGo = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_scene_door + _doorPrefabName + ".prefab";
            _doorGo = Resources.LoadAssetAtPath(localPosDataPath, typeof(GameObject)) as GameObject;
            if (null == _doorGo)
            {
                localPosDataPath = local_dungeon_static + _doorPrefabName + ".prefab";
                _doorGo = Resources.LoadAssetAtPath(localPosDataPath, typeof(GameObject)) as GameObject;

                if (null == _doorGo)
                {
                    CatDebugger.LogError("load_sceneDoor null,_doorPrefabName:" + _doorPrefabName);
                    return null;
                }
            }
               
        }
        if (null == _doorGo)
        {
            _doorGo = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, _doorPrefabName, true);
            if (null == _doorGo)
            {
                CatDebugger.LogError("door data not find name : " + _doorPrefabName);
            }
        }
        return _doorGo;
    }

    /// <summary>
    /// Same local-then-ab_dungeonStatic lookup as Load_DungeonStatic; it returns the prefab, not an
    /// instance.
    /// </summary>
    public GameObject Load_EnvironmentArea(string _EnvironmentAreaPrefabName)
    {
        GameObject _environmentAreaGo = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + _EnvironmentAreaPrefabName + ".prefab";
            _environmentAreaGo = Resources.LoadAssetAtPath(localPosDataPath, typeof(GameObject)) as GameObject;
            if (null == _environmentAreaGo)
            {
                CatDebugger.LogError("Load_EnvironmentArea null,_EnvironmentAreaPrefabName:" + _EnvironmentAreaPrefabName);
                return null;
            }
        }
        if (null == _environmentAreaGo)
        {
            _environmentAreaGo = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, _EnvironmentAreaPrefabName, true);
            if (null == _environmentAreaGo)
            {
                CatDebugger.LogError("dungeon static pos not find name : " + _EnvironmentAreaPrefabName);
                return null;
            }
        }
        return _environmentAreaGo;
    }

    /// <summary>
    /// Model 1001 gives "Race_1001"; every actor cache key and "mob/&lt;name&gt;.unity3d" bundle
    /// path is built from this result.
    /// </summary>
    public static string GetActorNameByModelId(int modelId)
    {
        return MobNamePrefix + modelId;
    }

    /// <summary>
    /// Returns the shared cached prefab from GetActorPrefab, so callers must instantiate it
    /// themselves.
    /// </summary>
    public GameObject Load_Actor(int modelId, bool fromLocal = false)
    {
        return Load_Actor(GetActorNameByModelId(modelId), fromLocal, false);
    }
    
    /// <summary>
    /// _actorId is a RefActor id and is mapped to its ModelId before any cache or bundle lookup.
    /// The order is: stop the object's SFX, destroy the object, drop the cached "Victory_1" clip
    /// for that model, then release the model's prefab, controller and material entries through
    /// UnloadActorAsset.
    /// </summary>
    public void UnloadActor(Actor Showactor,int _actorId)
    {
        if (Showactor != null)
        {
            if (Showactor.gameObject != null)
            {
                Singleton<SFXPlay>.Instance.StopAndUnload(Showactor.gameObject);
                UnityEngine.Object.Destroy(Showactor.gameObject);

                RefActor actorRef = RefActor.GetRefData(_actorId);
                Singleton<LocalAssetMgr>.Instance.UnloadAnimationClip(actorRef.ModelId, "Victory_1");
                Singleton<LocalAssetMgr>.Instance.UnloadActorAsset(actorRef.ModelId, Showactor);
            }

            Showactor = null;
        }
    }

    /// <summary>
    /// The key comes from the same StringUtil.StringBuild call over (id, name) as
    /// Load_AnimationClip, so removal matches entries cached there. Removing a missing key does
    /// nothing.
    /// </summary>
    private void UnloadAnimationClip(int actorId, string name)
    {
        string clipKey =StringUtil.StringBuild(new object[]{actorId, name});
        animationClipDict.Remove(clipKey);

    }

    /// <summary>
    /// Releases two bundles per model: "mob/Race_&lt;id&gt;.unity3d" holding the prefab and
    /// "mobanimation/race_animation_&lt;id&gt;.unity3d" holding the exhibition controller. Each
    /// dictionary entry is removed before its bundle is unloaded, so this manager no longer holds a
    /// reference that would keep the asset alive.
    /// </summary>
    private void UnloadActorAsset(int modelId, Actor _actor)
    {
        string name = GetActorNameByModelId(modelId);
        string ab_path = string.Format("mob/{0}.unity3d", name);
        string cacheKey = name;
        actorModelCacheDict.Remove(cacheKey);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(ab_path, cacheKey, false, true, true);

        ab_path = string.Format("mobanimation/race_animation_{0}.unity3d", modelId);
        cacheKey = "Exhibition_" + modelId + "_Animator_Controller";
        animatorControllerDict.Remove(cacheKey);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(ab_path, cacheKey, false, true, true);

        if (_actor != null)
        {
            string bodyName = null;
            string weaponName = null;
            // Reading Renderer.material gives an instanced material whose name carries an
            // "(Instance)" suffix. Both spellings are stripped so the name matches the key
            // Load_ActorMaterial stored.
            if (_actor.BodyRender != null && _actor.BodyRender.material != null)
            {
                bodyName = _actor.BodyRender.material.name;
                bodyName = bodyName.Replace(" (Instance)", string.Empty);
                bodyName = bodyName.Replace("(Instance)", string.Empty);
                materialDict.Remove(bodyName);
            }
            if (_actor.WeaponRender != null && _actor.WeaponRender.material != null)
            {
                weaponName = _actor.WeaponRender.material.name;
                weaponName = weaponName.Replace(" (Instance)", string.Empty);
                weaponName = weaponName.Replace("(Instance)", string.Empty);
                materialDict.Remove(weaponName);
            }
        }

        // Runs last, after every reference held here has been dropped, so Unity can free the
        // assets that nothing else references.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unloads the shared actor-materials bundle through UnLoadSomeAssetBundle; this method does
    /// not change materialDict.
    /// </summary>
    public void UnloadMaterial()
    {
        Singleton<UnLoadAssetBundle>.Instance.UnLoadSomeAssetBundle(LoadAssetBundle.ACTOR_MATS_ASSETBUNDLE_NAME, true, true, false);
    }


    /// <summary>
    /// Finds everything by the object's name, so the instance must be named exactly like its effect
    /// key, which is also what RecycleEffect relies on. The Dictionary indexers throw
    /// KeyNotFoundException when no pool or cached prefab exists under that name. The pool is
    /// cleared before it is dropped, and the bundle asset is unloaded last.
    /// </summary>
    public void UnloadEffect(GameObject go)
    {
        string assetbundleName = LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME;
        string cacheKey = go.name;
        effectPoolDict[cacheKey].Clear();
        effectPoolDict.Remove(cacheKey);
        GameObject assetGO = GamePrefabCacheDict[cacheKey];
        GamePrefabCacheDict.Remove(cacheKey);
        UnityEngine.GameObject.Destroy(go);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(assetbundleName, cacheKey, true, true, true);
    }

    /// <summary>
    /// When both debug flags are set, every actor name is replaced with DebugScene.UseRaceName, and
    /// that replacement is also the cache key. On a cache miss, local-asset mode and the bundle are
    /// exclusive sources. Only non-null results are cached, so a failed name is retried on each
    /// call.
    /// </summary>
    public GameObject GetActorPrefab(string name, bool fromLocal = false)
    {
        if (DebugScene.ForceRaceName && DebugScene.isTestEnter)
        {
            name = DebugScene.UseRaceName;
        }
        GameObject obj = null;
        if (!actorModelCacheDict.TryGetValue(name, out obj))
        {
            if (DebugAsset.Load_LocalAsset)
            {
                string localActorPath = local_mob + name + ".prefab";
                obj = Resources.LoadAssetAtPath<GameObject>(localActorPath);
            }
            else
            {
                string assetbundleName = name;
                string bundleName = name;
                obj = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(string.Format("mob/{0}.unity3d", assetbundleName), bundleName, true);
            }
            if (null != obj)
            {
                actorModelCacheDict.Add(name, obj);
            }
            else
            {
                CatDebugger.LogError("Failed ActorPrefab " + name);
            }
        }
        return obj;
    }

    /// <summary>
    /// Returns the shared prefab from GetActorPrefab, or null with an error log; nothing is
    /// instantiated here.
    /// </summary>
    public GameObject Load_Actor(string name, bool fromLocal = false, bool isGUI = false)
    {
        GameObject prefab = this.GetActorPrefab(name);

        if (null == prefab)
        {
            CatDebugger.LogError("Load_Actor not find name : " + name);
            return null;
        }

        return prefab;
    }

    /// <summary>
    /// Converts the model id to "Race_&lt;id&gt;" and defers to the string overload.
    /// </summary>
    public bool PreLoadActor(int modelId, bool fromLocal = false)
    {
        string name = GetActorNameByModelId(modelId);
        return this.PreLoadActor(name, fromLocal);
    }

    /// <summary>
    /// isNew is read before loading, so it is true whenever the name was not cached, even if the
    /// load then fails. After the first successful load of a name, one copy is instantiated and
    /// destroyed straight away.
    /// </summary>
    public bool PreLoadActor(string name, bool fromLocal = false)
    {
        bool isNew = false;

        isNew = !actorModelCacheDict.ContainsKey(name);
        GameObject prefab = this.GetActorPrefab(name);

        if (prefab != null)
        {
            if (isNew)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                if (go != null)
                {
                    UnityEngine.UnityEngineExtends.Destroy(go);
                }
            }
        }

        return isNew;
    }

    /// <summary>
    /// Wraps the string overload. The inner callback caches the prefab under the pre-override name
    /// when absent, sets its skin quality through AfterActorAsyncLoaded, and passes modelId and
    /// index back so callers can match each result to its request.
    /// </summary>
    public IEnumerator Load_Actor_Async(int index, int modelId, Action<GameObject, int ,int> callback, bool fromLocal = false)
    {
        string name = GetActorNameByModelId(modelId);
        yield return CoDelegator.Coroutine(Load_Actor_Async(name, (prefab) =>
            {
                if (!actorModelCacheDict.ContainsKey(name))
                {
                    actorModelCacheDict.Add(name, prefab);
                }
                AfterActorAsyncLoaded(prefab, name);
                callback(prefab, modelId, index);
            }, fromLocal));
    }


    /// <summary>
    /// Tries, in order: the cache, Resources "game/mob/&lt;name&gt;" when fromLocal is set, the
    /// editor prefab in local-asset mode, and the "mob/&lt;name&gt;.unity3d" bundle. In local-asset
    /// mode it stops after the editor lookup whether or not it found the prefab, and on a miss the
    /// callback is never called. This overload never writes to the cache itself; the int overload
    /// does.
    /// </summary>
    public IEnumerator Load_Actor_Async(string name, Action<GameObject> callback, bool fromLocal = false)
    {
        if (DebugScene.ForceRaceName && DebugScene.isTestEnter)
        {
            name = DebugScene.UseRaceName;
        }
        GameObject prefab = null;
        if (actorModelCacheDict.TryGetValue(name, out prefab))
        {
            callback(prefab);
            yield break;
        }
        if (fromLocal)
        {
            string path = basic_mob + name;
            prefab = Resources.Load<GameObject>(path);
            if (prefab != null)
            {
                callback(prefab);
                yield break;
            }
        }
        if (DebugAsset.Load_LocalAsset)
        {
            string path = local_mob + name + ".prefab";
            prefab = (GameObject)Resources.LoadAssetAtPath(path, typeof(GameObject));
            if (null != prefab)
            {
                callback(prefab);
                yield break;
            }
            if (null == prefab)
            {
                CatDebugger.LogError("Failed MobPrb_Local from " + path);
            }
            yield break;
        }

        string assetbundleName = name;
        string bundleName = name;
        yield return CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<GameObject>(callback, string.Format("mob/{0}.unity3d", assetbundleName), bundleName, true)); 
    }

    /// <summary>
    /// Both paths have "Assets/" removed before Resources.LoadAsync. basic_mob has no such prefix,
    /// so it stays "game/mob/&lt;name&gt;", while local_mob becomes
    /// "ExternalResources/mob/&lt;name&gt;". onComplete runs once in every case, with null when
    /// both loads fail.
    /// </summary>
    private IEnumerator Load_ResourceGo_Async_Impl(string name, Action<GameObject> onComplete)
    {
        string path = basic_mob.Replace("Assets/",string.Empty) + name;
        ResourceRequest res = Resources.LoadAsync<GameObject>(path);
        yield return res;
        GameObject go = res.asset as GameObject;
        if (go == null && DebugAsset.Load_LocalAsset)
        {
            string localPath = local_mob.Replace("Assets/", string.Empty) + name;
            ResourceRequest localRes = Resources.LoadAsync<GameObject>(localPath);
            yield return localRes;
            go = localRes.asset as GameObject;
        }
        if (go == null)
        {
            CatDebugger.LogError("Load_ResourceGo_Async_Impl fail to load GameObject from " + path);
        }
        onComplete(go);
    }

    /// <summary>
    /// Looks for the renderer at the child path "&lt;name&gt;/&lt;name&gt;", for example
    /// "Race_1001/Race_1001". Setting SkinQuality.Bone2 limits each vertex to two bone influences.
    /// Because the change is made on the prefab asset, every later instance inherits it.
    /// </summary>
    private GameObject AfterActorAsyncLoaded(GameObject prefab, string name)
    {
        if (null == prefab)
        {
            CatDebugger.LogError("Load_Actor not find name : " + name);
            return null;
        }

        SkinnedMeshRenderer skinnedMeshRenderer = UGUITool.GetChildControl<SkinnedMeshRenderer>(prefab, name + "/" + name);
        if (skinnedMeshRenderer != null)
        {
            skinnedMeshRenderer.quality = SkinQuality.Bone2;
        }

        return prefab;
    }

    /// <summary>
    /// Same local-then-ab_dungeonStatic lookup shape as the dungeon data loaders, returning the
    /// prefab from dungeon_static.
    /// </summary>
    public GameObject Load_DungeonStatic(string name)
    {
        GameObject prefab = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosPath = local_dungeon_static + name + ".prefab";
            prefab = Resources.LoadAssetAtPath(localPosPath, typeof(GameObject)) as GameObject;
            if (null == prefab)
            {
                CatDebugger.LogError("Load_DungeonStatic null, name:" + name);
                return null;
            }
        }
        if (null == prefab)
        {
            prefab = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, name, true);
            if (null == prefab)
            {
                CatDebugger.LogError("dungeon static pos not find name : " + name);
                return null;
            }
        }
        return prefab;
    }
    /// <summary>
    /// Local-asset mode reads from map/Prefabs and returns null on a miss. Otherwise the prefab
    /// comes from LoadAssetBundle's levels bundle, where a miss is logged and null returned.
    /// </summary>
    public GameObject Load_Map(string name)
    {
        GameObject obj = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosPath = local_map + name + ".prefab";
            obj = Resources.LoadAssetAtPath(localPosPath, typeof(GameObject)) as GameObject;
            if (null == obj)
            {
                CatDebugger.LogError("Load_Map null,name:" + name);
                return null;
            }
        }
        if (null == obj)
        {
            obj = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, name, true);
            if (null == obj)
            {
                CatDebugger.LogError("map data not find name : " + name);
            }
        }
        return obj;
    }

    /// <summary>
    /// Always loads the single asset "UGCSceneMiscTileInfo", from map/UGCData in local-asset mode
    /// or from the levels bundle otherwise. It is not cached, so each call loads it again.
    /// </summary>
    public UGCSceneMiscTileData Load_UGCSceneMiscTileData()
    {
        UGCSceneMiscTileData miscTileData = null;
        string assetName = "UGCSceneMiscTileInfo";
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_map_data + assetName + ".asset";
            miscTileData = Resources.LoadAssetAtPath(localPosDataPath, typeof(UGCSceneMiscTileData)) as UGCSceneMiscTileData;
            if (null == miscTileData)
            {
                CatDebugger.LogError("Load_UGCSceneMiscTileData null");
                return null;
            }
        }
        if (null == miscTileData)
        {
            miscTileData = Singleton<LoadAssetBundle>.Instance.LoadAsset<UGCSceneMiscTileData>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, assetName, true);
            if (null == miscTileData)
            {
                CatDebugger.LogError("map data not find name : " + assetName);
            }
        }
        return miscTileData;
    }

    /// <summary>
    /// Loads the single asset "ugc_configs" from dungeon_static or ab_dungeonStatic without caching
    /// it.
    /// </summary>
    public NewUGCConfigs Load_UGCConfigs()
    {
        NewUGCConfigs configData = null;
        string assetName = "ugc_configs";
        if (DebugAsset.Load_LocalAsset)
        {
            string localPosDataPath = local_dungeon_static + assetName + ".asset";
            configData = Resources.LoadAssetAtPath(localPosDataPath, typeof(NewUGCConfigs)) as NewUGCConfigs;
            if (null == configData)
            {
                CatDebugger.LogError("Load_UGCConfigs null .");
                return null;
            }
        }
        if (null == configData)
        {
            configData = Singleton<AssetBundleMgr>.Instance.LoadAsset<NewUGCConfigs>(ab_dungeonStatic, assetName, true);
            if (null == configData)
            {
                CatDebugger.LogError("Load_UGCConfigs not find name : " + assetName);
                return null;
            }
        }
        return configData;
    }

    #region 战斗动画方法
    /// <summary>
    /// 加载战斗动画
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public RuntimeAnimatorController Load_BattleAnimatorController(string name)
    {
        // Checks animatorControllerDict first. That dictionary is shared with the UGC, exhibition
        // and common controller loaders, so a name already loaded by any of them is returned as
        // is. In bundle mode the race id is the second '_' segment, so "Battle_1001_Run" maps to
        // "mobanimation/race_animation_1001.unity3d". A name with no '_' is rejected.
        RuntimeAnimatorController animator = null;
        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }
        if (DebugAsset.Load_LocalAsset)
        {
            string localRaceAnimPosPath = local_mob_battle_actor + name + ".controller";
            animator = Resources.LoadAssetAtPath(localRaceAnimPosPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            if (null == animator)
            {
                CatDebugger.LogError("Load_BattleAnimatorController null,name:" + name);
                return null;
            }
        }
        if (null == animator)
        {
            string[] splits = name.Split('_');
            if (splits.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string actorId = splits[1];
            animator = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/race_animation_{0}.unity3d", actorId), name, true);
            if (null == animator)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
        }
        // Only reached with a non-null controller, because every failure path above returns first.
        animatorControllerDict[name] = animator;

        return animator;
    }

    /// <summary>
    /// 加载UGC动画
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public RuntimeAnimatorController Load_UGCAnimatorController(string name)
    {
        // Same cache-then-source flow as Load_BattleAnimatorController, but the editor file comes
        // from UGCAnimatorControllers. The bundle is still chosen from the name's second '_'
        // segment.
        RuntimeAnimatorController animator = null;
        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }
        if (DebugAsset.Load_LocalAsset)
        {
            string localRaceAnimPosPath = local_ugc_actor + name + ".controller";
            animator = Resources.LoadAssetAtPath(localRaceAnimPosPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            if (null == animator)
            {
                CatDebugger.LogError("Load_UGCAnimatorController null,name:" + name);
                return null;
            }
        }
        if (null == animator)
        {
            string[] splits = name.Split('_');
            if (splits.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string actorId = splits[1];
            animator = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/race_animation_{0}.unity3d", actorId), name, true);
            if (null == animator)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
        }
        animatorControllerDict[name] = animator;

        return animator;
    }


    /// <summary>
    /// 加载展示场景动画接口
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public RuntimeAnimatorController Load_ExhibitionAnimatorController(string name)
    {
        // Same flow, with the editor file from ExhibitionActorAnimation. A name such as
        // "Exhibition_1001_Animator_Controller", the key UnloadActorAsset removes, resolves to
        // race_animation_1001 through its second segment.
        RuntimeAnimatorController animator = null;
        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }
        if (DebugAsset.Load_LocalAsset)
        {
            string localRaceAnimPosPath = local_mob_exhibition_actor + name + ".controller";
            animator = Resources.LoadAssetAtPath(localRaceAnimPosPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            if (null == animator)
            {
                CatDebugger.LogError("Load_ExhibitionAnimatorController null,name:" + name);
                return null;
            }
        }
        if (null == animator)
        {
            string[] splits = name.Split('_');
            if (splits.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string actorId = splits[1];
            animator = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/race_animation_{0}.unity3d", actorId), name, true);
            if (null == animator)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
        }
        animatorControllerDict[name] = animator;

        return animator;
    }

    public AnimationClip Load_AnimationClip(int raceID, string name)
    {
        AnimationClip animationClip = null;

        // The key joins raceID and clip name through StringUtil.StringBuild, matching
        // UnloadAnimationClip, so the same clip name under two races is cached twice.
        string clipKey = StringUtil.StringBuild(new object[]{raceID, name});
        if (animationClipDict.ContainsKey(clipKey))
        {
            return animationClipDict[clipKey];
        }

        if (DebugAsset.Load_LocalAsset)
        {
            // For raceID 1001 and "Victory_1" this builds
            // "Assets/ExternalResources/mob/Race_1001/AnimationClips/Victory_1.anim".
            string localRaceAnimPosPath = StringUtil.StringBuild(new object[]{
           local_mob,       
           MobNamePrefix,        
           raceID,
           "/",
           "AnimationClips/",
           name,
           ".anim"
        });

            animationClip = Resources.LoadAssetAtPath(localRaceAnimPosPath, typeof(AnimationClip)) as AnimationClip;
            if (null == animationClip)
            {
                CatDebugger.LogError("Load_AnimationClip null,name:" + name);
                return null;
            }
        }

        // In bundle mode the clip comes from the race's own animation bundle, the same one the
        // battle controllers use.
        if (null == animationClip)
        {
            string raceAssetBundlePath = string.Format("mobanimation/race_animation_{0}.unity3d", raceID);
            animationClip = Singleton<AssetBundleMgr>.Instance.LoadAsset<AnimationClip>(raceAssetBundlePath, name, true);
        }

        if (null == animationClip)
        {
            CatDebugger.LogError("load animation clips not find name : " + name);
            return null;
        }

        // Only non-null clips reach this line, so a failed load is retried on the next call.
        animationClipDict[clipKey] = animationClip;

        return animationClip;
    }

    /// <summary>
    /// 加载通用英雄动画
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public RuntimeAnimatorController Load_CommonAnimatorController(string name)
    {
        // Shares animatorControllerDict with the other controller loaders. On a miss it reads the
        // CommonAnimationClips editor folder or the bundle
        // "mobanimation/commonanimationclips.unity3d"; this loader does not split the name.
        RuntimeAnimatorController controller = null;

        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }

        if (DebugAsset.Load_LocalAsset)
        {
            string localRaceAnimPosPath = local_mob_common_actor + name + ".controller";
            controller = Resources.LoadAssetAtPath(localRaceAnimPosPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            if (null == controller)
            {
                CatDebugger.LogError("Load_CommonAnimatorController null,name:" + name);
                return null;
            }
        }

        if (null == controller)
        {
            controller = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), name, true);
            if (null == controller)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
        }

        animatorControllerDict[name] = controller;

        return controller;
    }
    #endregion

    /// <summary>
    /// 加载音效
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AudioClip Load_Audio(int id, bool fromLocal = false)
    {
        // The RefAudio row for id supplies the clip name and a folder list, and the list needs at
        // least one entry because the bundle is chosen from its first element. With folders
        // ["ui","btn"] and name "click", the Resources path is "game/audio/ui/btn/click", the
        // editor path is "Assets/ExternalResources/audio/ui/btn/click.wav", and the bundle is
        // "audio/audioui.unity3d" with asset "click".
        AudioClip audio = null;
        string path = string.Empty;
        string localName = string.Empty;
        string name = RefAudio.GetRefData(id).audioName;
        string folder = RefAudio.GetRefData(id).filePath[0];
        string bundleName = string.Format("audio/audio{0}{1}", folder, ".unity3d");

        // The prefix is chosen before the folders are appended: the editor root when fromLocal is
        // false, the Resources root when it is true.
        path = (!fromLocal) ? local_audio : basic_audio;
        List<string> filePath = RefAudio.GetRefData(id).filePath;
        for (int i = 0; i < filePath.Count; i++)
        {
           localName = localName + filePath[i] + "/";
        }

        path = path + localName + name;
        if (fromLocal)
        {
            audio = Resources.Load(path) as AudioClip;
            if (null == audio)
            {
                CatDebugger.LogError("Failed Load_Audio from " + path);
            }
            return audio;
        }
        // Local-asset mode and the bundle are exclusive here, so a missing .wav returns null
        // without trying the bundle.
        if (DebugAsset.Load_LocalAsset)
        {
            path += ".wav";
            audio = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (audio == null)
        {
            audio = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>(bundleName, name, true);
        }
        return audio;
    }

    /// <summary>
    /// 加载音乐
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip Load_Music(string name, bool fromLocal = false)
    {
        // fromLocal reads Resources "game/music/<name>" and returns whatever it gets. Local-asset
        // mode reads "<name>.wav" from the music folder. Otherwise the clip comes from
        // "music.unity3d". Nothing is cached.
        AudioClip audio = null;
        string path = string.Empty;
        if (fromLocal)
        {
            path = basic_music + name;
            audio = Resources.Load(path) as AudioClip;
            if (null == audio)
            {
                CatDebugger.LogError("Failed Load_Music from " + path);
            }
            return audio;
        }
        if (DebugAsset.Load_LocalAsset)
        {
            path = local_music + name + ".wav";
            audio = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (audio == null)
        {
            audio = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>("music.unity3d", name, true);
        }
        return audio;
    }
    /// <summary>
    /// 加载背景音乐
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip Load_Music_Bg(string name, bool fromLocal = false)
    {
        // Same three exclusive sources as Load_Music, except the bundle is "musicBg.unity3d".
        AudioClip audio = null;
        string path = string.Empty;
        if (fromLocal)
        {
            path = basic_music + name;
            audio = Resources.Load(path) as AudioClip;
            if (null == audio)
            {
                CatDebugger.LogError("Failed Load_Music from " + path + "." + name);
            }
            return audio;
        }
        if (DebugAsset.Load_LocalAsset)
        {
            path = local_music + name + ".wav";
            audio = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (audio == null)
        {
            audio = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>("musicBg.unity3d", name, true);
        }
        return audio;
    }

    /// <summary>
    /// 加载技能特效
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetEffectPrefab(string name)
    {
        // Returns null at once for null or empty names. On a cache miss in local-asset mode, five
        // editor folders are tried in a fixed order: effect, SceneEffect, UI_Effect, DropItems,
        // BuffEffect. The first match wins, and missing all five returns null without trying the
        // bundle.
        if (name == null || name == string.Empty)
        {
            return null;
        }
        
        GameObject obj = null;
        if(!GamePrefabCacheDict.TryGetValue(name,out obj))
        {
            if (DebugAsset.Load_LocalAsset)
            {
                string localSkillEffPath = local_effect + name + ".prefab";
                obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                if (null == obj)
                {
                    localSkillEffPath = local_scene_effect + name + ".prefab";
                    obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                }
                if (null == obj)
                {
                    localSkillEffPath = local_ui_effect + name + ".prefab";
                    obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                }
                // drop item effect
                if (null == obj)
                {
                    localSkillEffPath = local_drop_item_effect + name + ".prefab";
                    obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                }
                if (null == obj)
                {
                    localSkillEffPath = local_buff_effect + name + ".prefab";
                    obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                }
                if (null == obj)
                {
                    CatDebugger.LogError("EffectPrb_Local effect not find name : " + name);
                    return null;
                }
            }
            if (null == obj)
            {
                // Outside local-asset mode, effects come from LoadAssetBundle's shared effect
                // bundle, under the bare effect name.
                obj = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, name, true);
            }
            if (null != obj)
            {
               // The cache is shared with Load_Breakable and PreLoadBreakable, so an effect and a
               // breakable with the same name share one entry.
               GamePrefabCacheDict.Add(name, obj);
            }
        }

        if (null == obj)
        {
            CatDebugger.LogError("EffectPrb_Local effect not find name : " + name);
        }

        return obj;
    }

    /// <summary>
    /// 预加载特效池
    /// </summary>
    /// <param name="name"></param>
    /// <param name="count"></param>
    public void PreLoadEffect(string name, int count = 1)
    {
        // Computes the target pool size in three steps. It starts at count, or the existing
        // MaxSize plus count when a pool exists, and is then raised to the RefEffectPoolSize value
        // when that is larger. An existing pool with MaxSize 3 and count 1 gives 4, or 6 if the
        // table says 6. A new pool with count 1 gets the table value, or 1 when the table has no
        // row.
        exEffectPool pool = null;
        int poolSize = count;
        
        // 如果对应特效池存在
        if (effectPoolDict.ContainsKey(name))
        {
            pool = effectPoolDict[name];
            poolSize = pool.MaxSize + count;
        }
       // search for effect pool size ref
        int key = Animator.StringToHash(name);
        // The table is keyed by Animator.StringToHash of the effect name; a missing row is logged
        // but the method carries on.
        RefEffectPoolSize psRef = RefEffectPoolSize.GetRefData(key);

        if (psRef != null)
        {
            poolSize = (psRef.poolsize <= poolSize) ? poolSize : psRef.poolsize;
        }
        else
        {
            CatDebugger.LogError(string.Format("RefEffectPoolSize doesn't exist name:{0}, key:{1}", name, key));
        }

        if (pool != null)
        {
            // Pools only ever grow through this method; a smaller target leaves the capacity
            // unchanged.
            if (poolSize > pool.MaxSize)
            {
                pool.ResetCapacity(poolSize);
            }
        }
        else
        {
            // No pool entry is added when the prefab cannot be loaded, so Load_Effect then returns
            // null for that name.
            GameObject prefab = GetEffectPrefab(name);
            if (prefab != null)
            {
                pool = new exEffectPool(prefab, poolSize);
                effectPoolDict.Add(name, pool);
            }
        }
    }

    /// <summary>
    /// 预加载特效池
    /// 名字可以使用变量
    /// </summary>
    /// <param name="name"></param>
    /// <param name="count"></param>
    public void PreLoadActorEffect(string name, int count = 1)
    {
        // Same as PreLoadEffect but without the size table, so each call simply adds count to an
        // existing pool. A pool of 4 called with count 2 becomes 6.
        exEffectPool pool = null;
        int poolSize = count;

        // 如果对应特效池存在
        if (effectPoolDict.ContainsKey(name))
        {
            pool = effectPoolDict[name];
            poolSize = pool.MaxSize + count;
        }

        if (pool != null)
        {
            if (poolSize > pool.MaxSize)
            {
                pool.ResetCapacity(poolSize);
            }
        }
        else
        {
            GameObject prefab = GetEffectPrefab(name);

            if (prefab != null)
            {
                pool = new exEffectPool(prefab, poolSize);
                effectPoolDict.Add(name, pool);
            }
        }
    }
    /// <summary>
    /// 无上限读取特效
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject Load_Effect(string name)
    {
        // Creates a pool of at least one on first use, takes an instance with Require and restarts
        // its particles, animators and SFX through AddToParticleSystemList. Returns null when the
        // effect prefab could not be loaded.
        if (!effectPoolDict.ContainsKey(name))
        {
            PreLoadEffect(name, 1);
        }

        GameObject ef = null;
        if (effectPoolDict.ContainsKey(name))
        {
            ef = effectPoolDict[name].Require();
            AddToParticleSystemList(ef);
        }
        return ef;
    }

    public GameObject Load_Breakable(string name)
    {
        // Reuses GamePrefabCacheDict. A local miss returns null, and otherwise the method returns
        // a new instance of the prefab rather than the prefab itself.
        GameObject obj = null;
        if (!GamePrefabCacheDict.TryGetValue(name, out obj))
        {
            if (DebugAsset.Load_LocalAsset)
            {
                string localSkillEffPath = local_scene_box + name + ".prefab";
                obj = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                if (null == obj)
                {
                    CatDebugger.LogError("Local breakable not find name : " + name);
                    return null;
                }
            }
            if (null == obj)
            {
                obj = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, name, true);
            }
            if (null != obj)
            {
                GamePrefabCacheDict.Add(name, obj);
            }
        }
        
        GameObject boxGO = UnityEngine.Object.Instantiate(obj) as GameObject;
        return boxGO;
    }

    /// <summary>
    /// Returns false early only on a local-asset miss. Otherwise isNew is true whenever the name
    /// was not cached, and for such names one copy is instantiated and destroyed right after
    /// loading.
    /// </summary>
    public bool PreLoadBreakable(string _name)
    {
        bool isNew = false;
        GameObject prefab = null;
        if (!GamePrefabCacheDict.TryGetValue(_name, out prefab))
        {
            if (DebugAsset.Load_LocalAsset)
            {
                string localSkillEffPath = local_scene_box + _name + ".prefab";
                prefab = Resources.LoadAssetAtPath<GameObject>(localSkillEffPath);
                if (null == prefab)
                {
                    CatDebugger.LogError("Local breakable not find name : " + _name);
                    return isNew;
                }
            }
            if (null == prefab)
            {
                prefab = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, _name, true);
            }
            if (null != prefab)
            {
                GamePrefabCacheDict.Add(_name, prefab);
            }
            isNew = true;
        }

        if (isNew)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (go != null)
            {
                UnityEngine.UnityEngineExtends.Destroy(go);
            }
        }

        return isNew;
    }

    //--------------------------------------------------
    // 回收对象
    //--------------------------------------------------
    public void RecycleEffect(GameObject effect)
    {
        // Deactivates the object and resets its scale before the pool lookup, so an effect whose
        // name has no pool is still hidden but not pooled. The pool is found by the object's name.
        if (effect == null)
        {
            return;
        }

        effect.SetActive(false);
        effect.transform.localScale = Vector3.one;

        if (!effectPoolDict.ContainsKey(effect.name))
        {
            return;
        }
        exEffectPool pool = effectPoolDict[effect.name];
        pool.Recycle(effect);
    }
    //--------------------------------------------------
    // 回收同一类型的所有特效池子里的的
    //--------------------------------------------------
    public void RecyleAllEffectByName(string effectName)
    {
        // Does nothing for unknown names; otherwise the whole named pool is handed its RecycleAll
        // call.
        if (!effectPoolDict.ContainsKey(effectName))
        {
            return;
        }

        exEffectPool pool = effectPoolDict[effectName];
        pool.RecycleAll();
    }

    /// <summary>
    /// Works in two ways depending on whether the object already has a ParticleSystemList. On first
    /// use it adds the component and records the object's particle systems with their start size,
    /// speed and gravity modifier, plus its SFX, animators and renderers; it plays nothing. On
    /// later uses it restarts each recorded system, appends its current values to the three value
    /// lists and resets animators and SFX.
    /// </summary>
    public static void AddToParticleSystemList(GameObject effect)
    {
        ParticleSystemList particleSystemList = effect.GetComponent<ParticleSystemList>();
        if (null != particleSystemList)
        {
            foreach (var _p in particleSystemList.particleSystemList)
            {
                if (_p != null)
                {
                    _p.Play();
                    _p.enableEmission = true;
					particleSystemList.particleSystemScaleList.Add(_p.startSize);
					particleSystemList.particleSystemSpeedList.Add(_p.startSpeed);
					particleSystemList.particleGravityModifierList.Add(_p.gravityModifier);
                    // Particle objects and effect animators are shown or hidden by
                    // DebugScene.StopEffect each time the effect is reused.
                    _p.gameObject.SetActive(!DebugScene.StopEffect);
                }
                else
                {
                    // A destroyed or missing particle system appends 1 to each value list instead
                    // of read values.
                    particleSystemList.particleSystemScaleList.Add(1);
					particleSystemList.particleSystemSpeedList.Add(1);
                    particleSystemList.particleGravityModifierList.Add(1);
                }
            }
            for(int i = 0; i < particleSystemList.effectAnimator.Count; ++i)
            {
                Animator an = particleSystemList.effectAnimator[i];
                an.speed = 1;
                an.gameObject.SetActive(!DebugScene.StopEffect);
            }
            for(int i = 0; i < particleSystemList.sfxList.Count; ++i)
            {
                particleSystemList.sfxList[i].ResetOriginal();
            }
        }
        else
        {
            ParticleSystemList list = effect.AddComponent<ParticleSystemList>();

            //粒子Main
            ParticleSystem[] particleSystems = effect.GetComponentsInChildren<ParticleSystem>(true);
            foreach (var _p in particleSystems)
            {
                if (_p != null)
                {
                    list.particleSystemList.Add(_p);
					list.particleSystemScaleList.Add(_p.startSize);
					list.particleSystemSpeedList.Add(_p.startSpeed);
                    list.particleGravityModifierList.Add(_p.gravityModifier);
                }
            }

            SFX[] sfxs = effect.GetComponentsInChildren<SFX>(true);
            if (sfxs != null)
            {
                for (int i = 0; i < sfxs.Length; ++i)
                {
                    list.sfxList.Add(sfxs[i]);
                }
            }
            //动画
            Animator[] animators = effect.GetComponentsInChildren<Animator>(true);
            foreach (var _a in animators)
            {
                if (_a != null)
                {
                    list.effectAnimator.Add(_a);
                }
            }
            //Renderer
            Renderer[] rens = effect.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < rens.Length; ++i)
            {
                list.rendererList.Add(rens[i]);
            }

        }
    }

    /// <summary>
    /// Waits one frame, then replays the particles. The null check catches an object destroyed
    /// during that frame, since Unity's == reports destroyed objects as null. Without a
    /// ParticleSystemList it searches children directly and also resets every animator's speed.
    /// </summary>
    private IEnumerator DelayParticleSystem(GameObject go)
    {
        yield return null;
        if (go == null)
        {
            yield break;
        }

        ParticleSystemList particleSystemList = go.GetComponent<ParticleSystemList>();
        if (null != particleSystemList)
        {
            for (int i = 0; i < particleSystemList.particleSystemList.Count; ++i)
            {
                var _p = particleSystemList.particleSystemList[i];
                if (_p != null)
                {
                    _p.Play();
                    _p.enableEmission = true;
                }
            }
        }
        else
        {
            //粒子Main
            ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>(true);
            foreach (var _p in particleSystems)
            {
                if (_p != null)
                {
                    _p.Play();
                    _p.enableEmission = true;
                }
            }
            //动画
            Animator[] animators = go.GetComponentsInChildren<Animator>(true);
            foreach (var _a in animators)
            {
                if (_a != null)
                {
                    _a.speed = 1;
                }
            }
        }
    }

    /// <summary>
    /// Empties the effect pools, the UI pools, the actor, prefab, controller, clip, hit-event and
    /// material caches, in that order. attackedAnimClipInfoDic and packUISpriteABNameDict are kept.
    /// </summary>
    public void ClearCacheDic()
    {
        this.ClearAllEffect();
        this.ClearAllUIPrefab();
        this.UnLoadUnUseActorModel();
        this.GamePrefabCacheDict.Clear();
        this.animatorControllerDict.Clear();
        this.animationClipDict.Clear();
        this.hitEventDict.Clear();
        this.materialDict.Clear();
    }

    /// <summary>
    /// Clears each pool before emptying the dictionary, then destroys every child of the effect
    /// root. The root field is read directly rather than through GoEffectRoot, so the root must
    /// exist. Unity's Destroy is deferred to the end of the frame, so childCount and GetChild(i)
    /// stay valid across the loop.
    /// </summary>
    public void ClearAllEffect()
    {
        foreach (var item in this.effectPoolDict)
        {
            exEffectPool pool = item.Value;
            pool.Clear();
        }
        this.effectPoolDict.Clear();

        int number = 0;
        number = goEffectRoot.transform.childCount;
        for (int i = 0; i < number; ++i)
        {
            GameObject.Destroy(goEffectRoot.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Same steps as ClearAllEffect for the UI pools and the UI prefab root, which must already
    /// exist.
    /// </summary>
    public void ClearAllUIPrefab()
    {
        foreach (var item in this.UIPrefabPoolDict)
        {
            exUIPrefabPool pool = item.Value;
            pool.Clear();
        }
        UIPrefabPoolDict.Clear();

        int number = 0;
        number = goUIPrefabRoot.transform.childCount;
        for (int i = 0; i < number; ++i)
        {
            GameObject.Destroy(goUIPrefabRoot.transform.GetChild(i).gameObject);
        }
    }

    #region get battle data interface

    public AttackAnimClipInfo Load_AttackedAnimClipInfo(int _modelId)
    {
        // Model 1001 gives the key and asset name "1001_attackedAnimClipInfo", read from
        // refdata/AttackedAnimClipInfo in local-asset mode or from ab_refdata otherwise.
        string _refDataStr = _modelId + "_" + "attackedAnimClipInfo";
        AttackAnimClipInfo _attackAnimClipInfo = null;

        if(!attackedAnimClipInfoDic.TryGetValue(_refDataStr,out _attackAnimClipInfo))
        {
            if(DebugAsset.Load_LocalAsset)
            {
                string localhitEventPath = "Assets/ExternalResources/refdata/AttackedAnimClipInfo/" + _refDataStr + ".asset";
                _attackAnimClipInfo = Resources.LoadAssetAtPath<AttackAnimClipInfo>(localhitEventPath);
                if(_attackAnimClipInfo == null)
                {
                    CatDebugger.LogError("Load_AttackedAnimClipInfo null");
                    return null;
                }
            }
            if(_attackAnimClipInfo == null)
            {
              _attackAnimClipInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<AttackAnimClipInfo>(ab_refdata,_refDataStr,true);
            }
            if(_attackAnimClipInfo != null)
            {
              attackedAnimClipInfoDic.Add(_refDataStr,_attackAnimClipInfo);
            }
            else
            {
              CatDebugger.LogError(string.Format("找不到资源文件 {0}", _refDataStr));
            }
        }
      

        return _attackAnimClipInfo;
    }

    public HitEvent Load_HitEventInfo(int _skillid)
    {
      HitEvent  hitEvent = null;
        // Cached by the integer skill id; the asset name is the id as a string, so skill 2301
        // loads "2301.asset" locally or asset "2301" from ab_refdata. Only successful loads are
        // stored.
        if (!hitEventDict.TryGetValue(_skillid, out hitEvent))
        {
            string path = string.Empty;
            string assetName = _skillid.ToString();
            if (DebugAsset.Load_LocalAsset)
            {
                path = "Assets/ExternalResources/refdata/hitEventInfo/" + _skillid.ToString() + ".asset";
                hitEvent = Resources.LoadAssetAtPath<HitEvent>(path);
                if (hitEvent == null)
                {
                    CatDebugger.LogError("Load_HitEventInfo null,skillid:" + _skillid);
                    return null;
                }
            }
            if (hitEvent == null)
            {
                hitEvent = Singleton<AssetBundleMgr>.Instance.LoadAsset<HitEvent>(ab_refdata, assetName, true);
            }
            if (hitEvent != null)
            {
                hitEventDict.Add(_skillid, hitEvent);
            }
        }
        return hitEvent;
    }

    public TeamComboCameraConfig Load_TeamComboCameraConfig()
    {
        // Not cached, so each call loads the asset again. The editor copy lives in the
        // hitEventInfo folder, the bundle copy in ab_refdata.
        TeamComboCameraConfig teamComboCameraConfig = null;
        string assetName = "TeamComboCameraConfig";
        string path = string.Empty;
    
        if (DebugAsset.Load_LocalAsset)
        {
            path = string.Format("Assets/ExternalResources/refdata/hitEventInfo/{0}.asset", assetName);
            teamComboCameraConfig = Resources.LoadAssetAtPath<TeamComboCameraConfig>(path);
            if (teamComboCameraConfig == null)
            {
                CatDebugger.LogError("Load_TeamComboCameraConfig null");
                return null;
            }
        }
        if (teamComboCameraConfig == null)
        {
            teamComboCameraConfig = Singleton<AssetBundleMgr>.Instance.LoadAsset<TeamComboCameraConfig>(ab_refdata, assetName, true);
        }
        return teamComboCameraConfig;
    }
    #endregion

    /// <summary>
    /// Its three sources are exclusive. fromLocal returns the Resources result, and local-asset
    /// mode returns the editor result from ui/Loading/Prefab, either one possibly null. The
    /// ab_loadingScenes bundle is only reached when neither applies. logError silences the first
    /// two misses, but a bundle miss is always logged.
    /// </summary>
    public GameObject Load_LoadScenes(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject obj = null;
        if (fromLocal)
        {
            string path = basic_ui + "Prefab/" + name;
            obj = Resources.Load(path) as GameObject;
            if (null == obj)
            {
                if (logError)
                    CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
            }
            return obj;
        }
        if (DebugAsset.Load_LocalAsset)
        {
            string matchPath = "Loading/Prefab/";
            string path = local_ui + matchPath + name + ".prefab";
            obj = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == obj)
            {
                if (logError)
                    CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
            }
            return obj;
        }
        if (obj == null)
        {
            obj = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_loadingScenes, name, true);
            if (null == obj)
            {
                CatDebugger.LogError("ab_loadingScenes not find name : " + name);
                return null;
            }
        }
        return obj;
    }

    /// <summary>
    /// fromLocal plays no part in the lookup. Local-asset mode returns the mob/Guild prefab or
    /// null; otherwise the prefab comes from the levels bundle.
    /// </summary>
    public GameObject Load_Guild(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject obj = null;
        if (DebugAsset.Load_LocalAsset)
        {
            string path = local_guild + name + ".prefab";
            obj = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == obj)
            {
                if (logError)
                    CatDebugger.LogError("Failed local Guild from " + path + "." + name);
            }
            return obj;
        }
        if (obj == null)
        {
            obj = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, name, true);
            if (null == obj)
            {
                CatDebugger.LogError("guild data not find name : " + name);
                return null;
            }
        }
        return obj;
    }

    /// <summary>
    /// Unlike most loaders here, an editor-path miss falls back to the ab_loadingScenes bundle. The
    /// material is not cached.
    /// </summary>
    public Material Load_LoadScenesMaterial(string name)
    {
        Material mat = null;
        if (DebugAsset.Load_LocalAsset)
        {
            mat = Resources.LoadAssetAtPath(local_loading_material + name + ".mat", typeof(Material)) as Material;
        }
        if (null == mat)
        {
            mat = Singleton<AssetBundleMgr>.Instance.LoadAsset<Material>(ab_loadingScenes, name, true);
        }
        if (null == mat)
        {
            CatDebugger.LogError("加载不到资源:" + name);
        }
        return mat;
    }

    /// <summary>
    /// Cached in materialDict by name. An editor-path miss falls back to LoadAssetBundle's
    /// actor-materials bundle, and only non-null materials are stored.
    /// </summary>
    public Material Load_ActorMaterial(string name)
    {
        Material mat = null;
        if (materialDict.ContainsKey(name))
        {
            return materialDict[name];
        }
        if (DebugAsset.Load_LocalAsset)
        {
            mat = Resources.LoadAssetAtPath(local_mob_actor_material + name + ".mat", typeof(Material)) as Material;
        }
        if (null == mat)
        {
            mat = Singleton<LoadAssetBundle>.Instance.LoadAsset<Material>(LoadAssetBundle.ACTOR_MATS_ASSETBUNDLE_NAME, name, true);
        }
        if (null == mat)
        {
            CatDebugger.LogError("加载不到资源:" + name);
        }
        if (mat != null)
        {
            materialDict.Add(name, mat);
        }
        return mat;
    }

    public void PreLoad_HeroSkillEffect(int modelId)
    {
        #region
        // Reads the model's RefHeroAllEffect row, which must exist, and walks three id lists:
        // skill ids through RefSkillEffect, and buff ids and state ids both through RefBuffEffect.
        // Zero ids and missing rows are skipped. Each effect name gets a PreLoadEffect call with
        // count 1, so a name with no size-table row that appears in three entries ends with a pool
        // of 3.
        RefHeroAllEffect refEffect = RefHeroAllEffect.GetRefData(modelId);
        for (int i = 0; i < refEffect.skillallid.Count; i++)
        {
            int effectKey = refEffect.skillallid[i];
            if (effectKey == 0)
            {
                continue;
            }
            RefSkillEffect skillEffectInfo = RefSkillEffect.GetRefData(effectKey);

            if (skillEffectInfo != null && !string.IsNullOrEmpty(skillEffectInfo.EffectName))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(skillEffectInfo.EffectName);
            }
        }
        // Each buff row can name four effects: start, main, end and head. Every non-empty one is
        // preloaded.
        for (int i = 0; i < refEffect.buffid.Count; i++)
        {
            int effectKey = refEffect.buffid[i];
            if (effectKey == 0)
            {
                continue;
            }
            RefBuffEffect buffEffectInfo = RefBuffEffect.GetRefData(effectKey);
            if (buffEffectInfo == null)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.StartEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.StartEffect);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.EffectName))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.EffectName);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.EndEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.EndEffect);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.HeadEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.HeadEffect);
            }
        }
        // State ids are read from the same RefBuffEffect table as buffs and preloaded the same
        // way.
        for (int i = 0; i < refEffect.stateid.Count; i++)
        {
            int effectKey = refEffect.stateid[i];
            if (effectKey == 0)
            {
                continue;
            }
            RefBuffEffect buffEffectInfo = RefBuffEffect.GetRefData(effectKey);
            if (buffEffectInfo == null)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.StartEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.StartEffect);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.EffectName))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.EffectName);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.EndEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.EndEffect);
            }
            if (!string.IsNullOrEmpty(buffEffectInfo.HeadEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(buffEffectInfo.HeadEffect);
            }
        }
        #endregion
    }

    public void PreLoadChapterPrefab()
    {
        // Only ADVENTURE chapters are handled. For every challenge in them, the lock, pass and
        // unlock map prefabs are loaded through Load_Map, and each is instantiated once and
        // destroyed straight away. Missing prefabs are logged with their name.
        List<RefChapter> chapterList = RefChapter.GetAllChapter();
        for (int i = 0; i < chapterList.Count; i++)
        {
            RefChapter chapter = chapterList[i];
            if (chapter.ChapterType != ChapterType.ADVENTURE)
            {
                continue;
            }
            for (int m = 0; m < chapter.ChallengeIds.Count; m++)
            {
                int id = chapter.ChallengeIds[m];
                RefChallenge challenge = RefChallenge.GetRefdata(id);

                GameObject lockGo = Singleton<LocalAssetMgr>.Instance.Load_Map(challenge.LockPrefabName);
                if (lockGo == null)
                {
                    CatDebugger.LogError(string.Format("加载不到{0}.prefab,请检查map/prefab目录下是否存在{1}.prefab", challenge.LockPrefabName, challenge.LockPrefabName));
                }
                GameObject go = UnityEngine.Object.Instantiate(lockGo) as GameObject;
                UnityEngine.Object.Destroy(go);

                lockGo = Singleton<LocalAssetMgr>.Instance.Load_Map(challenge.PassPrefabName);
                if (lockGo == null)
                {
                    CatDebugger.LogError(string.Format("加载不到{0}.prefab,请检查map/prefab目录下是否存在{1}.prefab", challenge.PassPrefabName, challenge.PassPrefabName));
                }
                go = UnityEngine.Object.Instantiate(lockGo) as GameObject;
                UnityEngine.Object.Destroy(go);

                lockGo = Singleton<LocalAssetMgr>.Instance.Load_Map(challenge.UnlockPrefabName);
                if (lockGo == null)
                {
                    CatDebugger.LogError(string.Format("加载不到{0}.prefab,请检查map/prefab目录下是否存在{1}.prefab", challenge.UnlockPrefabName, challenge.UnlockPrefabName));
                }
                go = UnityEngine.Object.Instantiate(lockGo) as GameObject;
                UnityEngine.Object.Destroy(go);
            }
        }
    }
    #endregion
}
