/*
 * Shows each pending achievement for two seconds, one after another. The biz supplies the next id,
 * and the coroutine fills the name, points and icon from the quest data, waits, reports that id as
 * shown, then asks the biz again. An id of 0 ends the loop and closes the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新成就达成展示：依次展示等待展示的成就，展示完记录到服务器，全部展示完关闭
/// </summary>
public class AchievementShowWin : UIBaseWindow
{
    private Text txtName;
    private Text txtPoint;
    private Image imgIcon;

    private AchievementShowBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_AchievementShow/Txt_Name");
        txtPoint = UGUITool.GetChildControl<Text>(gameObject, "Go_AchievementShow/Txt_Num");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_AchievementShow/Img_Icon");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as AchievementShowBiz;
        // The coroutine starts right after the cast, so windowBiz must be an AchievementShowBiz;
        // with any other type biz is null and the first GetAchievementShowId call throws.
        StartCoroutine(Co_Show());
    }

    /// <summary>
    /// 每个成就展示2秒
    /// </summary>
    private IEnumerator Co_Show()
    {
        int id = biz.GetAchievementShowId();
        while (id != 0)
        {
            RefQuest refQuest = RefQuest.GetRefData(id);
            txtName.text = RefQuest.GetQuestName(id);
            txtPoint.text = refQuest.achievementPoint.ToString();
            RefIcon.SetSprite(imgIcon, refQuest.questIcon);
            yield return new WaitForSeconds(2f);
            biz.ProcessAchievementShowComplete(id);
            id = biz.GetAchievementShowId();
        }
        Singleton<UIWindowController>.Instance.CloseWindow("AchievementShowWin");
    }
}
