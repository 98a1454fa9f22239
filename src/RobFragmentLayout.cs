/*
 * Renders one compose entry: the composed item in Go_Teasure and each required shard in the
 * children Go_Shard_1, Go_Shard_2 and so on. Shard counts below one are shown in red. Clicking a
 * shard selects it in RobBiz and requests its opponent list. ShowAnimation plays a clip chosen by
 * the shard count and stores a callback. AnimatorEnd then plays an effect and, two seconds later,
 * returns to Idle and runs that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//碎片模块
public class RobFragmentLayout : MonoBehaviour
{
    private RobBiz winBiz;

    private List<ItemSlotCtrl> itemScList = new List<ItemSlotCtrl>();

    private Animator currentAnimator;

    /// <summary>
    /// 动画名
    /// </summary>
    private string animatorName;

    private void Awake()
    {
        currentAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// One child named Go_Shard_N must exist for each shard (N from 1), or Find returns null and
    /// .gameObject throws.
    /// </summary>
    public void Init(RobBiz winBiz, RobComposeItemModel model)
    {
        GameObject goTeasure = transform.Find("Go_Teasure").gameObject;
        ItemSlotCtrl itemScTeasure = goTeasure.GetComponent<ItemSlotCtrl>();
        itemScTeasure.Init(model.GetItemReward, true, true, false);

        for (int i = 0; i < model.GetFragmentList.Count; i++)
        {
            GameObject goShardX = transform.Find("Go_Shard_" + (i + 1)).gameObject;

            ItemSlotCtrl itemSc = goShardX.GetComponent<ItemSlotCtrl>();

            // Subscribes only when the slot has no handler yet, so calling Init again on the same
            // slots does not add a second click handler.
            if (itemSc.ItemEvent == null)
            {
                itemSc.ItemEvent += new ItemSlotCtrl.EventHandler(this.ItemEvent);
            }
            Reward tempReward = model.GetFragmenReward(i);
            itemSc.Init(tempReward, true, tempReward.Count > 0, true);
            setTextColor(itemSc, tempReward);
            itemScList.Add(itemSc);
        }
        // The clip name encodes the shard count minus one; for example, four shards play
        // "Quality_3".
        animatorName = "Quality_" + (model.GetFragmentList.Count - 1);
        this.winBiz = winBiz;
    }

    public void setTextColor(ItemSlotCtrl itemSc, Reward r)
    {
        if (r.Count < 1)
        {
            itemSc.txtCount.color = Color.red;
        }
        else
        {
            itemSc.txtCount.color = Color.white;
        }
    }

    /// <summary>
    /// Removing a new delegate built from this.ItemEvent works because delegates compare equal when
    /// they share target and method.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < itemScList.Count; i++)
        {
            itemScList[i].ItemEvent -= new ItemSlotCtrl.EventHandler(this.ItemEvent);
        }
    }

    private void OnDestroy()
    {
        Clear();
    }

    public System.Action animationEnd;

    //播放动画
    public void ShowAnimation(System.Action aciton)
    {
        currentAnimator.Play(animatorName);
        animationEnd = aciton;
    }

    /// <summary>
    /// Plays the effect, then uses MonoBehaviour.Invoke to call ResetAnimator by name after 2
    /// seconds.
    /// </summary>
    public void AnimatorEnd()
    {
        //播放特效，重置状态
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_Rob_2", 1f, true, WindowType.Flag, 0);
        Invoke("ResetAnimator", 2f);
    }

    private void ResetAnimator()
    {
        currentAnimator.Play("Idle");
        if (animationEnd != null)
        {
            animationEnd();
        }
    }

    /// <summary>
    /// Stores the clicked shard as the selected fragment. With isChangePlayer false, the opponent
    /// reply opens RobPlayerListWin.
    /// </summary>
    private void ItemEvent(Reward reward)
    {
        winBiz.selCurrentFragmentID = reward.ItemId;
        winBiz.ChangePlayerOrOpenPlayerWin(false);
    }
}
