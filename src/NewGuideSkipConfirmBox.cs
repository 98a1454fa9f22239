/*
 * Shows a modal box that asks whether to skip the new-player guide. OpenSkipMsgBox loads and
 * instantiates the prefab on first use and keeps it in the static goBox. It then attaches this
 * component, parents the box under the guide canvas, opens it, pauses game time and sets opening.
 * Awake finds the child controls by path, wires the two buttons and fills the texts from language
 * entries; SetContent and SetAction can then override the texts and callbacks. Either button runs
 * its callback and destroys the box. OnDestroy then restores the saved time scale, turns off the
 * guide UI camera and clears opening.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导跳过确认框
/// </summary>
public class NewGuideSkipConfirmBox : MonoBehaviour
{
    private Button btnEnsure;
    private Button btnCancel;
    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;
    private Text txtWaring;
    // 确认按钮委托
    private System.Action ensureEvent = null;
    // 取消按钮委托
    private System.Action cancelEvent = null;
    private RectTransform rectTrans;

    /// <summary>
    /// 信息弹板显示
    /// </summary>
    public NewGuideSkipConfirmBox()
    {
    }

    // 资源名,注意prefab的实际定义,影响是否销毁UI
    static string prefabName = "NewGuideSkipConfirmBox";

    // 父节点
    private static GameObject goBox;
    private float backupTimeScale = 1.0f;
    /// <summary>
    /// Set to true by OpenSkipMsgBox and cleared in OnDestroy when the box is removed.
    /// </summary>
    public static bool opening = false;

    void Awake()
    {
        rectTrans = this.GetComponent<RectTransform>();
        // Each path is relative to the prefab root and must match the prefab's child hierarchy.
        btnCancel = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnEnsure = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MessageBox/Txt_Content");
        txtWaring = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MessageBox/Txt_Warning");

        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);

        // This value is saved before OpenSkipMsgBox sets the scale to 0, whether Awake runs at
        // AddComponent or later at Open's SetActive. That way OnDestroy restores the value from
        // before the pause.
        backupTimeScale = CatGame.CurrentTimeScale;

        string content = RefLanguage.GetLanguage("GuideSkipAll").Content;
        this.txtContent.text = content;

        content = RefLanguage.GetLanguage("GuideSkipWarning").Content;
        this.txtWaring.text = content;

        string determine = RefLanguage.GetLanguage("Confirm").Content;
        this.txtEnsure.text = determine;

        string cancelMsg = RefLanguage.GetLanguage("Cancel").Content;
        this.txtCancel.text = cancelMsg;

        string title = RefLanguage.GetLanguage("GuideSkipTitle").Content;
        this.txtTitle.text = title;
    }

    void OnDestroy()
    {
        CatGame.CurrentTimeScale = backupTimeScale;
        CameraManager.NewGuideUICamera.enabled = false;
        opening = false;
    }

    /// <summary>
    /// 初始化信息框的控件内容
    /// </summary>
    /// <param name="_content"></param>
    /// <param name="_ensure"></param>
    /// <param name="_cancel"></param>
    public void SetContent(string _content, string _ensure, string _cancel)
    {
        // A null or empty argument keeps the language text that Awake set.
        if (!string.IsNullOrEmpty(_content))
        {
            this.txtContent.text = _content;
        }
        if (!string.IsNullOrEmpty(_ensure))
        {
            this.txtEnsure.text = _ensure;
        }
        if (!string.IsNullOrEmpty(_cancel))
        {
            this.txtCancel.text = _cancel;
        }
    }

    public void SetAction(System.Action _ensureEvent, System.Action _cancelEvent)
    {
        // Both buttons are shown on every call. A null callback leaves the earlier callback in
        // place rather than clearing it.
        this.btnEnsure.gameObject.SetActive(true);
        if (_ensureEvent != null)
        {
            this.ensureEvent = _ensureEvent;
        }
        this.btnCancel.gameObject.SetActive(true);
        if (_cancelEvent != null)
        {
            this.cancelEvent = _cancelEvent;
        }
    }

    public void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // Stretches the box over its whole parent with no offset and resets the local transform.
        // This undoes the local offsets that SetParent gave it while keeping its world position.
        rectTrans.anchorMin = new Vector2(0, 0);
        rectTrans.anchorMax = new Vector2(1, 1);
        rectTrans.anchoredPosition = new Vector2(0.0f, 0.0f);
        rectTrans.sizeDelta = new Vector2(0.0f, 0.0f);
        rectTrans.localPosition = Vector3.zero;
        rectTrans.localRotation = Quaternion.identity;
        rectTrans.localScale = Vector3.one;
        CameraManager.NewGuideUICamera.enabled = true;
    }

    public static NewGuideSkipConfirmBox OpenSkipMsgBox()
    {
        NewGuideSkipConfirmBox comp = null;
        // In Unity a destroyed box compares equal to null, so after a button closes it the next
        // call builds a new one.
        if (goBox == null)
        {
            GameObject go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName,false,true);

            if (go == null)
            {
                CatDebugger.LogError(string.Format("无法获得功能指引提示{0}预制体！", prefabName));
                return null;
            }

            goBox = GameObject.Instantiate(go) as GameObject;

            //由于功能指引被关闭不能使用，但提示还是需要的，所以新手关引导提示渲染的图层改成游戏指引图层
            Stage curStage =  Singleton<StageMgr>.Instance.Stage;
            // In a NoviceStage the prefab keeps its own layers; in any other stage the whole
            // hierarchy moves to GameGuideLayer.
            if (curStage is NoviceStage)
            {

            }
            else
            {
                ChangeChildGameObjectLayer(goBox, Layer.GameGuideLayer);
            }
            comp = goBox.AddComponent<NewGuideSkipConfirmBox>();
            goBox.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
        }
        else
        {
            comp = goBox.GetComponent<NewGuideSkipConfirmBox>();
        }

        comp.Open();

        opening = true;
        // Game time stays paused while the box is open, and OnDestroy restores it.
        CatGame.CurrentTimeScale = 0.0f;

        return comp;
    }

    static void ChangeChildGameObjectLayer(GameObject _gameObject, int _layer)
    {
        if (_gameObject == null) return;

        //设置自当前游戏物体及其子游戏物体的层级; 
        _gameObject.layer = _layer;
        int length = _gameObject.transform.childCount;

        // The method recurses into each child in turn, so every descendant gets the layer, not
        // only direct children.
        for (int i = 0; i < length; i++)
        {
            ChangeChildGameObjectLayer(_gameObject.transform.GetChild(i).gameObject, _layer);
        }
    }

    private void OnBtnEnsure_OnClick()
    {
        if (this.ensureEvent != null)
        {
            this.ensureEvent();
        }
        // Destroying the GameObject triggers OnDestroy, which restores the time scale and clears
        // opening.
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void OnBtnCancel_OnClick()
    {
        if (this.cancelEvent != null)
        {
            cancelEvent();
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

}
