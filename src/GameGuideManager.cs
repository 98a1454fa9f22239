/*
 * Tracks which new-player guide steps are finished as a bit set synced with the server, picks the
 * next step to show and hands it to a Lua guide module. Init clears state, SetGuideStep loads the
 * server bytes and runs one-off catch-up marking, and SavePoint sets a bit and uploads the whole
 * array. Update chooses a pending step from a fixed chain of level guides, the hero-star check and
 * a per-team-level table, and Process opens it through OpenGuide only when the scene and windows
 * allow it. Only one guide runs at a time; CloseGuide ends it, and GuideMaskCtrl turns the first
 * click on a guide target into OnClickEvent. GuideSkill and the black-drop methods move battle
 * actors onto a highlight layer for skill guides.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using NetClient;
using LuaFramework;

/// <summary>
/// One configured guide step built from string fields; enum fields that fail to parse stay at None
/// and only log, so a bad row yields a guide with ClickTargetType None rather than an exception.
/// </summary>
public struct GuideInfo
{
    public string Content;
    public NewGuideClickType ClickTargetType;
    public string EffectName;
    public string WindowName;
    public string CtrlPath;
    public Vector2 DialogOffset;
    public Vector3 OffSetx;
    public BuildingType BuildingOpen;
    public string buttonPath;
    public string cameraPath;
    public string sound;
    public int rewardsID;

    /// <summary>
    /// Empty or null sound, button and camera paths become string.Empty, so readers never see null
    /// for them; rewardsID is -1 when the caller omits it.
    /// </summary>
    public GuideInfo(string _content, string _clickTargetType, string _effectName, string _windowName, string _ctrlPath, float _dialogX, float _dialogY, float _x, float _y, float _z, string _buildingOpen, string _buttonPath, string _cameraPath, string _sound, int _rewardsID = -1)
    {
        Content = _content;
        rewardsID = _rewardsID;

        ClickTargetType = NewGuideClickType.None;
        if (!string.IsNullOrEmpty(_clickTargetType))
        {
            try
            {
                // Enum.Parse matches names case-sensitively here, so "click" and "Click" differ;
                // an unknown name throws and lands in the catch below.
                NewGuideClickType type = (NewGuideClickType)System.Enum.Parse(typeof(NewGuideClickType), _clickTargetType);
                ClickTargetType = type;
            }
            catch (System.Exception e)
            {
                CatDebugger.LogError("ClickTargetType 配置错误 " + e.Message);
            }
        }
        else
        {
            // The struct is still built in this case, with ClickTargetType left at None.
            CatDebugger.LogError("_clickTargetType 没有填, 无法启动指引!");
        }

        EffectName = _effectName;
        WindowName = _windowName;
        CtrlPath = _ctrlPath;
        DialogOffset = new Vector2(_dialogX, _dialogY);
        OffSetx = new Vector3(_x, _y, _z);
        BuildingOpen = BuildingType.None;
        if (!string.IsNullOrEmpty(_sound))
        {
            sound = _sound;
        }
        else
        {
            sound = string.Empty;
        }
        if (!string.IsNullOrEmpty(_buildingOpen))
        {
            try
            {
                BuildingType type = (BuildingType)System.Enum.Parse(typeof(BuildingType), _buildingOpen);
                BuildingOpen = type;
            }
            catch (System.Exception e)
            {
                CatDebugger.LogError("BuildingOpen 配置错误 " + e.Message);
            }
        }

        if (!string.IsNullOrEmpty(_buttonPath))
        {
            buttonPath = _buttonPath;
        }
        else
        {
            buttonPath = string.Empty;
        }

        if (!string.IsNullOrEmpty(_cameraPath))
        {
            cameraPath = _cameraPath;
        }
        else
        {
            cameraPath = string.Empty;
        }
    }
}

public class GameGuideManager : Singleton<GameGuideManager>
{
    public bool DebugMode = false;

    public delegate void GameGuideEvent();

    public BuildingType CurrentBuilding;
    public NewGuideClickType ClickType;
    private static string gameGuideModule = "GameGuides";

    private int listenCode;
    public Action<InCodes> Guidehandler;
    /// <summary>
    /// Bit set of finished guide steps, one bit per GuideType value: step id n lives in byte n / 8
    /// at bit n % 8. Null before Init and after UnInit.
    /// </summary>
    private byte[] steps;
    private bool guideAllOver = false;
    private bool inGuiding = false;//是否正在指引中, true: 需要由GameGuide关闭, false: 指引不会运行.
    private GuideType curGuideStep = GuideType.None;//当前正在开启的指引节点, 指引节点开启后被赋值, 关闭后置为GuideType.None.

    /// <summary>
    /// Step ids read from the GuideForce setting, filled only during the one-time catch-up in
    /// SetGuideStep.
    /// </summary>
    private List<int> forceList = new List<int>();
    private string openGuideFunc = "OpenGuide";
    private string closeGuideFunc = "CloseGuide";
    private string clickEvent = "OnClick";

    private Queue<GuideType> surplusFuncGuideList = new Queue<GuideType>();//剩余的功能引导列表(开启的时候赋值, 不会动态变化)
    private GuideType nextFuncGuideStep = GuideType.None;//下一个需要开启的功能指引.

    private int cacheTeamLevel = 0; //功能引导检测玩家等级

    /// <summary>
    /// Passed to the Lua OpenGuide call; Update may raise it to 3 for some level guides, and
    /// OpenGuide puts it back to 1 after every call.
    /// </summary>
    public int starIndex = 1; //- -代码质量 打败1 -2-3星自由调

    private bool curLevelGuidOver = false;//当前所有副本引导结束.
    /// <summary>
    /// Time of the last Update that reached step selection; unforced calls within 0.5 s of it
    /// return early.
    /// </summary>
    private float lastTime = 0f;

    /// <summary>
    /// Actors moved onto the skill-effect layer by StartBlackDrop, kept so StopBlackDrop can move
    /// them back.
    /// </summary>
    private List<ActorInfo> curenemyList = new List<ActorInfo>();
    private GameObject BlackDrop;
    private Actor Captain;
    public event GameGuideEvent OpenMoba1;

    #region 引导发包
    private Action<bool> requireGuideRewardsCallBack;
    /// <summary>
    /// 拿引导奖励(抽卡:stepReward 1-3294(RefGuideReward))
    /// </summary>
    /// <param name="_id">stepReward 1-3294(RefGuideReward)</param>
    /// id = -1 表示领引导进度的奖励
    public void RequireGuideRewards(int _id, Action<bool> _callBack)
    {
        // Only one callback is held: a second request before the first reply replaces it, and the
        // earlier caller is never told.
        requireGuideRewardsCallBack = _callBack;
        ProtoSender.Send_RequireGuideRewards(_id, OnRecv_RequireGuideRewards);
    }

    /// <summary>
    /// Only a GainItemBatch reply stores ItemBatch and calls the callback with true; OpNg only logs
    /// and other codes do nothing, so the callback is not invoked on failure.
    /// </summary>
    private void OnRecv_RequireGuideRewards(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GainItemBatch:
                GainItemBatch batch = new GainItemBatch();
                _protoRecv.UnPack<GainItemBatch>(batch);
                ItemBatch = batch;
                if (requireGuideRewardsCallBack != null)
                {
                    requireGuideRewardsCallBack(true);
                }
                CatDebugger.Log("获取引导奖励成功");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取引导奖励失败");
                break;
        }
    }

    /// <summary>
    /// Last batch unpacked by OnRecv_RequireGuideRewards; keeps the previous success until a new
    /// one arrives.
    /// </summary>
    public GainItemBatch ItemBatch { get; private set; }
    #endregion

    /// <summary>
    /// Forwards a server reply to Guidehandler only when its code matches the one set by
    /// GuideListenCode; other codes are dropped.
    /// </summary>
    public void GuideListenRespondHandler(int _code, InCodes _Incode)
    {
        if (listenCode == _code)
        {
            if (Guidehandler != null)
            {
                Guidehandler(_Incode);
            }
        }
    }

    /// <summary>
    /// Arms a one-shot listener: OnGuideNotify unsubscribes itself after handling the first
    /// matching reply.
    /// </summary>
    public void GuideListenCode(int _code)
    {
        listenCode = _code;
        Guidehandler += OnGuideNotify;
    }

    public void Init()
    {
        // A login starts with no guide running or pending, whatever the last one left; its steps
        // come from the server. 32 bytes hold 256 flag bits; step ids of 256 or more would index
        // past the end in SaveGuideStep.
        steps = new byte[32];
        inGuiding = false;
        curGuideStep = GuideType.None;
        nextFuncGuideStep = GuideType.None;
        guideAllOver = false;
        curLevelGuidOver = false;
        cacheTeamLevel = 0;
    }

    //卸载指引
    public void UnInit()
    {
        // After this, any step query or save dereferences a null array until Init runs again.
        if (steps != null)
        {
            steps = null;
        }
    }

    //指引发包回应
    public void OnGuideNotify(InCodes _incodes)
    {
        // Error replies end the current guide; any other reply, success included, advances the Lua
        // GameGuides module with Next.
        switch (_incodes)
        {
            case InCodes.NotFound:
            case InCodes.NameAlreadyExists:
            case InCodes.OutOfResource:
            case InCodes.OpNg:
            case InCodes.OpNg2:
                Singleton<GameGuideManager>.Instance.CloseGuide();
                break;
            default:
                Util.CallMethod(GameGuideManager.gameGuideModule, "Next");
                break;
        }
        //释放事件
        if (Guidehandler != null)
        {
            // Unsubscribing here makes each GuideListenCode call serve a single reply.
            Guidehandler -= OnGuideNotify;
        }
    }


    #region Get, Save指引状态

    public GuideType CurGuideStep
    {
        get { return curGuideStep; }
    }

    /// <summary>
    /// Rebuilds forceList from the semicolon-separated GuideForce setting; entries that are not
    /// integers are skipped, so "3;7;x;" yields 3 and 7.
    /// </summary>
    private void GetforceList()
    {
        forceList.Clear();
        string config = RefGeneral.GetStringValue("GuideForce", string.Empty);
        var list = config.Split(';');
        for (int i = 0; i < list.Length; i++)
        {
            int id;
            if (int.TryParse(list[i], out id))
            {
                forceList.Add(id);
            }
        }
    }

    /// <summary>
    /// 保存所有ugc指引
    /// 在获取副本指引的时候这两个指引会被记得
    /// 在获取剩下指引的时候如果发现103指引已经保存, 则让ugc指引失效; 如果ugc指引lua上没有记得, 会在存点的时候被自动存掉...
    /// </summary>
    private void SaveUgcGuide()
    {
        // Marks every id in GuideUgc finished and uploads the whole array once, even when all of
        // them were already set.
        List<int> forceId = RefGeneral.GetListValue<int>("GuideUgc");
        for (int i = 0; i < forceId.Count; i++)
        {
            if (!IsGuideStepFinished((GuideType)forceId[i]))
            {
                SaveGuideStep((GuideType)forceId[i]);
            }
        }
        ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, false);
    }

    //发服务器同步指引UGC主逻辑
    public void SetGuideStep(List<byte> _data)
    {
        // Copies the server bytes over the start of steps, so Init must have run; bytes past
        // _data.Count keep their current values, and more than steps.Length bytes would throw.
        for (int i = 0; i < _data.Count; i++)
        {
            steps[i] = _data[i];
        }

        //指引开关, 只要最后的指引完成, 则关闭指引功能.
        int start = 0;
        int end = 98;
        bool allOver = true;
        // guideAllOver becomes true only if every id from 0 to 97 is set; the first unset id stops
        // the scan. Once true, Update returns at once.
        for (int i = start; i < end; i++)
        {
            allOver = allOver && IsGuideStepFinished((GuideType)i);
            if (!allOver)
            {
                //指引没完成是false 立即停止 至于下次取有没有完成 还是会进入这条判断.
                break;
            }
        }
        guideAllOver = allOver;
        //ugc指引特殊处理
        if (IsGuideStepFinished(GuideType.UGCguide101Data))
        {
            // This re-marking runs on every sync in which the 101 data step is set.
            SaveUgcGuide();
        }

        //4.1.0自动存储主题厅封印解除和知否特效指引
        //==>如果为0,读取总存点数分别处理
        if (GetVersion() == 0)
        {
            // The sum of all bytes decides the branch. Only the empty-save branch writes the
            // version byte; the other branch does not itself call SaveVersion.
            if (GetTotal() == 0)
            {
                //==0为新玩家不需要做4.1.1后的补发
                SaveVersion(1);
            }
            //>0为4.1.0前已有玩家
            else if (GetTotal() > 0 && GetVersion() == 0)
            {
                //条件判断完毕 只需执行1次的操作放在此处
                GetforceList();
                for (int i = 0; i < forceList.Count; i++)
                {
                    SaveGuideStep((GuideType)forceList[i]);
                }
            }
            // Uploaded with false as the last argument, unlike SavePoint, which passes true.
            ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, false);
        }
    }

    /// <summary>
    /// Sets one bit and uploads the whole 32-byte array; each call is one request.
    /// </summary>
    public void SavePoint(GuideType _curGuideStep)
    {
        SaveGuideStep(_curGuideStep);
        ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, true);//确认强刷版本号
    }

    /// <summary>
    /// Marks ids 0 to 97 one at a time, so this sends 98 requests; an exception stops the loop
    /// without a message, and the guide is closed and the pending step cleared either way.
    /// </summary>
    public void SaveAllPoint()
    {
        int start = 0;
        int end = 98;
        try
        {
            for (int i = start; i < end; i++)
            {
                SavePoint((GuideType)i);
            }
        }
        catch 
        {            
        }
        CloseGuide();
        nextFuncGuideStep = GuideType.None;
    }

    private void OnRecv_SetGuideData(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                CatDebugger.Log("指引进度保存成功");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("指引进度保存失败");
                break;
        }
    }


    /// <summary>
    /// Sets the bit for a step: id 13 gives byte 13 / 8 = 1 and bit 13 % 8 = 5, so steps[1] |= 32.
    /// </summary>
    public void SaveGuideStep(GuideType _guideStep)
    {
        int guidId = ((int)_guideStep);
        int xnnum = guidId / 8;
        int hxnum = guidId % 8;
        steps[xnnum] |= (byte)(1 << hxnum);
    }

    //服务器指引下发数据, 当总数大于0, 已有存档视为老玩家, 否则为新玩家
    public int GetTotal()
    {
        // Sums byte values, not set bits: bytes 3 and 128 give 131, so the result only tells an
        // empty save from a non-empty one.
        int _totalStep = 0;
        for (int i = 0; i < steps.Length; i++)
        {
            _totalStep += steps[i];
        }
        return _totalStep;
    }

    //存点轮数
    public byte GetVersion()
    {
        // Byte 7 of the step array is read as the save round by SetGuideStep.
        return steps[7];
    }

    //存储点轮数
    public void SaveVersion(byte _version)
    {
        steps[7] = _version;
    }

    /// <summary>
    /// Reads the bit that SaveGuideStep sets; a byte index outside the array reads as unfinished
    /// instead of throwing.
    /// </summary>
    public bool IsGuideStepFinished(GuideType _guideStep)
    {
        int guidId = ((int)_guideStep);
        int xnnum = guidId / 8;
        int hxnum = guidId % 8;
        if (xnnum >= 0 && xnnum < steps.Length)
        {
            var stepBits = steps[xnnum];
            // For id 13 this shifts steps[1] right by 5 and tests the lowest bit.
            bool result = ((stepBits >> hxnum & 1) == 1);
            return result;
        }
        return false;
    }

    #endregion

    private void Reconnected()
    {

    }

    /// <summary>
    /// Shows the battle-failure guide only while level_6_3_3 is unfinished; OpenGuide drops it if
    /// another guide is running.
    /// </summary>
    private void OpenPVPFailGuide(params object[] objs)
    {
        if (!IsGuideStepFinished(GuideType.level_6_3_3))
        {
            OpenGuide(GuideType.battle_failure_1, 0, true);
        }
    }
    public void SetCurrentProgress(int _step)
    {        
        // Sets the step counter inside the Lua GameGuide module; nothing is stored here.
        Util.CallMethod("GameGuide", "SetStep", _step);
    }

    public void ClosedPromptWin()
    {
        CloseGuide();
        FuncGuideMessageBox.CloseFunGuideMsgBox();
    }

    //指引是否拥有指定的英雄
    public bool IsOwnHero(int _heroID)
    {
        // Linear scan of the owned heroes by id.
        List<HeroModule.BoHero> heroList = HeroModule.BizHero.GetBoHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            if (_heroID == heroList[i].id)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the same module name for every step; the parameter is not read.
    /// </summary>
    private string GetGameGuideModule(GuideType _step)
    {
        return GameGuideManager.gameGuideModule;
    }

    #region 功能指引中的走流程指引

    public bool InGuiding
    {
        get
        {
            return inGuiding;
        }
    }

    //关卡战斗流程指引
    public void OpenFightGuide(int _step, GuideType _curGuideStep)
    {
        // Hands the numeric step and the guide's enum name to the Lua FirstFightGuide module; no
        // state here changes.
        Util.CallMethod("FirstFightGuide", "Step", _step, _curGuideStep.ToString());
    }

    #endregion

    /// <summary>
    /// Only one guide runs at a time: while inGuiding is true the request is logged and dropped.
    /// State is set before the Lua call so code it triggers already sees the guide as running, and
    /// a throwing Lua call is undone through CloseGuide.
    /// </summary>
    public void OpenGuide(GuideType _step, int _index = 0, bool _force = true)
    {
        if (!inGuiding)
        {
            if (_step == GuideType.None)
            {
                return;
            }
            curGuideStep = _step;
            inGuiding = true;
            // An explicit _index overrides starIndex; with 0 the value left by Update is passed.
            // Example: Process opens level_2_1 with no index, so the 3 set by Update reaches Lua.
            if (_index != 0)
            {
                starIndex = _index;
            }
            //调用lua模块的OpenGuide方法.  各个模块中去判定自己的条件满足性.
            CatDebugger.Log(string.Format("指引 {0} 开启", _step));

            // Opening the pending step clears it, so the next Update picks a new one.
            if (nextFuncGuideStep == _step)
            {
                CatDebugger.Log(string.Format("下一步指引 {0} 置为 None", nextFuncGuideStep));
                nextFuncGuideStep = GuideType.None;
            }
            try
            {
                string module = GetGameGuideModule(_step);
                Util.CallMethod(module, openGuideFunc, _step.ToString(), starIndex);
            }
            catch (Exception e)
            {
                CatDebugger.LogError("呼叫lua指引模块失败 " + e.Message);
                CloseGuide();
            }
        }
        else
        {
            CatDebugger.Log(string.Format("{0} 指引正在进行中 不能开启指引 {1}", curGuideStep, _step));
        }
        // Reset after every call, opened or refused, so a raised value serves one request only.
        starIndex = 1;
    }

    /// <summary>
    /// Waits half a second, then until the reward window is closed, then shows the forceGuideHit
    /// text in NewbieGuideWin for about two seconds before closing it.
    /// </summary>
    private IEnumerator OpenGuideOverHint()
    {
        yield return new WaitForSeconds(0.5f);
        while (UIWindowController.Instance.IsWindowOpened("AwardReceiveWin"))
        {
            yield return null;
        }
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("forceGuideHit"));
		yield return null;
		UIWindowController.Instance.OpenWindow("NewbieGuideWin", _biz);
		float time = Time.time;
		while (Time.time - time < 2f)
		{
			yield return null;
		}
		UIWindowController.Instance.CloseWindow("NewbieGuideWin", true);
	}

    /// <summary>
    /// Ending BuildingGarrison also unloads the novice_vocal bank and starts the hint coroutine.
    /// With _isLuckDraw true, inGuiding clears but curGuideStep keeps its value, so CurGuideStep
    /// still reports it while OnClickEvent stops forwarding.
    /// </summary>
    public void CloseGuide(bool _isLuckDraw = false)
    {
        if (curGuideStep == GuideType.BuildingGarrison)
        {
            FMODUnity.RuntimeManager.UnloadBank("novice_vocal");
            SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(OpenGuideOverHint());
        }
        inGuiding = false;
        if (!_isLuckDraw)
        {
            curGuideStep = GuideType.None;
        }
        Singleton<NewGuideMgr>.Instance.RespondSwitch(true);//允许点击或拖拽
        FuncGuideMessageBox.CloseFunGuideMsgBox();
    }
    /// <summary>
    /// Clicks reach the Lua module only while a guide is running and a step is set; otherwise they
    /// are ignored.
    /// </summary>
    public void OnClickEvent(GameObject go)
    {
        if (inGuiding)
        {
            if (curGuideStep != GuideType.None)
            {
                string module = GetGameGuideModule(curGuideStep);
                Util.CallMethod(module, clickEvent, go);
            }
        }
    }

    #region 指引窗体的延迟打开以及检测活动解锁
    /// <summary>
    /// Loads the guide window prefab ahead of time when a step is pending, and before level_1_1 is
    /// done also pre-creates TeamEditWin.
    /// </summary>
    public void PreLoad()
    {
        if (NextFuncGuideStep != GuideType.None)
        {
            Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Win_NewbieGuide");
            if (!IsGuideStepFinished(GuideType.level_1_1))
            {
                UIWindowController.Instance.PreCreateWins("TeamEditWin");
            }
        }
    }

    private void GetOpenGuideList()
    {
        //等级刷新就获取获取一遍
        surplusFuncGuideList.Clear();
        // The queue is emptied first, so each early return below leaves it empty and Update then
        // keeps its previous pending step.
        int teamLevel = CharacterMgr.Instance.TeamLevel.Value;
        // cacheTeamLevel is written only when the table has no entry for the level (Level 0);
        // after that, calls at the same level return with an empty queue until the level changes.
        if (cacheTeamLevel == teamLevel)
        {
            return;
        }

        RefGuideLimit refGuideLimit = RefGuideLimit.GetRefData(teamLevel);
        if (refGuideLimit.Level == 0)
        {
            cacheTeamLevel = teamLevel;
            return;
        }

        // Table order is kept and finished steps are skipped, so Update takes the first unfinished
        // one.
        for (int i = 0; i < refGuideLimit.GuideList.Count; i++)
        {
            if (!IsGuideStepFinished(refGuideLimit.GuideList[i]))
            {
                surplusFuncGuideList.Enqueue(refGuideLimit.GuideList[i]);
            }
        }
    }

    public GuideType NextFuncGuideStep
    {
        get { return nextFuncGuideStep; }
    }

    public void SetNextFuncGuideStep(GuideType _type)
    {
        nextFuncGuideStep = _type;
    }
    /// <summary>
    /// 每次创角之后 然会所有UI之前执行 为了保证检测新手引导
    /// </summary>
    public void FirstToCity()
    {
        // A forced Update skips the 0.5 s throttle; if it leaves a step pending, the 2D UI
        // raycaster is turned off.
        Update(true);
        if (nextFuncGuideStep != GuideType.None)
        {
            RayCasterManager.SetUI2DOperationRaycaster(false);
        }
    }
    #endregion
    /// <summary>
    /// game检测
    /// </summary>
    /// <param name="_updateForce"></param>
    /// <param name="_getNext"></param>
    public void Update(bool _updateForce = false, bool _getNext = false)
    {

        // Checks run in order: all done, debug mode, then the story gate, which sets FirstStory as
        // pending even while a guide is running, and only then the running-guide and throttle
        // checks.
        if (guideAllOver)
        {
            return;
        }
        if (DebugMode)
        {
            return;
        }

        //在故事指引完成之前 不会进入任何指引
        if (!IsGuideStepFinished(GuideType.FirstStory))
        {
            nextFuncGuideStep = GuideType.FirstStory;
            return;
        }


        if (inGuiding)
        {
            return;
        }

        // Unforced calls within 0.5 s of the last pass return early, e.g. a call at 10.2 s after a
        // pass at 10.0 s.
        if (!_updateForce)
        {
            if (Time.time - lastTime < 0.5f)
            {
                return;
            }
        }

        lastTime = Time.time;

        //优先执行副本指引.
        if (!IsGuideStepFinished(GuideType.level_1_1))
        {
            // The first unfinished level guide wins, in this fixed order; the branches that set
            // starIndex to 3 pass that value through Process to OpenGuide.
            nextFuncGuideStep = GuideType.level_1_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_2_1))
        {
            starIndex = 3;
            nextFuncGuideStep = GuideType.level_2_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_2_2))
        {
            nextFuncGuideStep = GuideType.level_2_2;
        }

        else if (!IsGuideStepFinished(GuideType.level_3_2))
        {
            starIndex = 3; //- -代码质量 打败1 -2-3星自由调
            nextFuncGuideStep = GuideType.level_3_2;
        }
        else if (!IsGuideStepFinished(GuideType.level_3_3))
        {
            nextFuncGuideStep = GuideType.level_3_3;
        }
        else if (!IsGuideStepFinished(GuideType.level_3_3_1))
        {
            nextFuncGuideStep = GuideType.level_3_3_1;
        }

        else if (!IsGuideStepFinished(GuideType.level_4_2))
        {
            nextFuncGuideStep = GuideType.level_4_2;
        }

        else if (!IsGuideStepFinished(GuideType.level_5_1))
        {
            starIndex = 3; //- -代码质量 打败1 -2-3星自由调
            nextFuncGuideStep = GuideType.level_5_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_5_1_1))
        {
            nextFuncGuideStep = GuideType.level_5_1_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_5_1_2))
        {
            nextFuncGuideStep = GuideType.level_5_1_2;
        }
        else if (!IsGuideStepFinished(GuideType.level_5_1_3))
        {
            nextFuncGuideStep = GuideType.level_5_1_3;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_1))
        {
            starIndex = 3; //- -代码质量 打败1 -2-3星自由调
            nextFuncGuideStep = GuideType.level_6_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_1_1))
        {
            nextFuncGuideStep = GuideType.level_6_1_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_1_2))
        {
            nextFuncGuideStep = GuideType.level_6_1_2;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_3))
        {
            nextFuncGuideStep = GuideType.level_6_3;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_3_1))
        {
            nextFuncGuideStep = GuideType.level_6_3_1;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_3_2))
        {
            nextFuncGuideStep = GuideType.level_6_3_2;
        }
        else if (!IsGuideStepFinished(GuideType.level_6_3_3))
        {
            nextFuncGuideStep = GuideType.level_6_3_3;
        }

        else if (IsOpenHeroStar())
        {
            // IsOpenHeroStar may itself save ShengXing as finished and upload it when the target
            // chapter already has stars.
            nextFuncGuideStep = GuideType.ShengXing;
        }

        else
        {
            // Reached only when every level guide is done and the star guide is not due; with an
            // empty queue the pending step is left as it was.
            GetOpenGuideList();
            if (surplusFuncGuideList.Count > 0)
            {
                nextFuncGuideStep = surplusFuncGuideList.Dequeue();
            }
        }

        // With _getNext true the pending step is only computed, not opened, as
        // LookLastChapterCheckGuide uses it.
        if (!_getNext)
        {
            Process();//开启该开的引导.
        }

        if (nextFuncGuideStep == GuideType.None)
        {
            // GuideOver is sent once per Init: curLevelGuidOver stays true until Init resets it.
            if (!inGuiding && !curLevelGuidOver)
            {
                CatDebugger.Log("引导结束");
                curLevelGuidOver = true;
                MsgSender.SendMsg(SendType.GuideOver);
            }
        }
    }

    /// <summary>
    /// 开启指引.
    /// 当且仅当回到主城且符合开启条件时才开.
    /// </summary>
    public void Process()
    {
        // Nothing opens while the story window is up or no step is pending.
        if (UIWindowController.Instance.IsWindowOpened("StoryModeWin"))
        {
            return;
        }

        if (nextFuncGuideStep == GuideType.None)
        {
            return;
        }

        MainWin mainWin = UIWindowController.Instance.GetWindow<MainWin>("MainWin");
        // Guides open only in the main city (the airship), except UGC guides 102, 103 and 105,
        // which may also open in the UGC overlook.
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip
            || (nextFuncGuideStep == GuideType.UGCguide102
            || nextFuncGuideStep == GuideType.UGCguide103
            || nextFuncGuideStep == GuideType.UGCguide105)
            && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.UGCOverLook)
        {
            // Besides the area check, the home camera must accept input, no guide may be running
            // and MainWin must exist and have finished opening; the level-up, reward and
            // full-screen windows are closed first so they do not sit over the guide.
            if (HomeCameraMgr.Instance.IsAcceptOperation && !inGuiding && mainWin != null && mainWin.AfterOpened)
            {
                UIWindowController.Instance.CloseWindow("TeamLevelUPWin", true); //关闭升级窗口,防止玩家等级导致 指引UGC打开出错.
                UIWindowController.Instance.CloseWindow("AwardReceiveWin", true);
                UIWindowController.Instance.CloseFullScreenAndModelWindow();
                OpenGuide(nextFuncGuideStep);
                return;
            }
        }

        // Reached when the area or window checks failed; the warning is skipped when a guide is
        // already running.
        if (!inGuiding)
        {
            CatDebugger.LogWarning("有功能指引需要开启, 但是没有回到主城 无法开启!!");
        }
    }
    //强制引导放技能引导
    public void GuideSkill(List<ActorInfo> _enemyList, Actor _actor, GuideSkillType _guideTypeSkill)
    {
        // The backdrop is instantiated once and reused; it starts hidden with its BlackDrop sprite
        // at 80% opacity.
        if (BlackDrop == null)
        {
            BlackDrop = (GameObject)GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera"));
            if (BlackDrop != null)
	        {
                BlackDrop.SetActive(false);
                SpriteRenderer dropalpha = BlackDrop.transform.Find("BlackDrop").GetComponent<SpriteRenderer>();
                if (dropalpha != null)
                {
                    dropalpha.color = new Color(1,1,1,0.8f);
                }
	        }
        }
        // The backdrop is shown for every skill type, but MobaSkill opens no guide.
        StartBlackDrop(_enemyList, _actor);

        switch (_guideTypeSkill)
        {
            case GuideSkillType.RageSkill:
                OpenGuide(GuideType.battle_1_1);//怒气技能                 
                break;
            case GuideSkillType.MobaSkill:
                break;
            case GuideSkillType.TeamSkill:
                OpenGuide(GuideType.battle_1_6_2);//群殴技
                break;
        }
    }
    
    /// <summary>
    /// 遮罩引导开始
    /// </summary>
    /// <param name="_actor"></param>
    public void StartBlackDrop(List<ActorInfo> _enemyList, Actor _actor)
    {
        // Needs BlackDrop created by GuideSkill first. The actors are remembered so StopBlackDrop
        // can restore them, then the backdrop is parented to the guide camera and shown.
        curenemyList = _enemyList;
        Captain = _actor;
        UGUITool.SetParentEx(CameraManager.NewGuideCamera.transform, BlackDrop.transform);
        BlackDrop.gameObject.SetActive(true);
        for (int i = 0; i < _enemyList.Count; i++)
        {
            SetActorLayer(_enemyList[i].Actor, Layer.TeamSkillEffectLayer);
        }
        SetActorLayer(_actor, Layer.TeamSkillEffectLayer);
    }

    /// <summary>
    /// 遮罩引导关闭
    /// </summary>
    public void StopBlackDrop()
    {
        // Actors go to LightingLayer, not back to whatever layer they had before StartBlackDrop.
        if (BlackDrop != null)
        {
            BlackDrop.transform.SetParent(null);
            BlackDrop.gameObject.SetActive(false);
        }

        for (int i = 0; i < curenemyList.Count; i++)
        {
            SetActorLayer(curenemyList[i].Actor, Layer.LightingLayer);
        }

        if (Captain != null)
        {
            SetActorLayer(Captain, Layer.LightingLayer);
        }
    }

    /// <summary>
    /// Null actors and null renderers are skipped; for a CombinedActor the attached actor is
    /// relayered too, only while it is alive.
    /// </summary>
    private void SetActorLayer(Actor _actor, int _layer)
    {
        if (_actor == null)
        {
            return;
        }

        for (int i = 0; i < _actor.ActorRenders.Length; i++)
        {
            if (_actor.ActorRenders[i] == null)
            {
                continue;
            }
            _actor.ActorRenders[i].gameObject.layer = _layer;

            //改联结英雄的层级
            if (_actor is CombinedActor)
            {
                Actor _assembleActor = (_actor as CombinedActor).AssembleActor;
                if (_assembleActor != null && !_assembleActor.IsDead)
                {
                    for (int j = 0; j < _assembleActor.ActorRenders.Length; j++)
                    {
                        if (_assembleActor.ActorRenders[j] == null)
                        {
                            continue;
                        }
                        _assembleActor.ActorRenders[j].gameObject.layer = _layer;
                    }
                }
            }
        }
    }

    #region act
    private bool Heroupgrade()//教官系统
    {
        return true;
    }
    private bool Dailyquest()//任务系统
    {
        return true;
    }
    private bool Mobaskill()//moba技能
    {
        return true;
    }
    private bool Herofetter()//英雄突破
    {
        return true;
    }
    private bool Herostars()//英雄升星系统
    {
        return true;
    }
    private bool Angerskills()//怒气技能
    {
        return true;
    }

    private bool Arena() //竞技场
    {
        return true;
    }
    private bool Herotrain()//英雄培养
    {
        return true;
    }

    private bool Bossraid()//Boss模块
    {
        return true;
    }
    private bool Weaponupgrades()//武器升级
    {
        return true;
    }
    private bool Mysteryshop()//神秘商店
    {
        return true;
    }

    private bool Trial()//试炼
    {
        return true;
    }
    #endregion

    /// <summary>
    /// 是否开启英雄升星指引 当开启返回true 当关闭返回false
    /// </summary>
    /// <returns></returns>
    public bool IsOpenHeroStar()
    {
        // Due only when the guide is unfinished, the target chapter has no stars yet, the
        // configured hero has enough shards for the next star and is below the max star level, and
        // the prerequisite chapter has stars. If the target chapter already has stars, the step is
        // saved as done and false is returned.
        bool isfinishedGuide = IsGuideStepFinished(GuideType.ShengXing);
        if (isfinishedGuide)
        {
            return false;
        }
        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int chapterid = RefGeneral.GetIntValue("GuideAddStarChallID");
        if (_chapterModel.GetChallengeStarData(chapterid) > 0)
        {
            SavePoint(GuideType.ShengXing);
            return false;
        }
        int heroid = RefGeneral.GetIntValue("GuideAddStarHeroID");
        int chapterAgainId = RefGeneral.GetIntValue("GuideAddStarPrChallID");
        bool isCanuseShard = false;
        bool isFinishedChapter = false;
      
        HeroModule.BoHeroInList hero;
        hero = HeroModule.BizHero.GetBoHeroInList(heroid);
        isCanuseShard = hero.shardCount.Value >= HeroModule.BizHero.GetUpgradeStarCost(hero.id)
                        && hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel");//可以升星
        
        isFinishedChapter = _chapterModel.GetChallengeStarData(chapterAgainId) > 0
            && _chapterModel.GetChallengeStarData(chapterid) == 0;
        return isCanuseShard && isFinishedChapter&&!isfinishedGuide;
    }

    public bool LookLastChapterCheckGuide()
    {
        // Computes the pending step without opening anything; when Update returns early, for
        // example while a guide is running, the result reflects the step pending from before.
        Update(true, true);
        return (nextFuncGuideStep == GuideType.None);
    }
}

/// <summary>
/// Routes one click on a guide target to the guide: it binds to a Button, UIEventListener or
/// EventTriggerListener found by path, and the first click runs the callback once, notifies
/// GameGuideManager and unbinds.
/// </summary>
public class GuideMaskCtrl : MonoBehaviour, IPointerClickHandler
{
    private Button button;
    private UIEventListener eventListener;
    private EventTriggerListener eventTrigger;
    private Action clickCallBack;
    /// <summary>
    /// Guards DoClick so the callback and the manager notice fire once; reset when a Button is
    /// bound or by SetButton's fallback path.
    /// </summary>
    private bool hasClicked = false;

    private void OnDestroy()
    {
        RemoveAction();
    }

    /// <summary>
    /// Called after the first click and on destroy; removing a handler that was never added does
    /// nothing.
    /// </summary>
    private void RemoveAction()
    {
        if (button != null)
        {
            button.onClick.RemoveListener(action);
        }
        if (eventListener != null)
        {
            eventListener.onClick -= action;
        }
        if (eventTrigger != null)
        {
            eventTrigger.onClick -= actionWithGo;
        }
    }

    public void SetClickCallBack(Action _clickCallBack)
    {
        clickCallBack = _clickCallBack;
    }

    /// <summary>
    /// With relativePath the path is resolved under this object; otherwise GameObject.Find searches
    /// the scene.
    /// </summary>
    public void SetUIEventListener(string buttonPath, bool relativePath = false)
    {
        if (!string.IsNullOrEmpty(buttonPath))
        {
            if (relativePath)
            {
                eventListener = UGUITool.GetChildControl<UIEventListener>(this.gameObject, buttonPath);
            }
            else
            {
                eventListener = GameObject.Find(buttonPath).GetComponent<UIEventListener>();
            }

            if (eventListener != null)
            {
                SetUIEventListener(eventListener);
            }
        }
    }

    public void SetEventTiggerListener(string buttonPath, bool relativePath = false)
    {
        if (!string.IsNullOrEmpty(buttonPath))
        {
            if (relativePath)
            {
                eventTrigger = UGUITool.GetChildControl<EventTriggerListener>(this.gameObject, buttonPath);
            }
            else
            {
                eventTrigger = GameObject.Find(buttonPath).GetComponent<EventTriggerListener>();
            }

            if (eventTrigger != null)
            {
                eventTrigger.onClick += actionWithGo;
            }
        }
    }

    /// <summary>
    /// Tries a Button first; if none, a UIEventListener, and only if that is not found an
    /// EventTriggerListener. An absolute path that finds nothing logs and binds nothing.
    /// </summary>
    public void SetButton(string buttonPath, bool relativePath = false)
    {
        if (!string.IsNullOrEmpty(buttonPath))
        {

            Button _button = null;
            if (relativePath)
            {
                _button = UGUITool.GetChildControl<Button>(this.gameObject, buttonPath);
            }
            else
            {
                GameObject obj = GameObject.Find(buttonPath);
                if (obj == null)
                {
                    CatDebugger.LogError(string.Format("找不到对象 {0}", buttonPath));
                    return;
                }
                _button = GameObject.Find(buttonPath).GetComponent<Button>();
            }

            if (_button != null)
            {
                Debug.Log("button.onClick.AddListener(action)");
                SetButton(_button);
            }
            else
            {
                SetUIEventListener(buttonPath, relativePath);
                if (eventListener == null)
                {
                    SetEventTiggerListener(buttonPath, relativePath);
                }
                hasClicked = false;
            }

        }
    }

    public void SetButton(Button _button)
    {
        button = _button;
        button.onClick.AddListener(action);
        hasClicked = false;
    }

    public void SetUIEventListener(UIEventListener _eventListener)
    {
        eventListener = _eventListener;
        eventListener.onClick += action;
    }

    /// <summary>
    /// Handler for Button and UIEventListener; it runs the click and unbinds, so later clicks on
    /// the control no longer reach the guide.
    /// </summary>
    private void action()
    {
        DoClick();
        RemoveAction();
    }

    /// <summary>
    /// Same as action for EventTriggerListener, whose delegate passes a GameObject that is not
    /// used.
    /// </summary>
    private void actionWithGo(GameObject go = null)
    {
        DoClick();
        RemoveAction();
    }

    /// <summary>
    /// The callback is cleared after running, so it runs at most once even if hasClicked is reset
    /// by a new binding.
    /// </summary>
    private void DoClick()
    {
        if (!hasClicked)
        {
            if (clickCallBack != null)
            {
                clickCallBack();
                clickCallBack = null;
            }

            Singleton<GameGuideManager>.Instance.OnClickEvent(null);
            hasClicked = true;
        }
    }

    /// <summary>
    /// Clicks on this object itself count only when no control is bound; otherwise the bound
    /// control's handler does it.
    /// </summary>
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (button != null || eventListener != null || eventTrigger != null)
        {
            return;
        }

        DoClick();
    }

    /// <summary>
    /// Fires each bound control's handler, which funnels into DoClick; the last step covers the
    /// case with no binding but a pending callback.
    /// </summary>
    public void AutoDoAction()
    {
        if (button != null)
        {
            button.onClick.Invoke();
        }
        if (eventListener != null)
        {
            eventListener.onClick();
        }
        if (eventTrigger != null)
        {
            eventTrigger.onClick(null);
        }
        if (clickCallBack != null)
        {
            DoClick();
        }
    }
}
