/*
 * Displays one ItemStack held in the reactive Euqip property inside the combine screen. Awake
 * subscribes RefreshEquip, so any assignment to Euqip redraws the icon, frame, background and
 * shard count, and null shows the empty slot with its add button. Clicking a filled slot empties
 * it; when the slot is not the result slot it also sends a recycle-selection message and removes
 * the equipment from the CombineBiz selection. InitInfo has to supply the biz before such a click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UniRx;
public class Go_CombineItem : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// Result slots skip the message and biz calls on click and are only cleared.
    /// </summary>
    public bool IsCombineResult = false;//是不是合成结果

    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Button Btn_Add;
    private Text Txt_ShardNum;//碎片数量

    private CombineBiz Biz;
    public ReactiveProperty<ItemStack> Euqip = new ReactiveProperty<ItemStack>();

    List<IDisposable> subscribe = new List<IDisposable>(); 
    void IPointerClickHandler.OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (Euqip.Value==null)
        {
            return;
        }

        //不是结果
        if (!IsCombineResult)
        {
            WinMsg.SendMsg(WinMsgType.RecycleSelectChange, Euqip.Value, false);//从回收中取消
            // The stack is cast to HeroEquip, so a non-result slot must hold a HeroEquip or the
            // cast throws.
            Biz.CancelSelect((HeroEquip)Euqip.Value);//取消选择
            // When the last selected item is removed, the whole biz is refreshed.
            if (Biz.CurEquipList.Count==0)
            {
                Biz.RefeshAllEvent();//刷新一下所有的
            }
            
        }


        // Clearing the property fires RefreshEquip, which switches the slot back to its empty
        // look.
        Euqip.Value = null;
        
    }



    void Awake()
    {
         Img_Bg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Bg");
         Img_Icon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Icon");
         Img_Frame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Frame");
         Btn_Add = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Add");
         Txt_ShardNum = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_ShardNum");

         // The subscription fires at once with the starting null, so a fresh slot shows the empty
         // look.
         subscribe.Add(Euqip.Subscribe(x => RefreshEquip(x)));
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }
    
    public void InitInfo(CombineBiz _biz)
    {
        Biz = _biz;
    }

    void RefreshEquip(ItemStack _equip)
    {
        Img_Icon.gameObject.SetActive(_equip != null);
        // The icon and the add button are never shown together.
        Btn_Add.gameObject.SetActive(_equip == null);

        if (_equip == null)
        {
            RefIcon.SetSprite(Img_Frame, "equipQualityFrame_1");
            RefIcon.SetSprite(Img_Bg, "equipQualityBG_1");
            Txt_ShardNum.gameObject.SetActive(false);
        }
        else
        {
            RefIcon.SetSprite(Img_Icon,_equip.Item.UniformRefdata.Icon);
            if (_equip.Item.UniformRefdata.FrameType==1)//碎片
            {
                // Frame sprite names are built from the quality, e.g. quality 3 gives
                // shardQualityFrame_3 for a shard and equipQualityFrame_3 otherwise; only shards
                // show their stack count.
                RefIcon.SetSprite(Img_Frame, "shardQualityFrame_" + _equip.Item.UniformRefdata.Quality);
                Txt_ShardNum.gameObject.SetActive(true);
                Txt_ShardNum.text = _equip.Count.Value.ToString();
            }
            else
            {
                RefIcon.SetSprite(Img_Frame, "equipQualityFrame_" + _equip.Item.UniformRefdata.Quality);
                Txt_ShardNum.gameObject.SetActive(false);
            }
            
            RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _equip.Item.UniformRefdata.Quality));
        }
    }
}
