/*
 * One recycled row of the sweep-result scroll list. It shows the tier name, up to three stars and
 * up to four reward slots. Awake caches the child controls by path and the owning
 * TowerRushResultScrollView. When the base scroll moves the row to the other end, DoFirstToLast
 * and DoLastToFirst pull the next or previous entry from that view and either fill the row or hide
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerRushResultItem : InfiniteItem
{
	protected TowerRushResultScrollView towerRushResultScrollView;
	private float recorderHeight;//副本记录高度
	private TowerResulInfo info;
	
	Image[] starArr = new Image[3];
	
	private ItemSlotCtrl[] itemSlotCtrlArr = new ItemSlotCtrl[4];
	
	private Text txtTime;
	
    private GameObject goLevelInfoResult;

    protected override void Awake()
	{
		base.Awake();

        this.goLevelInfoResult = this.transform.Find("Go_LevelInfoResult").gameObject;
		this.txtTime = UGUITool.GetChildControl<Text>(this.gameObject, "Go_LevelInfoResult/Txt_Time");
		
		for (int i = 0; i < starArr.Length; i++)
		{
			// The star images are found under Img_Star0 to Img_Star2, one for each star.
			starArr[i] = UGUITool.GetChildControl<Image>(goLevelInfoResult, string.Format("Go_Star/Img_Star{0}/Img_Star", i));
		}
		
		for (int i = 0; i < itemSlotCtrlArr.Length; i++)
		{
			itemSlotCtrlArr[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, string.Format("Go_RewardList/Go_List/Go_Reward{0}", i));
		}
		
        this.recorderHeight = mRect.rect.height;			
		
        // The cast requires the owning scroll rect to be a TowerRushResultScrollView.
        this.towerRushResultScrollView = (TowerRushResultScrollView)this.scrollRect;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void InitInfo(TowerResulInfo _info)
	{
        this.txtTime.text = string.Format(GameMessage.GetLang("Tower_Name"), _info.id);
		
		for (int i = 0; i < starArr.Length; i++)
		{
			// Example: with 2 stars, images 0 and 1 are shown and image 2 is hidden.
			this.starArr[i].gameObject.SetActive(_info.star >= i + 1);
		}
		
		for (int i = 0; i < this.itemSlotCtrlArr.Length; i++)
		{
			// Only the first four rewards are shown; unused slots are hidden.
			if(i < _info.item._item_set.Count)
			{
				itemSlotCtrlArr[i].gameObject.SetActive(true);
                itemSlotCtrlArr[i].Init((int)_info.item._item_set[i]._item_id, (int)_info.item._item_set[i]._quantity, true);
			}
			else
			{
				itemSlotCtrlArr[i].gameObject.SetActive(false);
			}
		}
		
	}
	
	public override void DoFirstToLast()
	{
		base.DoFirstToLast();
		TowerResulInfo info = towerRushResultScrollView.GetNextItem();
		
		// An id of 0 is treated as "no entry left", and the row hides itself.
		if(info.id != 0)
		{
	        this.InitInfo(info);
			
			this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	public override void DoLastToFirst()
	{
		base.DoLastToFirst();
        TowerResulInfo info = towerRushResultScrollView.GetLastItem();
		if(info.id != 0)
		{
	        this.InitInfo(info);
		
			this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

}
