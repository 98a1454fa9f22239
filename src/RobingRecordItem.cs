/*
 * Fills one robbery record row with the round number, the gold, a reward shard icon (or a failure
 * icon) and a got or not-got label. As a row recycled by RobingScrollView, it takes its next
 * record from GetNextItem or GetLastItem when it wraps around, and hides itself when there is
 * none.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;
public class RobingRecordItem : RobingInfiniteItem
{
    private Text robingIndexText;
    private Text rewardNameText;
    private Text goldText;
    private Text notGetText;
    private Text getText;
    private Image icon;
    private Image unicon;
    private Image imgFrame;


    protected override void Awake()
    {
        base.Awake();
        robingIndexText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Round/Txt_Times");
        goldText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Gold/Txt_Num");
        rewardNameText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_RewardName/Txt_Name");
        notGetText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_RewardName/Txt_NotGet");
        getText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_RewardName/Txt_Get");
        var iconObj = transform.Find("Go_RewardShard").gameObject;
        icon = UGUITool.GetChildControl<Image>(iconObj.gameObject, "Img_Icon");
        unicon = UGUITool.GetChildControl<Image>(iconObj.gameObject, "Img_Failure");
        imgFrame = UGUITool.GetChildControl<Image>(iconObj.gameObject, "Img_Frame");
    }

    public void InitRecord(RobingRecordModel.RobingRecordItemModel itemModel)
    {
        this.robingIndexText.text = itemModel.GetIndex.ToString();
        this.goldText.text = itemModel.GetRobReward.ToString();

        // Only the first entry of the reward batch is shown. Its frame sprite name is built from
        // quality for Normal and Shard frames, and any other frame type keeps the sprite already
        // on the frame image.
        if (itemModel.GetGainItemBatch._item_set.Count > 0)
        {
            var refuniform = RefUniformItem.GetRefdata(itemModel.GetGainItemBatch._item_set[0]._item_id);
            RefIcon.SetSprite(icon, refuniform.Icon);
            icon.gameObject.SetActive(true);
            imgFrame.gameObject.SetActive(true);
            unicon.gameObject.SetActive(false);
            switch ((ItemFrameType)refuniform.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", refuniform.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", refuniform.Quality));
                    break;
            }
        }
        else
        {
            unicon.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            imgFrame.gameObject.SetActive(false);
        }
        SetRewardText(itemModel);
    }

    private void SetRewardText(RobingRecordModel.RobingRecordItemModel itemModel)
    {
        // On failure, only the not-got label is shown and the name lookup is skipped.
        if (!itemModel.GetRobSuccess)
        {
            notGetText.gameObject.SetActive(true);
            getText.gameObject.SetActive(false);
            rewardNameText.gameObject.SetActive(false);
            return;
        }
        notGetText.gameObject.SetActive(false);
        getText.gameObject.SetActive(true);
        rewardNameText.gameObject.SetActive(true);
        // The reward name comes from GetFragmentId, not from the item shown as the icon, and is
        // coloured by indexing QualityColor with its quality.
        var refdata = RefUniformItem.GetRefdata(itemModel.GetFragmentId);
        rewardNameText.text = GameMessage.GetLang(refdata.Name);
        rewardNameText.color = Constant.QualityColor[refdata.Quality];
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // Each wrap consumes one record from the scroll view's rear window. null means the data is
        // used up, so the row hides.
        var model = scrollView.GetNextItem();
        if (model == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            InitRecord(model);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // The reverse wrap takes one record back from the front window, and the row hides when
        // none remain.
        var model = scrollView.GetLastItem();
        if (model == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            InitRecord(model);
        }
    }
}
