/*
 * Drives an InfiniteScrollRect that shows achievement ids with a fixed pool of item slots. The id
 * list is split into three windows: preList for ids scrolled past above, currentList with one id
 * per visible slot, and rearList for ids still below. GetNext and GetLast shift one id across the
 * windows and update upable and downable. RefreshContent must run first: it clears the windows and
 * starts Co_InitInfo, which fills them and sets the content's scroll bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementScrollRect : InfiniteScrollRect
{

	private List<int> achievementList;
	private List<int> preList = new List<int>();
	private List<int> currentList = new List<int>();
	private List<int> rearList = new List<int>();
	private AchievementBiz biz;
	
	public void RefreshContent(AchievementBiz _biz, List<int> _achievementList)
	{
		biz = _biz;
		achievementList = _achievementList;
		// A null or empty list hides the content and returns before the windows are cleared.
		if (null == achievementList || achievementList.Count < 1)
		{
			content.gameObject.SetActive(false);
			return;
		}
		
		preList.Clear();
		currentList.Clear();
		rearList.Clear();
		
		StartCoroutine(Co_InitInfo());	
	}

	/// <summary>
	/// Example: ids 1 to 5 with three slots start as current [1,2,3] and rear [4,5]. GetNext then
	/// returns 4 and leaves pre [1], current [2,3,4], rear [5]. With rear empty it returns 0 and
	/// moves nothing.
	/// </summary>
	public int GetNext()
	{
		int _item = 0;
		if (rearList.Count > 0)
		{
			_item = rearList[0];
			rearList.RemoveAt(0);
			currentList.Add(_item);
			preList.Add(currentList[0]);
			currentList.RemoveAt(0);
		}

		upable = rearList.Count > 0;
		downable = preList.Count > 0;

		return _item;
	}

	/// <summary>
	/// Mirror of GetNext. The last id of preList moves to the front of currentList, and the last
	/// current id moves to the front of rearList. Returns 0 when preList is empty.
	/// </summary>
	public int GetLast()
	{
		int _item = 0;
		if (preList.Count > 0)
		{
			_item = preList[preList.Count - 1];
			preList.RemoveAt(preList.Count - 1);
			currentList.Insert(0, _item);
			rearList.Insert(0, currentList[currentList.Count - 1]);
			currentList.RemoveAt(currentList.Count - 1);
		}

		upable = rearList.Count > 0;
		downable = preList.Count > 0;

		return _item;
	}

	public void HideContent()
	{
		content.gameObject.SetActive(false);
		
		for (int i = 0; i < content.childCount; i++)
		{
			content.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Waits one frame before activating the content and calling InitPosition, and yields another
	/// frame after each filled slot. Slots beyond currentList stay hidden. Each slot is cast with
	/// as, so a slot of another type comes back null.
	/// </summary>
	private IEnumerator Co_InitInfo()
	{
		yield return null;
		content.gameObject.SetActive(true);
		InitPosition();
		
		int min = Mathf.Min(infiniteItemList.Count, achievementList.Count);
		
		currentList.AddRange(achievementList.GetRange(0, min));
		
		if (achievementList.Count > infiniteItemList.Count)
		{
			rearList.AddRange(achievementList.GetRange(infiniteItemList.Count, achievementList.Count - infiniteItemList.Count));	
		}
		
		upable = rearList.Count > 0;
		downable = preList.Count > 0;
		
		AchievementInfiniteItem _item = null;
		for (int i = 0; i < infiniteItemList.Count; i++)
		{
			_item = infiniteItemList[i] as AchievementInfiniteItem;
			_item.Init(biz);
			if (i < currentList.Count)
			{
				_item.gameObject.SetActive(true);
				_item.SetContent(currentList[i]);	
				yield return null;
			}
			else
			{
				_item.gameObject.SetActive(false);
			}
		}
		
		float sizeY = infiniteItemList[0].mRect.sizeDelta.y;
		
		contentMinY = content.localPosition.y;
		// Example: item height 100, 8 ids and a 500-high viewport give 800 - 500 = 300 above
		// contentMinY. When all ids fit, the clamp gives 0. This line needs at least one slot in
		// infiniteItemList.
		contentMaxY = contentMinY + Mathf.Clamp(sizeY * achievementList.Count - mRectTransform.rect.height, 0, float.MaxValue);
	}
}
