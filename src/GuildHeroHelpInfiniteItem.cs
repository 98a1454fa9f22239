/*
 * Draws one recyclable row of a guild hero shard help list: who asked, when, how many shards have
 * been donated against the required count, and how many shards the local player owns and needs for
 * an upgrade. InitInfo binds a MutualHelpHero record and subscribes the row to the Winbiz
 * RefreshDonateHeroShard event, so later donation updates can change this row's progress.
 * OnDestroy removes that subscription. When the scroll rect recycles the row, DoFirstToLast and
 * DoLastToFirst fetch the next or previous record and either rebind the row or hide it. The donate
 * button checks that the player owns shards, registers the record with the biz, then sends the
 * donation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 英雄碎片无限滚动控件
/// </summary>
public class GuildHeroHelpInfiniteItem : InfiniteItem 
{
    Text							txtSelf;							// 文本（自己赠送的英雄碎片）
    Text							txtOtherPlay;						// 文本（其他玩家赠送的英雄碎片）
    Text							txtTime;							// 文本（赠送碎片的时间）
    Button							btnGiving;							// 按钮（赠送英雄碎片）
    Text							txtNum;								// 文本（玩家拥有英雄碎片数量）
    Text							txtUpgradeNeed;						// 文本（升级英雄所需碎片数量）
    Slider							sliderShard;						// 滑动条（已获得的碎片/需求碎片）
    Text							txtShard;							// 文本（英雄碎片进度）
    HeroPortraitCtrlSimple			heroPortraitCtrlSimple;				// 英雄头像
    protected GuildMutualHelpScrollRect guildMutualHelpScrollRect;

    MutualHelpHero					heroinfo;							// 赠送英雄碎片信息
    float							recorderHeight;						// 记录 rect高度

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        txtSelf							= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Player/Txt_Self");
        txtOtherPlay					= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Player/Txt_OtherPlay");
        txtTime							= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Player/Txt_Time");
        btnGiving						= UGUITool.GetChildControl<Button>(gameObject,			"Go_Group/Go_Have/Btn_Giving");
        txtNum							= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Have/Go_Num/Txt_Num");
        txtUpgradeNeed					= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Have/Go_Num/Txt_UpgradeNeed");
        sliderShard						= UGUITool.GetChildControl<Slider>(gameObject,			"Go_Group/Go_Get/Slider_Shard");
        txtShard						= UGUITool.GetChildControl<Text>(gameObject,			"Go_Group/Go_Get/Slider_Shard/Txt_Shard");
        btnGiving.onClick.AddListener(btnGivingOn_Click);
        heroPortraitCtrlSimple			= UGUITool.GetChildControl<HeroPortraitCtrlSimple>(gameObject, "Go_Group/HeroHeadPortraitCtrlSimple");
        recorderHeight					= mRect.rect.height;
        // The cast gives null when the owning scroll rect is some other type, and every later
        // Winbiz() call depends on it being a GuildMutualHelpScrollRect.
        guildMutualHelpScrollRect       = scrollRect as GuildMutualHelpScrollRect;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The handler is removed only while the biz still exists.
        if (guildMutualHelpScrollRect.Winbiz() != null)
        {
            guildMutualHelpScrollRect.Winbiz().RefreshDonateHeroShard -= RefreshDonateHeroShard;
        }
        btnGiving.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 刷新英雄碎片赠送信息
    /// </summary>
    void RefreshDonateHeroShard(MutualHelpHero _info)
    {
        // A heroID of 0 marks an empty update, so the progress stays as it is.
        if (_info.heroID != 0)
        {
            // The event reaches every subscribed row, and only the row whose helpID matches takes
            // the new record. Example: completedonate 3 and shardNum 10 give a slider value of 0.3
            // and the text "3/10". The float cast prevents integer division, which would give 0.
            if (heroinfo.helpID == _info.helpID)
            {
                heroinfo = _info;
                int nRequest = RefGuildHeroesShard.GetRefData(heroinfo.heroID).shardNum; 
                sliderShard.value = (float)_info.completedonate / nRequest;
                txtShard.text = StringUtil.StringBuild(_info.completedonate, "/", nRequest);
            }
        }

        // This runs on every broadcast, matched or not, and uses the row's stored hero.
        txtNum.text = HeroModule.BizHero.GetBoHeroShardCount(heroinfo.heroID).ToString();
    }
    
    /// <summary>
    /// 赠送碎片按钮点击事件
    /// </summary>
    void btnGivingOn_Click()
    {
        // When the player has no shard of this hero, a tip is shown and nothing is sent.
        if (!guildMutualHelpScrollRect.Winbiz().IsHaveHeroShard(heroinfo.heroID))
        {
           GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail06"), 200.0f, 1f);
           return;
        }

        // GuildDonateHeroShard takes only a callback, so the target request must be set on the biz
        // first.
        guildMutualHelpScrollRect.Winbiz().SetCurMutualHelpHero(heroinfo);
        guildMutualHelpScrollRect.Winbiz().GuildDonateHeroShard(GuildDonateHeroShardCallBack);
    }
   
    /// <summary>
    /// 协助碎片成功
    /// </summary>
    void GuildDonateHeroShardCallBack(bool _isOK)
    {
       // A failed donation shows nothing here.
       if (_isOK)
       {
          GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpHeroShardSuccess"), 200.0f, 1f);
       }
    }

    /// <summary>
    /// 初始化 MutualHelpHero 信息
    /// </summary>
    public void InitInfo(MutualHelpHero _info) 
    {
        // Removing the handler before adding it keeps one subscription per row when the row is
        // rebound on recycle. Removing a handler that was never added does nothing.
        guildMutualHelpScrollRect.Winbiz().RefreshDonateHeroShard -= RefreshDonateHeroShard;
        guildMutualHelpScrollRect.Winbiz().RefreshDonateHeroShard += RefreshDonateHeroShard;

        heroinfo = _info;

        heroPortraitCtrlSimple.SetHeroIcon(_info.heroID);

        // 判断是否自己赠送的英雄碎片
        bool isSelf = _info.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value;
        // On the player's own request, the donate button and the other-player name are hidden and
        // the self label is shown.
        btnGiving.gameObject.SetActive(!isSelf);
        txtOtherPlay.gameObject.SetActive(!isSelf);
        txtSelf.gameObject.SetActive(isSelf);

        if (!isSelf)
        {
            txtOtherPlay.text = _info.name;
        }

        txtTime.text = TimeUtil.GetNormTimeFormat(_info.SetTime);

        // The required count comes from the reference table and is the same divisor used in
        // RefreshDonateHeroShard.
        int nRequest = RefGuildHeroesShard.GetRefData(_info.heroID).shardNum;
        txtShard.text = StringUtil.StringBuild(_info.completedonate, "/", nRequest);
        sliderShard.value = (float)_info.completedonate / nRequest;
        txtNum.text       = HeroModule.BizHero.GetBoHeroShardCount(_info.heroID).ToString();


        txtUpgradeNeed.text = HeroModule.BizHero.GetUpgradeStarCost(_info.heroID).ToString();
    }

    /// <summary>
    /// 从第一个滚动到最后一个则触发
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        MutualHelpHero info = guildMutualHelpScrollRect.GetNextItem();

        // A record with heroID 0 counts as empty and hides the row, instead of leaving stale data
        // visible.
        if (info.heroID != 0)
        {
            InitInfo(info);
            gameObject.SetActive(true);
        }
        else
        {
			gameObject.SetActive(false);
        }              
    }

    /// <summary>
    /// 从最后滚到第一个则触发
    /// </summary>
    public override void DoLastToFirst() 
    {
        base.DoLastToFirst();

        MutualHelpHero info = guildMutualHelpScrollRect.GetLastItem();

        if (info.heroID != 0)
        {
            InitInfo(info);
            gameObject.SetActive(true);
        }
        else
        {
			gameObject.SetActive(false);
        }              
    }
}
