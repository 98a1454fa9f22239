/*
 * Shows one shared guide dialog. The static OpenFuncGuideMsgBox creates the prefab instance once,
 * moves it to the guide layer, attaches this component and caches its dialog and text. It then
 * parents the box to the 3D or 2D guide canvas and calls OnOpen, which stretches the box, places
 * the dialog, sets the text and starts the guide step. CloseFunGuideMsgBox calls OnClose, which
 * stops the step, hides the object for reuse and requests rewards when rewardsID is not -1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// 功能指引提示框
/// 指引的热点按钮功能需要实现两步：
/// 一：在功能指引表中增加功能指引条目;
/// 二：增加击中事件，事件中调用FuncGuideMessageBox类的静态函数OpenFuncGuideMsgBox( GuideInfo _guideInfo )开启功能指引或调用静态函数——CloseFunGuideMsgBox关闭功能指引
/// </summary>
public class FuncGuideMessageBox : MonoBehaviour
{
    /// <summary>
    /// These are static, so all callers share one box, and it is reused on every later opening.
    /// </summary>
    static private FuncGuideMessageBox box;

    static private GameObject goBox;

    GuideInfo info = default(GuideInfo);

    #region 缓存对象

    private RectTransform rectTrans;

    private RectTransform rectDialog;

    private Text Txt_Content;

    private UIWindowInfo winInfo;

    #endregion

    private static string prefabName = "Win_NewbieGuide";

    //---------------------------------------------------------------------
    void Awake()
    {
        // Awake runs when AddComponent attaches this to an active object, so these caches are set
        // before the static opener assigns rectDialog and Txt_Content.
        rectTrans = GetComponent<RectTransform>();
        winInfo = GetComponent<UIWindowInfo>();
    }

    void Start()
    {

    }

    public void OnOpen(GuideInfo _info)
    {
        //打开UI时显示
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        //设置 锚点 偏移 缩放等参数
        rectTrans.anchorMin = new Vector2(0f, 0f);
        // Anchors from (0,0) to (1,1) with a zero sizeDelta stretch the box over its parent;
        // position and scale are then restored from UIWindowInfo.
        rectTrans.anchorMax = new Vector2(1f, 1f);
        rectTrans.anchoredPosition = new Vector2(0f, 0f);
        rectTrans.sizeDelta = new Vector2(0f, 0f);
        rectTrans.localPosition = winInfo.originalPosition;
        rectTrans.localRotation = Quaternion.identity;
        rectTrans.localScale = winInfo.originalScale;

        info = _info;
        // The dialog offset and the text key come from the GuideInfo; the info is kept so OnClose
        // can stop the same step.
        rectDialog.anchoredPosition = info.DialogOffset;
        Txt_Content.text = GameMessage.GetLang(info.Content);
        Singleton<NewGuideMgr>.Instance.StartGuideStep(_info, gameObject);




    }

    public void OnClose()
    {

        Singleton<NewGuideMgr>.Instance.StopGuideStep(info);

        //隐藏UI而不是关闭，并保存UI从打开后到关闭时的状态
        gameObject.SetActive(false);
        // A rewardsID of -1 means the step has no reward.
        if (info.rewardsID != -1)//新手指导奖励
        {
            Singleton<GameGuideManager>.Instance.RequireGuideRewards(info.rewardsID, RequireGuideRewardsCallBack);
        }

    }

    private void RequireGuideRewardsCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // On success the items from GameGuideManager.ItemBatch (heroes, equipment and items)
            // open AwardReceiveWin.
            NetClient.GainItemBatch _itemBatch = Singleton<GameGuideManager>.Instance.ItemBatch;
            AwardReceiveBiz biz = new AwardReceiveBiz(_itemBatch._hero_set, _itemBatch._equip_set, _itemBatch._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);
        }
    }

    #region 界面功能回调
    void BtnSkip_OnClick()
    {
        //关闭新手指导
        Singleton<GameGuideManager>.Instance.CloseGuide(false);
    }

    #endregion
    #region 静态函数

    private static void ChangeChildGameObjectLayer(GameObject _gameObject, int _layer)
    {
        // The method recurses depth-first, giving the object and all its descendants the same
        // layer; a null object returns at once.
        if (_gameObject == null)
            return;
        _gameObject.layer = _layer;
        int _childCount = _gameObject.transform.childCount;
        for (int i = 0; i < _childCount; ++i)
        {
            ChangeChildGameObjectLayer(_gameObject.transform.GetChild(i).gameObject, _layer);
        }
    }

    /// <summary>
    /// 打开功能指导窗体
    /// </summary>
    /// <param name="_guideInfo"></param>
    public static void OpenFuncGuideMsgBox(GuideInfo _guideInfo)
    {

        if (goBox == null)
        {
            // Runs only while goBox is null; if the prefab fails to load, the error is logged and
            // nothing opens.
            GameObject _prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName, false, true);
            if (_prefab == null)
            {
                //已产生的错误不要再进行后面的函数调用了
                CatDebugger.LogError($"无法获得功能指引提示{prefabName}预制体！");
                return;
            }
            goBox = UnityEngine.Object.Instantiate(_prefab) as GameObject;
            ChangeChildGameObjectLayer(goBox, Layer.GameGuideLayer);
            box = goBox.AddComponent<FuncGuideMessageBox>();

            box.rectDialog = UGUITool.GetChildControl<RectTransform>(goBox, "Go_NewbieGuide");
            box.Txt_Content = UGUITool.GetChildControl<Text>(goBox, "Go_NewbieGuide/Go_Guide/Txt_Content");
        }

        //根据指引配置决定是在2D还是3D对象上
        if (_guideInfo.ClickTargetType == NewGuideClickType.ThreeDUI)
        {
            // On later calls the cached box moves between the 3D and 2D guide canvases to match
            // the guide's click target type.
            goBox.transform.SetParent(SingletonMonoBehaviour<UIRootThreeD>.Instance.GuideCanvas.transform);
        }
        else
        {
            goBox.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
        }


        Singleton<NewGuideMgr>.Instance.RespondSwitch(false);

        box.OnOpen(_guideInfo);

    }
    /// <summary>
    /// 关闭功能指导窗体
    /// </summary>
    public static void CloseFunGuideMsgBox()
    {
        // Before the first opening box is null, so closing does nothing.
        if (box != null)
            box.OnClose();
    }
    #endregion
}
