/*
 * Drives one trial-type entry on the trial selection screen. Awake binds the child widgets, and
 * Init sorts the entry into a locked, inactive or active state from the team level and the server
 * trial list. OnPointerClick repeats those checks before asking the owning window to open the
 * trial. RefreshTimes later re-reads the remaining count from the trial model without touching the
 * lock or activity state. The fields isRightTime and times are set by Init and read by both click
 * handling and RefreshTimes, so Init must run before either.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrialModeControl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_TrialBg;

    private Image Img_Redpoint;

    private Text Txt_TrialsName;

    private Text Txt_LockCondition;

    private Text Txt_OpenTime;

    private Text Txt_Num;

    private GameObject Go_Times;

    private Image Img_Lock;

    private TrialsSelectionWin parent;

    private RefTrialType data;

    /// <summary>
    /// True only when the trial list passed to Init had an entry whose type matches this trial,
    /// which is what marks the trial as currently open.
    /// </summary>
    private bool isRightTime;

    /// <summary>
    /// Remaining attempts copied from the matching list entry; zero blocks clicks and turns the
    /// counter red.
    /// </summary>
    private int times;

    /// <summary>
    /// Public so other code can read whether this entry wants a red dot; it stays false in the
    /// locked and inactive states.
    /// </summary>
    public bool isShowRedPoint;

    private ImageEffect IE_bg;

    private float scaleValue;

    private void Awake()
    {
        Img_TrialBg = UGUITool.GetChildControl<Image>(base.gameObject, "Img_TrialBg");
        // ImageEffect supplies the BeginGray and EndGray calls used to dim the background when the
        // trial cannot be entered.
        IE_bg = UGUITool.AddMissingComponent<ImageEffect>(Img_TrialBg);
        Img_Redpoint = UGUITool.GetChildControl<Image>(base.gameObject, "Img_Redpoint");
        Txt_TrialsName = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_TrialsName");
        Txt_LockCondition = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_LockCondition");
        Txt_OpenTime = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_OpenTime");
        Go_Times = base.transform.Find("Go_Times").gameObject;
        Txt_Num = UGUITool.GetChildControl<Text>(Go_Times, "Txt_Num");
        Img_Lock = UGUITool.GetChildControl<Image>(base.gameObject, "Img_Lock");
    }

    public void Init(RefTrialType _data, TrialsSelectionWin _parent, List<TrialClient> trialClientList)
    {
        parent = _parent;
        data = _data;
        // A team level at or above openLevel unlocks the entry; below it, the else branch shows
        // the lock icon and the unlock text.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= data.openLevel)
        {
            Img_Lock.gameObject.SetActive(false);
            Txt_LockCondition.gameObject.SetActive(false);
            isRightTime = false;
            // A matching type in the list is the only test for being open, so an empty list leaves
            // every unlocked entry inactive.
            for (int i = 0; i < trialClientList.Count; i++)
            {
                if (trialClientList[i]._type == (int)_data.type)
                {
                    isRightTime = true;
                    break;
                }
            }

            if (isRightTime)
            {
                IE_bg.EndGray();
                Go_Times.SetActive(true);
                Txt_OpenTime.gameObject.SetActive(false);
                for (int j = 0; j < trialClientList.Count; j++)
                {
                    if (trialClientList[j]._type == (int)_data.type)
                    {
                        times = trialClientList[j]._times;
                        break;
                    }
                }

                // Shows remaining over daily limit, so 2 left of 3 gives "2/3" in green with the
                // red dot on, and 0 left gives "0/3" in red with no dot.
                Txt_Num.text = string.Format("{0}/{1}", times, _data.dailyNum);
                if (times == 0)
                {
                    isShowRedPoint = false;
                    Txt_Num.color = Color.red;
                }
                else
                {
                    isShowRedPoint = true;
                    Txt_Num.color = Color.green;
                }
            }
            else
            {
                // An unlocked entry with no list entry is grayed, hides the counter and shows the
                // open-time text instead.
                IE_bg.BeginGray();
                isShowRedPoint = false;
                Go_Times.SetActive(false);
                Txt_OpenTime.gameObject.SetActive(true);
            }
        }
        else
        {
            IE_bg.BeginGray();
            Img_Lock.gameObject.SetActive(true);
            isShowRedPoint = false;
            Go_Times.SetActive(false);
            Txt_OpenTime.gameObject.SetActive(false);
            Txt_LockCondition.gameObject.SetActive(true);
            // An openLevel of 100 or more is treated as not yet released and shows the coming-soon
            // text instead of the unlock level.
            if (data.openLevel >= 100)
            {
                Txt_LockCondition.text = GameMessage.GetLang("CoomingSoon");
            }
            else
            {
                Txt_LockCondition.text = GameMessage.GetLang("TrialsUnlockTip", data.openLevel);
            }
        }

        Img_Redpoint.gameObject.SetActive(isShowRedPoint);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Checks run in the same order as the states in Init, with the coming-soon case first so
        // it wins even when the team level is high enough; only an entry that passes all four
        // reaches OpenTrialMode.
        if (data.openLevel >= 100)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
            return;
        }

        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < data.openLevel)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialUnlock", data.openLevel));
            return;
        }

        if (!isRightTime)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoActivated"));
            return;
        }

        if (times == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoChance"));
            return;
        }

        parent.OpenTrialMode(data.type);
    }

    public void RefreshTimes()
    {
        // Locked or inactive entries keep their Init display, so RefreshTimes never unlocks or
        // activates an entry.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < data.openLevel || !isRightTime)
        {
            return;
        }

        List<TrialClient> trialClientList = Singleton<PersistentMgr>.Instance
            .GetInterface<ITrialModel>()
            .GetTrialClientList();
        // If the fresh list has no entry of this type, the counter, times and red dot all keep
        // their previous values.
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._type == (byte)data.type)
            {
                Txt_Num.text = string.Format("{0}/{1}", trialClientList[i]._times, data.dailyNum);
                times = trialClientList[i]._times;
                if (times == 0)
                {
                    isShowRedPoint = false;
                    Txt_Num.color = Color.red;
                }
                else
                {
                    isShowRedPoint = true;
                    Txt_Num.color = Color.green;
                }

                Img_Redpoint.gameObject.SetActive(isShowRedPoint);
                break;
            }
        }
    }
}
