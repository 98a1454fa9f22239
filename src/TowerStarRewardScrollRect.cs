/*
 * An infinite scroll list of tower star rewards that recycles a fixed set of row items. A DQueue
 * maps slot positions onto reward indices 0 to RewardCount-1. When the content crosses a border,
 * the next or previous index is taken from the queue and given to the recycled row. RefreshData
 * stores the Biz, rebuilds the queue and scroll bounds, assigns the rows, and then auto-scrolls to
 * the first unclaimed reward. Two coroutines scroll the list by writing addOffsetY on each frame.
 */
using System.Collections;
using UnityEngine;

public class TowerStarRewardScrollRect : InfiniteScrollRect
{
	private TowerStarRewardInfiniteItem[] itemSlotArray;
	private float rewardItemHeight = 138f;
	private DQueue __dQueue;
	private TowerBiz __towerBiz;

	public DQueue dQueue
	{
		get
		{
			return this.__dQueue;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		this.Init();
	}

	private void Init()
	{
		base.InitBottom();
		this.content.gameObject.SetActive(true);
		this.itemSlotArray = this.content.GetComponentsInChildren<TowerStarRewardInfiniteItem>(true);
		// Slot i starts out mapped to value i. At least one row is needed, because row 0 supplies
		// the item height.
		int[] array = new int[this.itemSlotArray.Length];
		for (int i = 0; i < this.itemSlotArray.Length; i++)
		{
			array[i] = i;
		}
		this.__dQueue = new DQueue(0, RefTowerStarReward.RewardCount - 1, ref array);
		float y = this.itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;
		this.contentMaxY = this.content.localPosition.y;
		// The scroll range is the content height minus the viewport height, clamped at zero.
		// Example: rows of 138, 10 rewards, a viewport of 600 and contentMaxY 0 give 1380-600=780,
		// so contentMinY is -780.
		float num = -this.contentMaxY + Mathf.Clamp(y * (float)RefTowerStarReward.RewardCount - this.mRectTransform.rect.height, 0f, float.MaxValue);
		this.contentMinY = -num;
	}

	private void RefreshSolt2RewardMap()
	{
		for (int i = this.itemSlotArray.Length - 1; i >= 0; i--)
		{
			// Slots are filled in reverse order. With three slots, slot 2 gets Values[0] and slot
			// 0 gets Values[2]. Setting index redraws each row, so Biz must be stored first, as
			// RefreshData does.
			int queueIndex = this.itemSlotArray.Length - i - 1;
			this.itemSlotArray[i].index = this.__dQueue.Values[queueIndex];
		}
		// Scrolls to the first reward that is not yet gained. A null entry ends the search without
		// any scrolling.
		for (int rewardIndex = 0; rewardIndex < RefTowerStarReward.RewardCount; rewardIndex++)
		{
			StarRewardInfo rewardInfoByIndex = this.Biz.GetRewardInfoByIndex(rewardIndex);
			if (rewardInfoByIndex == null)
			{
				break;
			}
			if (!rewardInfoByIndex.gained)
			{
				this.MoveTo(rewardIndex);
				break;
			}
		}
	}

	public TowerBiz Biz
	{
		get
		{
			return this.__towerBiz;
		}
	}

	public void RefreshData(TowerBiz _biz)
	{
		this.__towerBiz = _biz;
		this.Init();
		this.RefreshSolt2RewardMap();
	}

	protected override void ProcessCrossTopBorder()
	{
		// upable and downable are recomputed from the queue before each check, so the base border
		// handling runs only when the queue has another index in that direction.
		this.upable = this.__dQueue.CanMax2Min();
		this.downable = this.__dQueue.CanMin2Max();
		if (this.upable)
		{
			base.ProcessCrossTopBorder();
		}
	}

	protected override void ProcessCrossBottomBorder()
	{
		this.upable = this.__dQueue.CanMax2Min();
		this.downable = this.__dQueue.CanMin2Max();
		if (this.downable)
		{
			base.ProcessCrossBottomBorder();
		}
	}

	public override void OnCrossBottom(InfiniteItem _item)
	{
		int index;
		if (this.__dQueue.Min2Max(out index))
		{
			(_item as TowerStarRewardInfiniteItem).index = index;
		}
	}

	public override void OnCrossTop(InfiniteItem _item)
	{
		int index;
		if (this.__dQueue.Max2Min(out index))
		{
			(_item as TowerStarRewardInfiniteItem).index = index;
		}
	}

	private void MoveTo(int _itemIndex)
	{
		base.StartCoroutine("Co_MoveTo", _itemIndex);
	}

	private IEnumerator Co_MoveTo(int _itemIndex)
	{
		yield return null;
		// The first six rewards are left in place. For later rewards, speed covers in 0.8 s the
		// distance that brings the target row's bottom edge to the bottom of the viewport.
		// Example: index 9 with a viewport of 600 gives -(1380-600)/0.8 = -975 per second.
		if (_itemIndex < 6)
		{
			yield break;
		}
		this.disableDrag = true;
		this.dragging = true;
		float time = 0.8f;
		float speed = -(this.rewardItemHeight * ((float)_itemIndex + 1f) - this.mRectTransform.rect.height) / time;
		while (time >= 0f)
		{
			time -= Time.deltaTime;
			this.addOffsetY = speed * Time.deltaTime;
			yield return null;
		}
		this.disableDrag = false;
		this.dragging = false;
		yield return null;
	}

	public void GetRewardMoveScrollRect()
	{
		base.StartCoroutine("Co_GetRewardMoveScrollRect");
	}

	private IEnumerator Co_GetRewardMoveScrollRect()
	{
		this.disableDrag = true;
		float time = 0.3f;
		// Slides one row height, 138, in 0.3 s, which is about -460 per second. Unlike Co_MoveTo,
		// this does not set dragging.
		float speed = -this.rewardItemHeight / time;
		while (time >= 0f)
		{
			time -= Time.deltaTime;
			this.addOffsetY = speed * Time.deltaTime;
			yield return null;
		}
		this.disableDrag = false;
		yield return null;
	}
}
