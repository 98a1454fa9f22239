/*
 * Wraps one clickable hero cell: its button, portrait, shard slider and text, all found under the
 * given GameObject. SetItem stores the hero's id and shows the shards owned against the amount the
 * star table requires. A click sends a shard help request for that id through IGuildMutualHelp. On
 * success it refreshes the help lists through the scroll rect's biz and closes the hero selection
 * window. ReplyInfo detaches the click listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static HeroModule;

/// <summary>
/// 英雄点击选择框
/// </summary>
public class GuildHeroSelect 
{
    public  int heroID;
    
    public  GameObject goGroup;
    public  Button     btngoGroup;

    public  HeroPortraitCtrl heroPortraitCtrl;
    public  Slider     sliderShard;
    public  Text       txtShard;

    public GuildHeroSelecScrollRect guildHeroSelecScrollRect;
       
    public GuildHeroSelect(GameObject _parent, GuildHeroSelecScrollRect _guildHeroSelecScrollRect)
    {
        goGroup    = _parent;
        guildHeroSelecScrollRect = _guildHeroSelecScrollRect;
        btngoGroup = goGroup.GetComponent<Button>();
        heroPortraitCtrl = goGroup.transform.Find("HeroHeadPortraitCtrl").GetComponent<HeroPortraitCtrl>();
        sliderShard = goGroup.transform.Find("Slider_Shard").GetComponent<Slider>();
        txtShard = goGroup.transform.Find("Slider_Shard/Txt_Shard").GetComponent<Text>();
        // Stays 0 until SetItem is called.
        heroID = 0;
        btngoGroup.onClick.AddListener(btngoGroupOnClick);
    }
    
    /// <summary>
    /// 英雄被点击
    /// </summary>
    public void btngoGroupOnClick()
    {
        IGuildMutualHelp g = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMutualHelp>();
        g.GuildRequestHeroShardHelp(heroID, GuildRequestHeroShardHelpCallBack);
    }

    /// <summary>
    /// 请求英雄碎片帮助返回
    /// </summary>
    void GuildRequestHeroShardHelpCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Both lists are refreshed before the window closes. A failed request leaves the
            // window open and shows nothing here.
            guildHeroSelecScrollRect.Biz().RefreshHeroHelpListFun();
            guildHeroSelecScrollRect.Biz().RefreshRequestHeroShardFun();
            Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpHeroSelectWin", true);
        }
    }
    
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetItem(BoHero _hero)
    {
        heroID = _hero.id;

        heroPortraitCtrl.SetContent(_hero.id, _hero.rankLevel.Value, 0, _hero.starLevel.Value);

        //英雄碎片数量
        RefHeroStar refHeroStar     = RefHeroStar.GetRefData(_hero.id);                                   //需求英雄碎片数量
        // Example: shardCount 4 and needShard 20 give a slider value of 0.2 and the text "4/20".
        HeroModule.BoHeroInfoStruct boHeroInfoStruct = HeroModule.BizHero.GetBoHeroStructInList(_hero.id);
        sliderShard.value = (float)boHeroInfoStruct.shardCount / refHeroStar.needShard;
        txtShard.text     = StringUtil.StringBuild(boHeroInfoStruct.shardCount, "/", refHeroStar.needShard);
    }
    
    public void ReplyInfo()
    {
        btngoGroup.onClick.RemoveAllListeners();
    }
}
