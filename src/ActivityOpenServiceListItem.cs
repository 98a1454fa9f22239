/*
 * Fills one row of the task list and handles its buttons. Awake finds the child controls and binds
 * the reward and go buttons once. The window calls Init on each redraw with a task and itself.
 * Init shows the claim, go or received state from the task status, plus progress and up to four
 * rewards. Claiming sends a request through the parent's biz, then asks the parent to redraw. Go
 * closes the window and jumps to a screen chosen by the task's activity type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class ActivityOpenServiceListItem : MonoBehaviour
{
    /// <summary>
    /// Four reward slots, bound to Go_Item0 to Go_Item3 in Awake.
    /// </summary>
    GameObject[] Go_ItemList = new GameObject[4];
    Button Btn_Reward;
    Button Btn_Go;
    GameObject Go_Received;
    Text Txt_Target;
    Text Txt_Num;

    /// <summary>
    /// Server task state, replaced on each Init call.
    /// </summary>
    OpenServerTaskData data;
    /// <summary>
    /// Task config looked up by the task id t in Init, and read by the reward and go handlers.
    /// </summary>
    RefActivityOpenService refdata;

    /// <summary>
    /// Set in Init, and used to reach biz and to request a redraw.
    /// </summary>
    ActivityGiftWeekWin parent;

    /// <summary>
    /// Listeners are added once here and removed in OnDestroy, so repeated Init calls never stack
    /// them.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < Go_ItemList.Length; i++)
        {
            Go_ItemList[i] = transform.FindChild("Go_ItemList/Go_Item" + i).gameObject;
        }
        Btn_Reward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");
        Btn_Go = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        Go_Received = transform.FindChild("Go_Received").gameObject;// 已领取
        Txt_Target = UGUITool.GetChildControl<Text>(gameObject, "Txt_Target");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");

        Btn_Reward.onClick.AddListener(Btn_Reward_OnClick);
        Btn_Go.onClick.AddListener(Btn_Go_OnClick);
    }

    void OnDestroy()
    {
        Btn_Reward.onClick.RemoveAllListeners();
        Btn_Go.onClick.RemoveAllListeners();
    }

    public void Init(OpenServerTaskData _data, ActivityGiftWeekWin _parent)
    {
        refdata = RefActivityOpenService.GetRefData(_data.t);
        data = _data;
        parent = _parent;

        // When either is null, the row keeps whatever the previous Init drew.
        if (refdata != null && data != null)
        {
            // At most one of the three controls shows for a known status, and a status matching
            // none hides all three.
            Btn_Reward.gameObject.SetActive(data.s == (int)TaskStatus.CanReward);
            Btn_Go.gameObject.SetActive(data.s == (int)TaskStatus.NotReward);
            Go_Received.SetActive(data.s == (int)TaskStatus.Rewarded);
            // Progress shows as p over requireNum, so 3 and 5 give 3/5.
            Txt_Num.text = data.p + "/" + refdata.requireNum;
            Txt_Target.text = refdata.GetTaskDes();
            for (int i = 0; i < Go_ItemList.Length; i++)
            {
                // rewardId and rewardNum are parallel lists, and only the first four rewards fit.
                if (i < refdata.rewardId.Count)
                {
                    Go_ItemList[i].SetActive(true);
                    SetItem(Go_ItemList[i], refdata.rewardId[i], refdata.rewardNum[i]);
                }
                else
                {
                    Go_ItemList[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns without change when ItemID is 0 or _go is null. Sprite names come from quality, only
    /// Normal and Shard frames change, and a press shows item tips.
    /// </summary>
    void SetItem(GameObject _go, int _itemId, int _itemNum)
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemId);
        if (_go != null && refUniformItem.ItemID != 0)
        {
            Image Img_Icon = UGUITool.GetChildControl<Image>(_go, "Img_Icon");
            if (Img_Icon != null)
                RefIcon.SetSprite(Img_Icon, refUniformItem.Icon);

            Image Img_Bg = UGUITool.GetChildControl<Image>(_go, "Img_Bg");
            if (Img_Bg != null)
                RefIcon.SetSprite(Img_Bg, "equipQualityBG_" + refUniformItem.Quality);

            Image Img_Frame = UGUITool.GetChildControl<Image>(_go, "Img_Frame");
            if (Img_Frame != null)
            {
                switch ((ItemFrameType)refUniformItem.FrameType)
                {
                    case ItemFrameType.Normal:
                        RefIcon.SetSprite(Img_Frame, "equipQualityFrame_" + refUniformItem.Quality);
                        break;
                    case ItemFrameType.Shard:
                        RefIcon.SetSprite(Img_Frame, "shardQualityFrame_" + refUniformItem.Quality);
                        break;
                }
                UGUITool.AddMissingComponent<ImageAction>(Img_Frame.gameObject).SetPressEvent(0f, delegate ()
                {
                    GameMessage.OpenPressTips(_itemId);
                }, delegate ()
                {
                    GameMessage.ClosePressTips();
                });
            }

            Text Txt_Num = UGUITool.GetChildControl<Text>(_go, "Txt_Num");
            if (Txt_Num != null)
            {
                // A count of one hides the number, and any other count is shown.
                if (_itemNum!=1)
                {
                    Txt_Num.gameObject.SetActive(true);
                    Txt_Num.text = _itemNum.ToString();
                }
                else
                {
                    Txt_Num.gameObject.SetActive(false);
                }
            }
        }
    }

    void Btn_Reward_OnClick()
    {
        // A full backpack stops the claim before any request is sent.
        if(Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }
        // The claim sends the task id and the config's tab.
        parent.biz.GetTaskRaward(data.t, refdata.tab, GetTaskRawardCallBack);
    }

    void GetTaskRawardCallBack()
    {
        // The parent redraw re-inits every visible row with the updated task status.
        parent.RefreshUi();
    }

    void Btn_Go_OnClick()
    {
        // The window closes before the jump, and types without a case only close it.
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
        switch (refdata.activityType)
        {
            case OpenServiceActivityTaskType.EquipUp:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            // ArenaGrade and ArenaRank both lead to the same arena screen.
            case OpenServiceActivityTaskType.ArenaGrade:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case OpenServiceActivityTaskType.ArenaRank:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case OpenServiceActivityTaskType.HeroBreak:
                QuicklySkipProcessor.GotoHeroBreak();
                break;
            case OpenServiceActivityTaskType.HeroRuneLevel:
                QuicklySkipProcessor.GotoHeroRune();
                break;
            case OpenServiceActivityTaskType.EquipRefine:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case OpenServiceActivityTaskType.BuildingLevel:
                QuicklySkipProcessor.GotoBuildingLevelUp();
                break;
            case OpenServiceActivityTaskType.ObtainPyx:
                QuicklySkipProcessor.GotoRob();
                break;
            case OpenServiceActivityTaskType.UgcCard:
                QuicklySkipProcessor.GotoUGCCultivateCardLevelUp();
                break;
            case OpenServiceActivityTaskType.UgcTrap:
                QuicklySkipProcessor.GotoUGCCultivateTrapLevelUp();
                break;
            case OpenServiceActivityTaskType.UniqueWeapon:
                QuicklySkipProcessor.GotoHeroUniqueWeapon();
                break;
            case OpenServiceActivityTaskType.EquipStarUp:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case OpenServiceActivityTaskType.HeroStar:
                QuicklySkipProcessor.GotoHeroStarUp();
                break;
            case OpenServiceActivityTaskType.EquipCompound:
                QuicklySkipProcessor.GotoSmelterViewWin(SmelterOpenType.CombineWin);
                break;
            case OpenServiceActivityTaskType.NormalLevelStar:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Normal);
                break;
            case OpenServiceActivityTaskType.ToughLevel:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Elite);
                break;
            case OpenServiceActivityTaskType.Power:
                QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            case OpenServiceActivityTaskType.Trial:
                QuicklySkipProcessor.GotoTrial();
                break;
            case OpenServiceActivityTaskType.Tower:
                QuicklySkipProcessor.GotoTower();
                break;
            case OpenServiceActivityTaskType.Boss:
                QuicklySkipProcessor.GotoBossInvade();
                break;
            case OpenServiceActivityTaskType.StationHeroNum:
                QuicklySkipProcessor.GotoBuildingStationHero();
                break;
            case OpenServiceActivityTaskType.UgcPoint:
                QuicklySkipProcessor.GotoUGCOverLook();
                break;
            case OpenServiceActivityTaskType.DuelWin:
                QuicklySkipProcessor.GotoDuelist();
                break;
            // TeamLevel leads to the normal challenge, the same screen as NormalLevelStar.
            case OpenServiceActivityTaskType.TeamLevel:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Normal);
                break;

        }
    }
}
