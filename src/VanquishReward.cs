/*
 * Shows the rewards of one sweep run. Awake caches the time text, two count texts and five reward
 * slots. Init writes the run number and the counts for item ids 2 and 4, then hides every slot and
 * fills up to five of them, equipment first and then the other items. Init must run before
 * ShowItem, because ShowItem reads the slot count that Init leaves in itemNum and reveals that
 * many slots one after another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using NetClient;

/// <summary>
/// 扫荡奖励
/// </summary>
public class VanquishReward : MonoBehaviour {
    Text Txt_Time;
    Text Txt_Num_Glod;
    Text Txt_Num_Exp;
    /// <summary>
    /// Fixed at five slots; both filling loops in Init stop at this length, so any extra rewards
    /// are dropped.
    /// </summary>
    GameObject[] Go_RewardList = new GameObject[5];
    /// <summary>
    /// Number of slots filled by the last Init; CO_ShowItem reveals only slots 0 to itemNum-1.
    /// </summary>
    int itemNum;

    void Awake() {
        Txt_Time = UGUITool.GetChildControl<Text>(this.gameObject, "Go_RushResult/Txt_Time");
        Txt_Num_Exp = UGUITool.GetChildControl<Text>(this.gameObject, "Go_RushResult/Go_List/Go_TeamExp/Txt_Num");
        Txt_Num_Glod = UGUITool.GetChildControl<Text>(this.gameObject, "Go_RushResult/Go_List/Go_Coin/Txt_Num");

        for (int i = 0; i < Go_RewardList.Length; i++) {
            // Expects children Go_Reward0 to Go_Reward4; if one is missing, Find returns null and
            // reading .gameObject throws.
            Go_RewardList[i] = transform.Find(string.Format("Go_RewardList/Go_List/Go_Reward{0}", i.ToString())).gameObject;
        }
    }

    public void Init(GainItemBatch _reward, int _id) {
        if (_reward != null) {
            // _id is inserted into the localized SweepTimesCount format string.
            Txt_Time.text = string.Format(GameMessage.GetLang("SweepTimesCount"), _id);
            itemNum = 0;
            for (int i = 0; i < Go_RewardList.Length; i++) {
                // Every slot starts hidden so that ShowItem can reveal the filled ones one by one.
                Go_RewardList[i].SetActive(false);
            }

            for (int j = 0; j < _reward._item_set.Count; j++) {
                // Id 2 goes to the Go_Coin count and id 4 to the Go_TeamExp count; a repeated id
                // overwrites the earlier value, and an absent id leaves the text as it was.
                if (_reward._item_set[j]._item_id == 2) {
                    Txt_Num_Glod.text = _reward._item_set[j]._quantity.ToString();
                } else if (_reward._item_set[j]._item_id == 4) {
                    Txt_Num_Exp.text = _reward._item_set[j]._quantity.ToString();
                }
            }

            // 添加装备
            for (int j = 0; j < _reward._equip_set.Count; j++) {
                if (itemNum >= Go_RewardList.Length) {
                    break;
                }

                // Equipment always passes quantity 1, so the slot hides its count label.
                SetItemReward(Go_RewardList[itemNum], _reward._equip_set[j]._item_id, 1);
                itemNum++;
            }

            // 添加非货币的通用物品
            for (int j = 0; j < _reward._item_set.Count; j++) {
                if (itemNum >= Go_RewardList.Length) {
                    break;
                }

                // Ids 2 and 4 are already shown as counts above, so they take no slot. For
                // example, with 3 equipment and 4 other items, slots 0-2 get the equipment, slots
                // 3-4 get the first two other items, and the rest are dropped.
                if (_reward._item_set[j]._item_id == 2 || _reward._item_set[j]._item_id == 4) {
                    continue;
                }

                // The quantity is cast to int before it is shown.
                SetItemReward(Go_RewardList[itemNum], _reward._item_set[j]._item_id, (int)_reward._item_set[j]._quantity);
                itemNum++;
            }
        }
    }


    /// <summary>
    /// 根据数据库配置显示物品
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_itemID"></param>
    /// <param name="_quantity"></param>
    void SetItemReward(GameObject _go, int _itemID, int _quantity = 1) {
        // 如果是装备, 则显示装备框
        Image imgItemBg = UGUITool.GetChildControl<Image>(_go, "Img_ItemBg");
        Image imgItem = UGUITool.GetChildControl<Image>(_go, "Img_ItemIcon");
        Image imgItemFrame = UGUITool.GetChildControl<Image>(_go, "Img_ItemFrame");
        Text txtItemNum = UGUITool.GetChildControl<Text>(_go, "Txt_ItemNum");

        // 如果数量为1，则隐藏“1”的提示
        if (_quantity == 1) {
            // A quantity of 1 hides the label entirely instead of showing "1".
            txtItemNum.gameObject.SetActive(false);
        }
        else {
            txtItemNum.gameObject.SetActive(true);
            txtItemNum.text = _quantity.ToString();
        }
        
        RefUniformItem refItem = RefUniformItem.GetRefdata(_itemID);
        // Only Normal and Shard set a frame sprite; any other frame type keeps whatever frame the
        // slot already had.
        switch ((ItemFrameType)refItem.FrameType) {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgItemFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgItemFrame, string.Format("shardQualityFrame_{0}", refItem.Quality));
                break;
        }
        // Background sprite name comes from quality; quality 3 gives "equipQualityBG_3".
        RefIcon.SetSprite(imgItemBg, "equipQualityBG_" + refItem.Quality);
        RefIcon.SetSprite(imgItem, refItem.Icon);
    }

    /// <summary>
    /// 顺序显示物品
    /// </summary>
    public void ShowItem() {
        // Each call starts a new reveal pass by coroutine name.
        StartCoroutine("CO_ShowItem");
    }
    IEnumerator CO_ShowItem() { 
        for (int i = 0; i < itemNum; i++) {
            // The wait comes before each reveal, so the first slot appears after 0.3 s; with
            // itemNum 5 the last appears at 1.5 s.
            yield return new WaitForSeconds(0.3f);
            Go_RewardList[i].SetActive(true);
        }
    }
}
