/*
 * Shows one guide entry with a title and a description text, and turns a click on it into
 * navigation or a reward claim. BindController caches the two texts and has to run before
 * SetGuideContent. SetGuideContent draws one of four modes and stores that mode; in Accurate mode
 * it also stores the completed flag. OnPointerClick later reads the stored mode and flag, so a
 * click acts on whatever was drawn last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestGuidePanel : MonoBehaviour, IPointerClickHandler
{
    private Text txtName;
    private Text txtDescription;


    /// <summary>
    /// Set only in Accurate mode. OnPointerClick reads it to choose between claiming the reward and
    /// going to the quest.
    /// </summary>
    private bool isCompleted;

    public enum GuildMode
    {
        Accurate,
        Daily,
        MainLine,
        Achievement
    }

    private GuildMode mode
    {
        set;
        get;
    }

    public void BindController()
    {
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_QuestName/Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Intro/Txt_Intro");
    }

    public void SetActive(  bool _isActive  )
    {
        gameObject.SetActive(_isActive);
    }

    public void SetGuideContent(  GuildMode _mode, int _id = 0, QuestProgress _progress = null   )
    {
        // Stops effects left on the two texts by an earlier completed draw, so redrawing into
        // another mode or state does not keep them playing.
        Singleton<SFXPlay>.Instance.Stop(txtName.gameObject);
        Singleton<SFXPlay>.Instance.Stop(txtDescription.gameObject);

        this.mode = _mode;
        switch (_mode)
        {
            case GuildMode.Accurate:
                // Only this branch reads _id and _progress, so Accurate mode needs a non-null
                // progress. The other modes show fixed localized text and ignore both arguments.
                isCompleted = _progress.IsCompleted();
                if (isCompleted)
                {
                    Singleton<SFXPlay>.Instance.PlayUIEffect(txtName.gameObject, "E_MainQuestIntro_1", 1f, true, WindowType.Normal, 0);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(txtDescription.gameObject, "E_MainQuestIntro_2", 1f, true, WindowType.Normal, 0);

                    DrawCompletedInfo(_id, _progress);
                }
                else
                {
                    DrawBaseInfo(_id, _progress);
                }
                break;
            case GuildMode.MainLine:
                txtName.text = GameMessage.GetLang("MainLineTitle");
                txtDescription.text = GameMessage.GetLang("MainLineDes");
                // Colors are reset to white because a completed Accurate draw leaves both texts
                // green, and the same panel can be drawn again in another mode.
                txtName.color = Color.white;
                txtDescription.color = Color.white;
                break;
            case GuildMode.Daily:
                txtName.text = GameMessage.GetLang("DailyGuideTitle");
                txtDescription.text = GameMessage.GetLang("DailyGuideDes");
                txtName.color = Color.white;
                txtDescription.color = Color.white;
                break;
            case GuildMode.Achievement:
                txtName.text = GameMessage.GetLang("AhGuideTitle");
                txtDescription.text = GameMessage.GetLang("AhGuideDes");
                txtName.color = Color.white;
                txtDescription.color = Color.white;
                break;
        }
    }

    private void DrawBaseInfo(  int _id, QuestProgress _progress  )
    {
        // Called only when the quest is not completed, so isCompleted is false here and the count
        // is wrapped in the red color string.
        txtName.text = RefQuest.GetQuestName(_id);
        string content = string.Empty;
        content = RefQuest.GetQuestDescription(_id);
        string colorString = isCompleted ? Constant.CatColorStringGreen : Constant.CatColorStringRed;
        // Clamps the shown count to the total, so a progress of 7 out of 5 reads as 5/5. The text
        // ends with the count between colorString and the closing color tag, then a slash and the
        // total.
        int current = Mathf.Min(_progress.Current, _progress.Total);
        txtDescription.text = StringUtil.StringBuild(content, " (", colorString, current, "</color>", "/", _progress.Total, ")");

        txtName.color = Color.white;
        txtDescription.color = Color.white;
    }

    private void DrawCompletedInfo(  int _id, QuestProgress _progress  )
    {
        txtName.text = RefQuest.GetQuestName(_id);
        // Replaces the quest description with the completed tip text and tints both texts green
        // instead of white.
        string content = GameMessage.GetLang("QuestCompletedTip");
        string colorString = isCompleted ? Constant.CatColorStringGreen : Constant.CatColorStringRed;
        int current = Mathf.Min(_progress.Current, _progress.Total);
        txtDescription.text = StringUtil.StringBuild(content, "(", colorString, current, "</color>", "/",  _progress.Total, ")");

        txtName.color = Constant.CatColorGreen;
        txtDescription.color = Constant.CatColorGreen;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored unless the current stage is a MainStage, even in modes that only call
        // QuicklySkipProcessor.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage == null)
        {
            return;
        }

        switch (mode)
        {
            case GuildMode.Accurate:
                if (isCompleted)
                {
                    mainStage.QMsgProcessor.GetGuideQuestAward(OnGetQuestAwardCallBack);
                }
                else
                {
                    // The quest to open comes from QMsgProcessor, not from the id that was passed
                    // to SetGuideContent.
                    int questId = mainStage.QMsgProcessor.GetQuestGuideId();
                    mainStage.QGuideProcessor.GotoQuest(questId);
                }
                break;
            case GuildMode.Daily:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            case GuildMode.Achievement:
                QuicklySkipProcessor.GotoAchievement();
                break;
            case GuildMode.MainLine:
                QuicklySkipProcessor.GotoMainLineQuest();
                break;
        }
    }

    private void OnGetQuestAwardCallBack(bool _ok)
    {
        if (_ok)
        {

        }
    }
}
