/*
 * Shows one reward item as a slot and handles touches on it. Init reads the item's reference data
 * for its name, icon, quality background and frame, and sets the count text. A press held past
 * ResponePressTime opens press tips for the item, and releasing closes them. A click raises
 * ItemEvent only when the reward count is zero or less. PlayAnimation grows the slot from nothing,
 * and ConvertCardToShard swaps a card's visuals for those of its shard item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class ItemSlotCtrl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Seconds a press must last before Update opens the tips.
    /// </summary>
    private const float ResponePressTime = 0.1f;

    public delegate void EventHandler(Reward reward);
    public EventHandler ItemEvent;

    public Image imgIcon;
    public Image imgQualityFrame;
    public Image imgBG;
    public Text txtCount;
    public Text txtName;

    private bool isPress;
    private float timer;

    private Reward reward;
    private bool showTip;

    public void Init(Reward _reward, bool _showCount = false, bool _showTip = true, bool _allShowCount = false)
    {
        showTip = _showTip;
        reward = _reward;
        RefUniformItem itemData = RefUniformItem.GetRefdata(_reward.ItemId);

        if (txtName != null)
        {
            txtName.text = GameMessage.GetLang(itemData.Name);
            txtName.color = Constant.QualityColor[itemData.Quality];
        }
        RefIcon.SetSprite(imgIcon, itemData.Icon);
        RefIcon.SetSprite(imgBG, Constant.itemBgKeySet[itemData.Quality]);
        // Frame types other than Normal and Shard leave the frame sprite as it was.
        switch ((ItemFrameType)itemData.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[itemData.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, Constant.itemShardFrameKeySet[itemData.Quality]);
                break;
        }
        // _allShowCount wins over _showCount; with only _showCount set, a count of 1 is hidden and
        // a count of 5 shows as "5".
        if (_allShowCount)
        {
            txtCount.text = _reward.Count.ToString();
        }
        else if (_showCount)
        {
            txtCount.text = _reward.Count != 1 ? _reward.Count.ToString() : string.Empty;
        }
        else
        {
            txtCount.text = string.Empty;
        }
    }

    public void Init(int _itemId, int _count, bool _showCount = false)
    {
        // Reuses the Reward already held and always passes true for showing tips.
        if (reward == null)
        {
            reward = new Reward();
        }
        reward.ItemId = _itemId;
        reward.Count = _count;
        Init(reward, _showCount, true);
    }

    public void PlayAnimation()
    {
        StartCoroutine(Co_TranformScale());
    }

    /// <summary>
    /// 将卡牌转化为碎片
    /// </summary>
    public void ConvertCardToShard()
    {
        RefUniformItem itemData = RefUniformItem.GetRefdata(reward.ItemId);
        // Non-card items are left as they are; in either case the name and count text do not
        // change.
        if (itemData.ItemType == ItemType.Card)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_Chouka_Zh_1", 1f, false, WindowType.Tips, 0);
            RefCard card = RefCard.GetRefData(reward.ItemId);
            int shardId = card.CardShardID;
            RefUniformItem shardRefData = RefUniformItem.GetRefdata(shardId);
            RefIcon.SetSprite(imgIcon, shardRefData.Icon);
            RefIcon.SetSprite(imgBG, Constant.itemBgKeySet[shardRefData.Quality]);
            switch ((ItemFrameType)shardRefData.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[shardRefData.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, Constant.itemShardFrameKeySet[shardRefData.Quality]);
                    break;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // With tips off, press and release are ignored, so Update never opens tips.
        if (!showTip)
        {
            return;
        }
        isPress = true;
        timer = 0f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!showTip)
        {
            return;
        }
        isPress = false;
        // Tips are closed on every release, including when the press was too short to open them.
        GameMessage.ClosePressTips();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ItemEvent != null)
        {
            if (reward.Count <= 0)
            {
                ItemEvent(reward);
            }
        }
    }

    void OnEnable()
    {
        Singleton<SFXPlay>.Instance.Stop(gameObject);
    }

    void Update()
    {
        if (isPress)
        {
            timer += Time.deltaTime;
            // Uses scaled time; tips open once per press because isPress is cleared here.
            if (timer > ResponePressTime)
            {
                GameMessage.OpenPressTips(reward.ItemId);
                isPress = false;
            }
        }
    }

    IEnumerator Co_TranformScale()
    {
        transform.localScale = Vector3.zero;
        float duration = 0.5f;
        // This local timer shadows the press timer field, so the animation leaves the field
        // untouched; the scale rises linearly and is 0.5 at 0.25 s.
        float timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.one * Mathf.Clamp01(timer / duration);
            yield return null;
        }
    }



}
