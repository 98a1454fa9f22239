/*
 * Shows one trial difficulty entry. Init fills it from a TrialData as either a locked entry with
 * its team-level condition, or an unlocked one with a kill-progress percentage or earned stars. A
 * click forwards the data to the owning TrialsInfoWin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class TrialDifficultyCtr : MonoBehaviour, IPointerClickHandler
{
    private GameObject goInfo;
    private Text txtTitle;
    private Text txtProgress;
    private GameObject goStar;
    private Image[] imgStarArray = new Image[3];
    private GameObject goLock;
    private Text txtUnLockCondition;
    private TrialsInfoWin parent;

    private TrialData data;
    /// <summary>
    /// Disposed whenever the object is disabled.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    private void Awake()
    {
        goInfo = transform.Find("Go_Info").gameObject;
        txtProgress = UGUITool.GetChildControl<Text>(goInfo, "Txt_Progress");
        goStar = transform.Find("Go_Info/Go_Star").gameObject;
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Txt_TrialsName");

        for (int i = 0; i < imgStarArray.Length; i++)
        {
            imgStarArray[i] = UGUITool.GetChildControl<Image>(goStar, string.Format("Img_Star{0}_Grey/Img_Star", i, i));
        }

        goLock = transform.Find("Go_UnLock").gameObject;
        txtUnLockCondition = UGUITool.GetChildControl<Text>(goLock, "Txt_LockCondition");
    }

    private void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    private void OnDestroy()
    {
    }

    public void Init(TrialData _data, TrialsInfoWin _parent)
    {
        data = _data;
        parent = _parent;
        if (_data.isUnLock)
        {
            goInfo.SetActive(true);
            goLock.SetActive(false);
            //title
            txtTitle.text = string.Format(GameMessage.GetLang("TrialsDifficulty"), data.refData.difficulty);
            if (data.refData.type == ETrialType.physOnly || data.refData.type == ETrialType.magicOnly)
            {
                goStar.SetActive(false);
                txtProgress.gameObject.SetActive(true);
                // Kill progress is capped at 100%: 30 kills of 40 gives 0.75 and shows 75, and the
                // int cast drops any fraction.
                float process = Mathf.Min((float)_data.killNum / (float)_data.refData.monsterMaxCount, 1);
                txtProgress.text = StringUtil.StringBuild(GameMessage.GetLang("$Win_TrialsInfo_11"), (int)(process * 100), "%");
            }
            else
            {
                goStar.SetActive(true);
                txtProgress.gameObject.SetActive(false);
                // Star i is shown when i is below the earned count, so 2 stars show the first two
                // images.
                for (int i = 0; i < imgStarArray.Length; i++)
                {
                    imgStarArray[i].gameObject.SetActive(i < _data.star);
                }
            }
        }
        else
        {
            goInfo.SetActive(false);
            goLock.SetActive(true);
            txtUnLockCondition.text = string.Format(GameMessage.GetLang("$Win_TrialsInfo_10"), data.refData.teamLevel);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks before Init do nothing. A locked entry shows its unlock level; an unlocked one
        // plays the click sound and asks the parent to show this trial.
        if (parent == null || data == null)
        {
            return;
        }

        if (!data.isUnLock)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("TrialsDifficultyUnlockTip"), data.refData.teamLevel));
        }
        else
        {
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", transform.position);
            parent.SetTrialsInfo(data);
        }
    }
}
