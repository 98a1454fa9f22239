/*
 * Fills one recycled row of a quest list from a quest id and handles that row's go and reward
 * buttons. Awake caches child widgets by path, Init stores the QuestBiz and the owning
 * QuestScrollRect, and SetContent then reads progress and table data to draw the row. When the
 * scroll view moves a row from one end of the list to the other, DoFirstToLast or DoLastToFirst
 * asks QuestScrollRect for the new id and redraws the row. A successful reward claim reloads the
 * whole list for the quest's type.
 */
using UnityEngine;
using UnityEngine.UI;

//===================================================
//备    注： 任务 滚动列表 面板
//===================================================
public class QuestInfiniteItem : InfiniteItem
{
    //名字,描述,是否完成,进度
    private Text txtName;
    private Text txtDescription;
    private Text txtComplete;
    private Text txtProgress;

    //图标
    private Image imgIcon;

    //奖励
    private GameObject goReward01;
    private Image imgRewardIcon01;
    private Image imgRewardBg01;
    private Image imgRewardFrame01;
    private Text txtRewardNum01;

    private GameObject goReward02;
    private Image imgRewardIcon02;
    private Image imgRewardBg02;
    private Image imgRewardFrame02;
    private Text txtRewardNum02;

    //活跃度
    private GameObject goLiveness;
    private Text txtLiveness;

    //操作按钮
    private Button btnGoto;
    private Button btnAward;

    /// <summary>
    /// Id currently shown. The button handlers and the award callback read it when they run, not
    /// when their listener was added.
    /// </summary>
    public int questId;
    private QuestScrollRect questScrollRect;
    private QuestBiz biz;

    /// <summary>
    /// Must run after Awake and before SetContent, since SetContent reads biz. The cast throws if
    /// the base scrollRect is not a QuestScrollRect.
    /// </summary>
    public void Init(QuestBiz _biz)
    {
        biz = _biz;
        questScrollRect = (QuestScrollRect)scrollRect;
    }

    public void SetContent( int _id )
    {
        questId = _id;
        QuestProgress progress  = biz.GetQuestProgress(questId);
        RefQuest data = RefQuest.GetRefData(questId);

        txtName.text = RefQuest.GetQuestName(_id);
        txtDescription.text = RefQuest.GetQuestDescription(_id);
        
        // Activity points are shown only for daily quests.
        if (data.questType == QuestType.daily )
        {
            goLiveness.gameObject.SetActive(true);
            txtLiveness.text = data.vitality.ToString();
        }
        else
        {
            goLiveness.gameObject.SetActive(false);
        }

        RefIcon.SetSprite(imgIcon, data.questIcon);

        // Completion here is Current >= Total, so 5/5 and 6/5 both count as complete. A complete
        // row shows the complete label and the reward button and hides the progress text and the
        // go button.
        bool isComplete = progress.Current >= progress.Total;
        txtComplete.gameObject.SetActive(isComplete);
        txtProgress.gameObject.SetActive(!isComplete);

        // goBtnHide keeps the go button hidden even for an incomplete quest.
        if (data.goBtnHide)
        {
            btnGoto.gameObject.SetActive(false);
        }
        else
        {
            btnGoto.gameObject.SetActive(!isComplete);
        }
        btnAward.gameObject.SetActive(isComplete);

        if (!isComplete)
        {
            txtProgress.text = StringUtil.StringBuild(progress.Current, "/", progress.Total); 
        }
        // The first reward is always drawn, so each quest needs at least one entry in rewardId and
        // rewardNum.
        RefUniformItem itemData = RefUniformItem.GetRefdata(data.rewardId[0]);
        RefIcon.SetSprite(imgRewardIcon01, itemData.Icon);
        // Background and frame sprites are picked by quality, e.g. quality 3 gives
        // equipQualityBG_3 and equipQualityFrame_3.
        RefIcon.SetSprite(imgRewardBg01, StringUtil.StringBuild("equipQualityBG_", itemData.Quality));
        RefIcon.SetSprite(imgRewardFrame01, StringUtil.StringBuild("equipQualityFrame_", itemData.Quality));
        txtRewardNum01.text = data.rewardNum[0].ToString();

        // The second slot is shown only when there are two or more rewards. Entries after the
        // second are not drawn.
        if (data.rewardId.Count > 1)
        {
            goReward02.SetActive(true);
            txtRewardNum02.gameObject.SetActive(true);
            itemData = RefUniformItem.GetRefdata(data.rewardId[1]);
            RefIcon.SetSprite(imgRewardIcon02, itemData.Icon);
            RefIcon.SetSprite(imgRewardBg02, StringUtil.StringBuild("equipQualityBG_", itemData.Quality));
            RefIcon.SetSprite(imgRewardFrame02, StringUtil.StringBuild("equipQualityFrame_", itemData.Quality));
            txtRewardNum02.text = data.rewardNum[1].ToString();
        }
        else
        {
            goReward02.SetActive(false);
            txtRewardNum02.gameObject.SetActive(false);
        }
		
		// Rows are reused, so clearing first leaves one listener per button. Adding without
		// clearing would stack another listener on every redraw, and one click would then run the
		// handler several times. RemoveAllListeners clears only listeners added from code.
		RemoveButtonListener();
        AddButtonListener();
    }

