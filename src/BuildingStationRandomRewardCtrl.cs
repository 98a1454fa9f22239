/*
 * Shows one random reward item with its name coloured by quality, its icon, background, frame and
 * count. A lock overlay with the unlock level appears while the reward is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingStationRandomRewardCtrl : MonoBehaviour {
    public int itemId {
        get;
        set;
    }

    private int count {
        get;
        set;
    }

    private bool unLocked {
        get;
        set;
    }

    private int unLockLevel {
        get;
        set;
    }

    public Image imgIcon;
    public Image imgBg;
    public Image imgFrame;
    public Text txtCount;
    public Text txtName;
    public GameObject goUnLock;
    public Text txtUnLockPoint;

    /// <summary>
    /// Stores the values and redraws at once, so calling Init again fully refreshes the item.
    /// </summary>
    public void Init(int _itemId, int _count, bool _unLocked, int _unLockLevel) {
        itemId = _itemId;
        count = _count;
        unLocked = _unLocked;
        unLockLevel = _unLockLevel;
        DrawItemInfo();
    }

    private void DrawItemInfo() {
        RefUniformItem itemRefData = RefUniformItem.GetRefdata(itemId);

        txtName.text = GameMessage.GetLang(itemRefData.Name);
        // Quality is used as an index into the Constant colour and key arrays, so it must be in
        // their range.
        txtName.color = Constant.QualityColor[itemRefData.Quality];
        RefIcon.SetSprite(imgIcon, itemRefData.Icon);
        RefIcon.SetSprite(imgBg, Constant.itemBgKeySet[itemRefData.Quality]);
        // Only Normal and Shard frame types set a frame; any other type leaves the previous frame
        // sprite in place.
        switch ((ItemFrameType)itemRefData.FrameType) {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[itemRefData.Quality]);
                break;

            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgFrame, Constant.itemShardFrameKeySet[itemRefData.Quality]);
                break;
        }

        txtCount.text = count.ToString();
        goUnLock.SetActive(!unLocked);
        if (!unLocked) {
            txtUnLockPoint.text = unLockLevel.ToString();
        }
    }
}
