/*
 * Shows one boss entry in the recycled boss list of the invasion info window. Awake caches the
 * child controls, and Init fills them from a BIProgress entry plus boss and actor config.
 * Available bosses are drawn in white, with state text that depends on whether the player's own
 * data points at this boss. Locked bosses are grayed out and show their unlock challenge. The
 * selection highlight follows the parent's curBossId through a UniRx subscription, which is
 * renewed on each Init and disposed on disable. Clicks are forwarded to the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx;

public class Go_BossAttackInfoItem : BossAttackInfoInfiniteItem, IPointerClickHandler
{
    private Image Img_BossBg;
    private Image Img_BossIcon;
    private Image Img_BossFrame;
    private Text Txt_Level;
    private Text Txt_Name;
    private Text Txt_Conquest;
    private Text Txt_UnlockCondition;
    private Text Txt_NotFound;
    private GameObject Go_Bg_Selected;
    private GameObject Go_Unactivated;

    private BossInvadeInfoWin parent;
    private BIProgress biData;
    /// <summary>
    /// Holds the subscription to the parent's curBossId; it is disposed in OnDisable and again
    /// before each Init subscribes anew.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    protected override void Awake()
    {
        base.Awake();

        Img_BossBg = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossBg");
        Img_BossIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossIcon");
        Img_BossFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossFrame");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Level");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Name");
        Txt_Conquest = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_Conquest");
        Txt_UnlockCondition = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_UnlockCondition");
        Txt_NotFound = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_NotFound");
        Go_Bg_Selected = transform.Find("Go_Bg_Selected").gameObject;
        Go_Unactivated = transform.Find("Go_Unactivated").gameObject;
    }

    void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    public void Init(BIProgress _data, BossInvadeInfoWin _parent)
    {
        parent = _parent;
        biData = _data;

        RefbossRaid _ref = RefbossRaid.GetRefData(_data.BossId, _data.BossLevel);
        RefActor _actor = RefActor.GetRefData(_ref.actorId);

        // Level 0 hides the level label; otherwise it shows the localized Lv prefix followed by
        // the level number.
        if (_data.BossLevel == 0)
            Txt_Level.gameObject.SetActive(false);
        else
        {
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _data.BossLevel);
        }

        Txt_Name.text = GameMessage.GetLang(_actor.Name);
        // The highlight is set here from the parent's current value and is then kept in step by
        // OnCurBossIdChange.
        Go_Bg_Selected.SetActive(_parent.curBossId.Value == _data.BossId);

        RefIcon.SetSprite(Img_BossIcon, _actor.HeadIcon);
        RefIcon.SetSprite(Img_BossBg, string.Format("equipQualityBG_{0}", 1));
        RefIcon.SetSprite(Img_BossFrame, string.Format("equipQualityFrame_{0}", 1));

        if (biData.Available)
        {
            Txt_Level.color = Color.white;
            Txt_Name.color = Color.white;
            Go_Unactivated.SetActive(false);
            BossInvadeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            BIData ownBIData = model.ownBIData;
            // The > 0 test stops an empty own record from matching; only the boss that the
            // player's own data points at gets the green state text.
            if (ownBIData.BossId > 0 && model.ownBIData.BossId == _data.BossId)
            {
                Txt_Conquest.color = Color.green;
                Txt_Conquest.text = GameMessage.GetLang("BossInvadeBossState_1");
            }
            else
            {
                Txt_Conquest.color = Color.white;
                Txt_Conquest.text = GameMessage.GetLang("BossInvadeBossState_3");
            }
        }
        else
        {
            Go_Unactivated.SetActive(true);
            Txt_Level.color = Color.gray;
            Txt_Name.color = Color.gray;
            Txt_Conquest.color = Color.gray;
            // Locked bosses show the name of the challenge referenced by the boss config's
            // condition, formatted into the state text.
            Txt_Conquest.text = string.Format(GameMessage.GetLang("BossInvadeBossState_4"), GameMessage.GetLang(RefChallenge.GetRefdata(_ref.condition).name));
        }

        // Old subscriptions are disposed before subscribing, so a recycled item only tracks
        // changes for its current boss.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(_parent.curBossId.Subscribe(x => OnCurBossIdChange(x)));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The selection change is handed to the parent; the highlight here follows curBossId
        // through the subscription.
        parent.ChangeSelectedBoss(biData);
    }

    void OnCurBossIdChange(int _id)
    {
        Go_Bg_Selected.SetActive(_id == biData.BossId);
    }

    #region 父类事件

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // A BossId of 0 is treated as no entry and hides the row. Init is given the parent stored
        // earlier, so Init must already have run once before the item is recycled.
        BIProgress data = bossInvadeInfoScrollView.GetNextItem();
        if(data.BossId==0)
            gameObject.SetActive(false);
        else {
            gameObject.SetActive(true);
            Init(data, parent);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        BIProgress data = bossInvadeInfoScrollView.GetLastItem();
        // Same handling as DoFirstToLast, for the previous entry.
        if (data.BossId == 0)
            gameObject.SetActive(false);
        else
        {
            gameObject.SetActive(true);
            Init(data, parent);
        }
    }

    #endregion
}