    protected override void Awake()
    {
        base.Awake();
        
        // Child paths must match the prefab layout. transform.Find returns null on a mismatch, and
        // the .gameObject access then throws.
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Name/Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Description/Txt_Description");
        txtComplete = UGUITool.GetChildControl<Text>(gameObject, "Txt_Complete");
        txtProgress = UGUITool.GetChildControl<Text>(gameObject, "Txt_Times");

        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");

        goReward01 = transform.Find("Go_ItemList/Go_Icon0").gameObject;
        imgRewardIcon01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_Icon");
        imgRewardBg01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_BG");
        imgRewardFrame01 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon0/Img_Frame");
        txtRewardNum01 = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemList/Txt_Num0");

        goReward02 = transform.Find("Go_ItemList/Go_Icon1").gameObject;
        imgRewardIcon02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_Icon");
        imgRewardBg02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_BG");
        imgRewardFrame02 = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Icon1/Img_Frame");
        txtRewardNum02 = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemList/Txt_Num1");


        goLiveness = transform.Find("Go_ItemList/Go_ActivityPoint").gameObject;
        txtLiveness = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemList/Go_ActivityPoint/Txt_Num1");

        btnGoto = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        btnAward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");
    }

    public void AddButtonListener()
    {
        btnAward.onClick.AddListener(BtnAward_OnClick);
        btnGoto.onClick.AddListener(BtnGoto_OnClick);
    }

    public void RemoveButtonListener()
    {
        btnAward.onClick.RemoveAllListeners();
        btnGoto.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Called when the base moves this row from the first position to the last; the row then shows
    /// the id from GetNext.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        SetContent(questScrollRect.GetNext());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        SetContent(questScrollRect.GetLast());
    }

    private void BtnGoto_OnClick()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(mainStage != null && mainStage.QGuideProcessor != null)
        {
            mainStage.QGuideProcessor.GotoQuest(questId);
        }      
    }

    private void BtnAward_OnClick()
    {
        // The backpack check runs before the completion check, so a full backpack blocks the claim
        // even for a completed quest.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        if (!biz.GetQuestProgress(questId).IsCompleted())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("QuestNotCompleted"), 200f, 1f);
        }
        else
        {
            // The id at request time decides which reward is claimed. The callback reads questId
            // again to find the quest type.
            biz.GetQuestReward(questId, AwardCallBack);
        }
    }

    private void AwardCallBack( bool _isOk)
    {
        if (_isOk)
        {
            RefQuest refData = RefQuest.GetRefData(questId);
            // Only main-line and daily quests reload the list; other types leave it as it is.
            switch (refData.questType)
            {
                case QuestType.mainLine:
                    questScrollRect.RefreshContent(biz, biz.GetMainLineQuestList());              
                    break;
                case QuestType.daily:
                    questScrollRect.RefreshContent(biz, biz.GetDailyQuestList());
                    break;
            }  
        }
    }
}
