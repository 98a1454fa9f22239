/*
 * Binds one chapter's row on the star reward window. Init must be called with the chapter info and
 * the owning window before any click. Each chest button gets a single listener for its chapter
 * type, and old listeners are cleared first so a repeated Init does not stack handlers. A click
 * claims the reward through the window when that type is passed and not yet claimed; otherwise it
 * shows the configured rewards for that type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chapter's entry on the star reward window: its name and its normal and elite chests. A chest
/// of a passed chapter not yet claimed is claimed on click; any other chest shows its rewards.
/// </summary>
public class StageStarRewardCtr : MonoBehaviour
{
    private ChapterGetRewardInfo info;
    private StageStarRewardWin window;
    private Button btnNormal;
    private Button btnElite;

    public void Init(ChapterGetRewardInfo _info, StageStarRewardWin _window)
    {
        info = _info;
        window = _window;
        Text txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        RefChapter refChapter = RefChapter.GetRefData(info.chapterId);
        // The name keeps its existing text when the text node or the chapter row is missing.
        if (txtName != null && refChapter != null)
        {
            txtName.text = refChapter.Name;
        }
        btnNormal = UGUITool.GetChildControl<Button>(gameObject, "Btn_Normal");
        btnElite = UGUITool.GetChildControl<Button>(gameObject, "Btn_Elite");
        btnNormal.onClick.RemoveAllListeners();
        btnNormal.onClick.AddListener(() => OnChestClick(ChapterLevelType.Normal));
        btnElite.onClick.RemoveAllListeners();
        btnElite.onClick.AddListener(() => OnChestClick(ChapterLevelType.Elite));
    }

    private void OnChestClick(ChapterLevelType _type)
    {
        ChapterModel model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (model.ChapterIsPass(info.chapterId, _type) && !model.IsGetChapterReward(info.chapterId, _type))
        {
            // The callback ignores the result, and the row itself is not refreshed here.
            window.SendGetChapterReward(info.chapterId, _type, _ok => { });
            return;
        }
        RefchallengeChapterStarReward reward = RefchallengeChapterStarReward.GetRefData(info.chapterId);
        // With no star reward row for the chapter, a non-claiming click does nothing.
        if (reward != null)
        {
            if (_type == ChapterLevelType.Normal)
            {
                window.ShowChapterChestReward(reward.normalReward, reward.normalRewardNum);
            }
            else
            {
                window.ShowChapterChestReward(reward.EliteReward, reward.EliteRewardNum);
            }
        }
    }
}
