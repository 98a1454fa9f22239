/*
 * Shows the victory screen after a UGC battle: a bar filled by team experience against the
 * experience the current team level needs, the team level text, and one hero icon for each hero in
 * the UGC attacker team. OnInitGUI caches the child controls, OnPreOpen wires the quit button and
 * then calls RefreshUI, and OnPreClose removes the button listeners so a later open does not add
 * the handler twice. RefreshUI turns the team's hero ids into network hero records and hands them
 * to SetHeroInfo, which rebuilds the icon row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UGCBattleWinWin : UIBaseWindow
{
    public Button btnQuit;
    private Slider Pgb_Shards;
    private Text Txt_TeamLv;
    private Image Img_Star1;
    private Image Img_Star2;
    private Image Img_Star3;
    private GameObject GroupBox_Hero;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Pgb_Shards = UGUITool.GetChildControl<Slider>(gameObject, "Go_Info/Img_Info/Pgb_Shards");
        Txt_TeamLv = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Img_Info/Txt_TeamLv");
        Img_Star1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star1/Img_Star1");
        Img_Star2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star2/Img_Star2");
        Img_Star3 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star3/Img_Star3");

        GroupBox_Hero = transform.Find("Go_Info/GroupBox_Hero").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        btnQuit.onClick.AddListener(OnButtonQuitClicked);
        
        RefreshUI();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnQuit.onClick.RemoveAllListeners();
    }

    private void OnButtonQuitClicked()
    {        
        // Quitting is done by message only; the window itself does not close here.
        MsgSender.SendMsg(SendType.QuitStage);
    }

    private void RefreshUI()
    {
        // The float cast keeps the fraction: 150 exp against 300 needed for the current level
        // gives 0.5, where integer division would give 0.
        Pgb_Shards.value = (float)(CharacterMgr.Instance.Exp.Value) / (RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).PlayerExp);
        Txt_TeamLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), CharacterMgr.Instance.TeamLevel.Value.ToString());
        // The attacker team of the UGC dungeon type decides which heroes appear in the icon row.
        BattleTeamBiz battleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));

        List<NetClient.HeroInfo1> ugcHeroList = new List<NetClient.HeroInfo1>();
        for (int i = 0; i < battleTeamBiz.HeroList.Count; i++)
        {
            NetClient.HeroInfo1 ugcHero = new NetClient.HeroInfo1();
            // The casts narrow each value to the field sizes of the network record (ushort id,
            // uint exp, byte level), so the values must fit those sizes.
            ugcHero._hero_id = (ushort)battleTeamBiz.HeroList[i];
            // The hero lookup runs once for exp and again for level, with the same arguments both
            // times.
            ugcHero._exp = (uint)HeroModule.BizHero.GetBoHeroInList(battleTeamBiz.HeroList[i], true).exp.Value;
            ugcHero._level = (byte)HeroModule.BizHero.GetBoHeroInList(battleTeamBiz.HeroList[i],true).level.Value;
            ugcHeroList.Add(ugcHero);
        }
        SetHeroInfo(ugcHeroList);
    }

    private void SetHeroInfo(List<NetClient.HeroInfo1> _heroIDs)
    {
        // The child count is read once before the loop, and each pass takes the first child, so
        // icons left from an earlier open are cleared before new ones are built.
        for (int i = 0, imax = this.GroupBox_Hero.transform.childCount; i < imax; i++)
        {
            GameObject goHero = GroupBox_Hero.transform.GetChild(0).gameObject;
            goHero.Destroy();
        }

        for (int i = 0; i < _heroIDs.Count; i++)
        {
            // The prefab is loaded inside the loop, once per hero, and each copy comes from
            // Object.Instantiate.
            var go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_HeroIcon_BattleSettlement");
            var ins = Object.Instantiate(go) as GameObject;

            ins.SetActive(true);
            var control = ins.AddMissingComponent<Img_HeroIconControl>();
            // The icon control is added if the prefab lacks it, then filled from this hero's
            // record.
            control.Init(_heroIDs[i],false);

            // SetParent keeps the world transform, so scale and z are reset afterwards to sit flat
            // in the row.
            ins.transform.SetParent(this.GroupBox_Hero.transform);
            ins.transform.localScale = new Vector3(1f, 1f, 1f);
            ins.transform.localPosition = new Vector3(ins.transform.localPosition.x, ins.transform.localPosition.y, 0);
        }
    }
}
