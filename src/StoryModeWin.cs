/*
 * Plays the dialogue lines listed in the StoryWinBiz one at a time. AddSubscribe resets the index
 * to 0 and shows the first line, each click anywhere on the window advances, and a click past the
 * last line or the skip button closes. Each line shows only the left or the right bubble, chosen
 * by the line's position field. Closing while the main stage is on the chapter map reopens the map
 * and main windows.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 剧情对话窗口：按顺序播放剧情对话，角色在左侧或右侧的对话框说话，点击播放下一句，播完或跳过后关闭；
/// 章节地图上的关卡剧情关闭后回到章节地图
/// </summary>
public class StoryModeWin : UIBaseWindow, IPointerClickHandler
{
    private DialogData leftDialog;
    private DialogData rightDialog;
    private Button btnSkip;

    private StoryWinBiz biz;
    private int index;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        leftDialog = new DialogData(transform.Find("Go_Dialog/Go_Left").gameObject);
        rightDialog = new DialogData(transform.Find("Go_Dialog/Go_Right").gameObject);
        btnSkip = UGUITool.GetChildControl<Button>(gameObject, "Btn_Skip");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as StoryWinBiz;
        index = 0;
        // Requires a non-empty ChapterList; an empty list makes ShowDialogue index out of range.
        ShowDialogue();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnSkip.onClick.AddListener(Close);
    }

    protected override void OnPreClose()
    {
        btnSkip.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    /// <summary>
    /// 点击播放下一句，最后一句之后关闭
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        index++;
        // Example: with 3 lines, the first two clicks move the index to 1 and 2 and show those
        // lines; the third click makes it 3 and closes.
        if (index < biz.ChapterList.Count)
        {
            ShowDialogue();
        }
        else
        {
            Close();
        }
    }

    private void ShowDialogue()
    {
        RefStoryMode line = RefStoryMode.GetRefData(biz.ChapterList[index]);
        // 0 左侧，1 右侧
        DialogData dialog = line.PosLeftorRight == 0 ? leftDialog : rightDialog;
        leftDialog.ActorDialogMeg.SetActive(line.PosLeftorRight == 0);
        rightDialog.ActorDialogMeg.SetActive(line.PosLeftorRight != 0);
        dialog.Txt_ActorName.text = GameMessage.GetLang(RefActor.GetRefData(line.ActorID).Name);
        dialog.Txt_Dialog.text = GameMessage.GetLang(line.LanguageKeys);
    }

    private void Close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StoryModeWin", true);
        // 关卡剧情播完回到章节地图
        if (Singleton<StageMgr>.Instance.Stage is MainStage && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        }
    }
}
