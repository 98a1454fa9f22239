/*
 * Displays one row of the hero selection list as five GuildHeroSelect cells, built in Awake from
 * the children Go_Group_0 to Go_Group_4. Init fills one cell per hero in a HeroHelpGroup and hides
 * the unused cells. When the pool recycles this row, DoFirstToLast and DoLastToFirst pull the next
 * or previous group from the GuildHeroSelecScrollRect and pass it to Init.
 */
using UnityEngine;
using System.Collections.Generic;
using static HeroModule;

/// <summary>
/// 英雄列表滚动组件
/// </summary>
public class GuildHeroSelectInfiniteItem : InfiniteItem 
{
    float recorderHeight;						     // 记录 rect高度
    protected GuildHeroSelecScrollRect guildHeroSelecScrollRect;
    /// <summary>
    /// The five slots match OneLineNum in the scroll rect, so a full group fills every cell.
    /// </summary>
    GuildHeroSelect[] guildHeroSelectList = new GuildHeroSelect[5];
    
    protected override void Awake()
    {
        recorderHeight = mRect.rect.height;
        guildHeroSelecScrollRect = scrollRect as GuildHeroSelecScrollRect;
        for (int i = 0; i < guildHeroSelectList.Length; i++)
        {
            GuildHeroSelect itemItem = new GuildHeroSelect(transform.Find("Go_Group_" + i).gameObject, guildHeroSelecScrollRect);
            guildHeroSelectList[i] = itemItem;
        }
    }
    
    /// <summary>
    /// 从第一个滚动到最后一个则触发
    /// </summary>
    public override void DoFirstToLast() 
    {
        // When nothing is left, GetNext returns an empty group, and Init then hides every cell.
        GuildHeroSelecScrollRect.HeroHelpGroup itemData = guildHeroSelecScrollRect.GetNext();
        Init(itemData);
    }

    /// <summary>
    /// 从最后滚到第一个则触发
    /// </summary>
    public override void DoLastToFirst() 
    {
        GuildHeroSelecScrollRect.HeroHelpGroup itemData = guildHeroSelecScrollRect.GetLast();
        Init(itemData);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(GuildHeroSelecScrollRect.HeroHelpGroup _itemStackGroup)
    {
        List<BoHero> itemHeroStackList = _itemStackGroup.HeroIDArray;
        BoHero itemData = null;

        for (int i = 0; i < guildHeroSelectList.Length; i++)
        {
            // Example: a group of 2 heroes shows cells 0 and 1 and hides cells 2 to 4. A null
            // HeroIDArray hides all five cells.
            if (itemHeroStackList != null && i < itemHeroStackList.Count)
            {
                itemData = itemHeroStackList[i];
                if (itemData != null)
                {
                    guildHeroSelectList[i].goGroup.SetActive(true);
                    guildHeroSelectList[i].SetItem(itemHeroStackList[i]);
                }
                else
                {
                    guildHeroSelectList[i].goGroup.SetActive(false);
                }
            }
            else
            {
                guildHeroSelectList[i].goGroup.SetActive(false);
            }
        }
    }
}
