/*
 * Introduces the current boss of a dungeon stage. OnPreOpen reads CurBoss from the DungeonStage
 * held by StageMgr and shows exactly one of two parts: a boss banner with name and title, or a
 * task-target line. Update keeps the banner's Animator on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BOSS出现界面
/// </summary>
[WindowAttribute(DataType = typeof(BaseBiz))]
public class BossShowWin : UIBaseWindow
{
    GameObject Go_BossShow;
    Text txtBossName;
    Text txtName;

    GameObject Go_TaskTarget;
    Text Txt_Describe;
    //战场镜头演出动画组件
    Animator bossshowaim;
    float time;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_BossShow = transform.Find("Go_BossShow").gameObject;//expand
        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossShow/Txt_BossName");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossShow/Txt_Name");

        Go_TaskTarget = transform.Find("Go_TaskTarget").gameObject;//hold defend
        Txt_Describe = UGUITool.GetChildControl<Text>(Go_TaskTarget, "Go_Name/Txt_Describe");

        //战场镜头演出动画组件
        bossshowaim = Go_BossShow.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        DungeonStage dungeonStage =  Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (null !=  dungeonStage.CurBoss)
        {
            //守卫模式拉护对话boss没有,show的isboss是boss的案子，而且教学模式一直走的这了
            Go_TaskTarget.SetActive(dungeonStage.CurBoss.ActorType != EActorType.Boss &&  
                !(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice) );
            // This condition is the exact complement of the one above. The banner shows for a Boss
            // actor or in a Novice dungeon, and the task target shows in every other case.
            Go_BossShow.SetActive(dungeonStage.CurBoss.ActorType == EActorType.Boss ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice);
            if (dungeonStage.CurBoss.ActorType == EActorType.Boss ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
            {
                this.txtBossName.text = GameMessage.GetLang(dungeonStage.CurBoss.Refdata.Name);
                this.txtName.text = GameMessage.GetLang(dungeonStage.CurBoss.Refdata.TitleKey);
            }
            else if (dungeonStage.StageData.completeType == CompleteType.InterceptMode)
            {
                this.Txt_Describe.text = string.Format( GameMessage.GetLang("InterceptTarget") , GameMessage.GetLang(dungeonStage.CurBoss.Refdata.Name));
            }
            else if (dungeonStage.StageData.completeType == CompleteType.ProtectMode)
            {
                this.Txt_Describe.text = string.Format(GameMessage.GetLang("BossShowTips"), GameMessage.GetLang(dungeonStage.CurBoss.Refdata.Name));
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Unscaled time lets the animation keep playing while Time.timeScale is slowed or zero;
        // the mode is set again on every frame.
        this.bossshowaim.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
}
