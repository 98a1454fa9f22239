/*
 * Floating battle window that shows a skill's name and description from the BattleSkillInfoWinBiz
 * it is opened with. OnInitGUI finds the panel and text controls once; OnPreOpen fills the texts,
 * and OnAfterOpen moves the panel to the biz's positionOffset.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战场中技能信息窗口
/// </summary>
public class BattleSkillInfoWin : UIBaseWindow
{
    Text txtSkillName;
    Text txtSkillDescript;

    Image imageSkillIcon;
    Image imageSkillFrame;
    Image imageSpecialSkillFrame;

    RectTransform Go_BattleSkillInfo;

    BattleSkillInfoWinBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_BattleSkillInfo = transform.Find("Go_BattleSkillInfo") as RectTransform;
        txtSkillName = UGUITool.GetChildControl<Text>(gameObject, "Go_BattleSkillInfo/Go_Layout/Go_SkillName/Txt_SkillName");
        txtSkillDescript = UGUITool.GetChildControl<Text>(gameObject, "Go_BattleSkillInfo/Go_Layout/Go_SkillInfo/Txt_Des");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        biz = windowBiz as BattleSkillInfoWinBiz;
        if (biz == null)
        {
            return;
        }

        txtSkillName.text = biz.SkillName;
        // The description is built from actor, skill id and level through HeroSkillTrainBiz rather
        // than taken from the biz's SkillDescript.
        txtSkillDescript.text = HeroSkillTrainBiz.MakeSkillDescription(biz.actorId, biz.SkillId, biz.skillLevel);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Placed after opening, using the biz cached in OnPreOpen.
        Go_BattleSkillInfo.anchoredPosition3D = biz.positionOffset;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}
