/*
 * One award slot in the draw result window. Init shows the icon, quality frame and count, keeping
 * the name hidden until ShowName, and stores the hero card and whether the hero was already owned.
 * ItemConvert later swaps an owned hero's card for its shard item in place.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 抽卡结果中的一个奖励格子；已拥有的英雄卡在展示后转换成对应数量的英雄碎片
/// </summary>
public class LuckDrawResultItem : MonoBehaviour
{
    private Image imgIcon;
    private Image imgFrame;
    private Text txtName;
    private Text txtNum;

    /// <summary>
    /// 英雄卡的配置，不是英雄卡时为null
    /// </summary>
    public RefCard card { get; private set; }
    /// <summary>
    /// 抽到前已拥有该英雄
    /// </summary>
    public bool IsHeroActived { get; private set; }

    /// <summary>
    /// Child lookups happen in Awake, so Init must come after the object has been activated once.
    /// </summary>
    void Awake()
    {
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemFrame");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemName");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Img_ItemFrame/Img_NumBg/Txt_Num");
    }

    public void Init(string _icon, string _name, int _count, QualityType _quality, ItemFrameType _frameType, RefCard _card, bool _isHeroActived)
    {
        card = _card;
        IsHeroActived = _isHeroActived;
        RefIcon.SetSprite(imgIcon, _icon);
        SetFrame(_frameType, (int)_quality);
        txtName.text = GameMessage.GetLang(_name);
        txtName.gameObject.SetActive(false);
        txtNum.text = _count.ToString();
    }

    public void ShowName()
    {
        txtName.gameObject.SetActive(true);
    }

    /// <summary>
    /// 已拥有的英雄卡转换为英雄碎片
    /// </summary>
    public void ItemConvert()
    {
        // Non-hero items and newly gained heroes keep their look. The name text is replaced, but
        // its visibility stays as ShowName left it.
        if (card == null || !IsHeroActived)
        {
            return;
        }
        RefUniformItem shard = RefUniformItem.GetRefdata(card.CardShardID);
        RefIcon.SetSprite(imgIcon, shard.Icon);
        SetFrame((ItemFrameType)shard.FrameType, shard.Quality);
        txtName.text = GameMessage.GetLang(shard.Name);
        txtNum.text = card.CardShardCount.ToString();
    }

    public void StopEffect()
    {
        Singleton<SFXPlay>.Instance.Stop(gameObject);
    }

    private void SetFrame(ItemFrameType _frameType, int _quality)
    {
        // The sprite name comes from frame type and quality, so Normal with quality 3 gives
        // "equipQualityFrame_3". Other frame types leave the frame unchanged.
        switch (_frameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", _quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", _quality));
                break;
        }
    }
}
