/*
 * Plays back the results of a stage sweep, one batch per row, with ten fixed rows. Rows past the
 * third scroll the list up, and a click anywhere sets isCompleteFast to skip the animation. While
 * rows appear, up to two info slots count hero, equipment and target-rune shard totals toward
 * their upgrade cost. SetAllReward takes the batches from StageInfoMgr.GetVanquishReward and
 * starts Co_ShowRewardInfo, which reveals the Confirm and Rush buttons at the end. Rush repeats
 * the last sweep count, and the StageReVanquish message makes OnReVanquish reset the view and
 * replay it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using NetClient;

public class StageRushResultWin : UIBaseWindow,IPointerClickHandler {

    private RectTransform rect;
    private Button Btn_Confirm;
    private Button Btn_Rush;
    private Text Txt_Rush;

    private GameObject Go_ItemInfo;

    /// <summary>
    /// When true, the playback skips its waits and snaps the list into place. It is set by a
    /// pointer click and at the end of playback.
    /// </summary>
    private bool isCompleteFast = false;

    /// <summary>
    /// Ten row slots, one per reward batch. SetAllReward expects at most that many batches.
    /// </summary>
    private GameObject[] Go_StageRushResultItemList = new GameObject[10];
    private GameObject[] Go_ItemInfoList = new GameObject[2];

    private List<GainItemBatch> rewardList = new List<GainItemBatch>();
    private int rewardNum = 0;

    /// <summary>
    /// Static rune targets, set outside this class and cleared in OnPreClose. Rune shard totals are
    /// shown only for targetruneShardId, and only when targetRuneId is non-zero.
    /// </summary>
    public static int targetRuneId = 0;
    public static int targetruneShardId = 0;
    private int heroShardId;
    /// <summary>
    /// Running offsets for the shard counts. SetAllReward lowers them by every matching quantity,
    /// and playback adds each batch back as it appears, so the display of owned count plus offset
    /// climbs one batch at a time.
    /// </summary>
    private int heroShardNum = 0;
    private int equipShardId;
    private int equipShardNum = 0;
    private int runeShardNum = 0;

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        isCompleteFast = false;
        Btn_Confirm.gameObject.SetActive(false);
        Btn_Rush.gameObject.SetActive(false);
        rewardNum = 0;

        // Resets the list's scroll offset to the top.
        rect.localPosition = new Vector3(rect.localPosition.x, 0, 0);

        for (int i = 0; i < Go_StageRushResultItemList.Length;i++)
        {
            Go_StageRushResultItemList[i].SetActive(false);
        }

        ReSetGo_ItemInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        MsgSender.RegisterMsg(SendType.StageReVanquish, OnReVanquish);
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Rush.onClick.AddListener(Btn_Rush_OnClick);

        // Playback starts here after the listeners are attached.
        SetAllReward(Singleton<StageInfoMgr>.Instance.GetVanquishReward());

        Txt_Rush.text = String.Format(GameMessage.GetLang("SweepTimes"), Singleton<StageInfoMgr>.Instance.lastVanquishTimes);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        MsgSender.UnregisterMsg(SendType.StageReVanquish, OnReVanquish);
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Rush.onClick.RemoveAllListeners();
        // Clearing the static targets stops a later sweep from tracking this rune's shards.
        targetRuneId = 0;
        targetruneShardId = 0;
        ReSetGo_ItemInfo();
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject root = transform.Find("Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList").gameObject;
        for (int i = 0; i < Go_StageRushResultItemList.Length; i++)
        {
            // Binds the first ten children of the list root in order; the root needs at least ten.
            Go_StageRushResultItemList[i] = root.transform.GetChild(i).gameObject;
        }
        rect = root.GetComponent<RectTransform>();

        Btn_Confirm = UGUITool.GetChildControl<Button>(gameObject, "Go_StageRushResult/Btn_Confirm");
        Btn_Rush = UGUITool.GetChildControl<Button>(gameObject, "Go_StageRushResult/Btn_Rush");
        Txt_Rush = UGUITool.GetChildControl<Text>(Btn_Rush.gameObject, "Text");

        for (int i = 0; i < Go_ItemInfoList.Length;i++)
        {
            // Info slots are named Go_ImteInfo0 and Go_ImteInfo1.
            Go_ItemInfoList[i] = transform.Find(string.Format("Go_StageRushResult/Go_ItemInfo/Go_ImteInfo{0}", i)).gameObject;
        }
        Go_ItemInfo = transform.Find("Go_StageRushResult/Go_ItemInfo").gameObject;
    }

    /// <summary>
    /// A click on the window only sets the fast-complete flag, which the running coroutine checks
    /// each frame.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isCompleteFast)
        {
            isCompleteFast = true;
        }
    }

    /// <summary>
    /// Subtracts every tracked shard quantity up front so playback can add them back batch by
    /// batch. It inits each row with its 1-based index and then starts playback by method name.
    /// </summary>
    private void SetAllReward(List<GainItemBatch> _rewardList)
    {
        rewardNum = _rewardList.Count;
        rewardList = _rewardList;

        for (int i = 0; i < _rewardList.Count; i++)
        {
            VanquishReward vr = Go_StageRushResultItemList[i].GetComponent<VanquishReward>();
            vr.Init(_rewardList[i], i+1);

            for (int j = 0; j < _rewardList[i]._item_set.Count; j++)
            {
                RefUniformItem itemData = RefUniformItem.GetRefdata(_rewardList[i]._item_set[j]._item_id);
                if (itemData.ItemType == ItemType.CardShard)
                {
                    heroShardId = _rewardList[i]._item_set[j]._item_id;
                    heroShardNum -= (int)_rewardList[i]._item_set[j]._quantity;
                }
                else if (itemData.ItemType == ItemType.EquipShard)
                {
                    equipShardId = _rewardList[i]._item_set[j]._item_id;
                    equipShardNum -= (int)_rewardList[i]._item_set[j]._quantity;
                }
                else if (itemData.ItemType == ItemType.RuneShard && targetruneShardId == _rewardList[i]._item_set[j]._item_id)
                {
                    runeShardNum -= (int)_rewardList[i]._item_set[j]._quantity;
                }
            }
        }

        StartCoroutine("Co_ShowRewardInfo");
    }

    /// <summary>
    /// Reveals the rows one at a time. Rows 0 to 2 each wait the move time plus the interval time.
    /// From row 3 on, the list slides to 245 times (row minus 2), then waits the interval. For
    /// example, row 3 targets 245 and row 4 targets 490.
    /// </summary>
    private IEnumerator Co_ShowRewardInfo()
    {

        rect.localPosition = new Vector3(rect.localPosition.x, 0, 0);
        for (int i = 0; i < rewardNum; i++)
        {
            Go_StageRushResultItemList[i].SetActive(true);
            VanquishReward vr = Go_StageRushResultItemList[i].GetComponent<VanquishReward>();
            vr.ShowItem();

            if (i > 2)
            {
                if (!isCompleteFast)
                {
                    float moveTime = RefGeneral.GetFloatValue("StageRushAnimationMoveTime");
                    float totalTime = moveTime;
                    float dstMove = rect.localPosition.y;
                    while (moveTime >= 0)
                    {
                        moveTime -= Time.deltaTime;
                        // The blend runs from 1 to 0 as moveTime falls, so the list slides from
                        // its current y toward the target.
                        rect.localPosition = new Vector3(rect.localPosition.x, Mathf.Lerp(245 * (i - 2), dstMove,
                            moveTime / totalTime), 0);
                        yield return 0;
                        // The check comes after the yield, so a click is seen within one frame and
                        // the remaining wait is dropped.
                        if (isCompleteFast)
                        {
                            break;
                        }
                    }

                    moveTime = RefGeneral.GetFloatValue("StageRushAnimationIntervalTime");
                    while (moveTime >= 0)
                    {
                        moveTime -= Time.deltaTime;
                        yield return 0;
                        if (isCompleteFast)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // In fast mode the list jumps straight to the row's offset.
                    rect.localPosition = new Vector3(rect.localPosition.x,
                        245 * (i - 2), 0);
                }
            }
            else
            {
                if (!isCompleteFast)
                {
                    yield return new WaitForSeconds(RefGeneral.GetFloatValue("StageRushAnimationMoveTime") +
                                                    RefGeneral.GetFloatValue("StageRushAnimationIntervalTime"));
                }
            }

            // Shard info is refreshed after the row has appeared, so the displayed owned count
            // includes only batches already shown.
            for (int j = 0; j < rewardList[i]._item_set.Count; j++)
            {
                RefUniformItem itemData = RefUniformItem.GetRefdata(rewardList[i]._item_set[j]._item_id);
                if (itemData.ItemType == ItemType.CardShard)
                {
                    heroShardNum += (int)rewardList[i]._item_set[j]._quantity;
                    // The hero id is 100 plus the last two digits of the shard id, and it is used
                    // to look up the star-upgrade cost. For example, shard 2307 maps to hero 107.
                    int heroId = 100 + (rewardList[i]._item_set[j]._item_id % 100);
                    SetGo_ItemInfo(GameMessage.GetLang(itemData.Name),
                        string.Format("{0}/{1}",
                            Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + heroShardNum,
                            HeroModule.BizHero.GetUpgradeStarCost(heroId)));
                }
                else if (itemData.ItemType == ItemType.EquipShard)
                {
                    equipShardNum += (int)rewardList[i]._item_set[j]._quantity;
                    SetGo_ItemInfo(GameMessage.GetLang(itemData.Name),
                        string.Format("{0}/{1}",
                            Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + equipShardNum,
                            RefEquipShard.GetRefdata(rewardList[i]._item_set[j]._item_id).ShardCount));
                }
                else if (itemData.ItemType == ItemType.RuneShard && targetruneShardId == rewardList[i]._item_set[j]._item_id)
                {
                    runeShardNum += (int)rewardList[i]._item_set[j]._quantity;
                    // Shown only when a target rune is set and the shard is one of its cost
                    // materials. The required amount is the matching entry of CostCountList.
                    if (targetRuneId != 0)
                    {
                        RefRune runeData = RefRune.GetRefData(targetRuneId);
                        for (int k = 0; k < runeData.CostMaterialList.Count; k++)
                        {
                            if (runeData.CostMaterialList[k] == rewardList[i]._item_set[j]._item_id)
                            {
                                SetGo_ItemInfo(GameMessage.GetLang(itemData.Name),
                                    string.Format("{0}/{1}",
                                        Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + runeShardNum,
                                        runeData.CostCountList[k]));
                            }
                        }
                    }
                }
            }
        }

        // Marks playback finished, so later clicks have nothing to skip, then reveals the buttons.
        isCompleteFast = true;
        Btn_Confirm.gameObject.SetActive(true);
        Btn_Rush.gameObject.SetActive(true);
    }
    private void Btn_Confirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StageRushResultWin");
    }

    /// <summary>
    /// Repeats the sweep with lastVanquishTimes after checking remaining times, the manager's
    /// vanquish check and backpack space, in that order.
    /// </summary>
    private void Btn_Rush_OnClick()
    {
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("Elite_Challenges_NoTimes"), 200, 1.0f);
            
            return;
        }
        if (!Singleton<StageInfoMgr>.Instance.IsCanVanquish(Singleton<StageInfoMgr>.Instance.lastVanquishTimes))
        {
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        Singleton<StageInfoMgr>.Instance.SendVanquish(Singleton<StageInfoMgr>.Instance.lastVanquishTimes);
    }
    /// <summary>
    /// Clears the info slots, hides the buttons and rows, and replays with the manager's new reward
    /// list.
    /// </summary>
    private void OnReVanquish(params object[] _objs)
    {
        ReSetGo_ItemInfo();
        Btn_Confirm.gameObject.SetActive(false);
        Btn_Rush.gameObject.SetActive(false);
        isCompleteFast = false;

        for (int i = 0; i < Go_StageRushResultItemList.Length; i++)
        {
            Go_StageRushResultItemList[i].SetActive(false);
        }
        SetAllReward(Singleton<StageInfoMgr>.Instance.GetVanquishReward());
    }

    /// <summary>
    /// Fills the first inactive slot, or updates an active slot with the same item name. Slots are
    /// scanned in order. If both slots are taken by other items, the update is dropped.
    /// </summary>
    private void SetGo_ItemInfo(string _itemName, string _count)
    {
        if (!Go_ItemInfo.activeInHierarchy)
        {
            Go_ItemInfo.SetActive(true);
        }

        for (int i = 0; i < Go_ItemInfoList.Length; i++)
        {
            if (!Go_ItemInfoList[i].activeInHierarchy)
            {
                Go_ItemInfoList[i].SetActive(true);
                Text gName = UGUITool.GetChildControl<Text>(Go_ItemInfoList[i], "Txt_Name");
                gName.text = _itemName;
                Text gItemNum = UGUITool.GetChildControl<Text>(Go_ItemInfoList[i], "Txt_Num");
                gItemNum.text = _count;
                // Each update pulses the count text to draw the eye.
                StartCoroutine(Co_ScaleChange(gItemNum.gameObject));
                break;
            }
            else
            {
                Text gName = UGUITool.GetChildControl<Text>(Go_ItemInfoList[i], "Txt_Name");
                if (gName.text == _itemName)
                {
                    Text gItemNum = UGUITool.GetChildControl<Text>(Go_ItemInfoList[i], "Txt_Num");
                    gItemNum.text = _count;
                    StartCoroutine(Co_ScaleChange(gItemNum.gameObject));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// iTween grows the text to 1.3x over 0.5 s, then after 0.3 s starts shrinking it back to 1
    /// over 0.3 s.
    /// </summary>
    private IEnumerator Co_ScaleChange(GameObject _go)
    {
        iTween.ScaleTo(_go, new Vector3(1.3f, 1.3f, 1.3f), 0.5f);
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(_go, Vector3.one, 0.3f);
    }

    private void ReSetGo_ItemInfo()
    {
        Go_ItemInfo.SetActive(false);
        for (int i = 0; i < Go_ItemInfoList.Length; i++)
        {
            Text gName = UGUITool.GetChildControl<Text>(Go_ItemInfoList[i], "Txt_Name");
            // The placeholder name keeps a cleared slot from matching a real item name in
            // SetGo_ItemInfo.
            gName.text = "null";
            Go_ItemInfoList[i].SetActive(false);
        }
    }
}
