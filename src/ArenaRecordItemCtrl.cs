/*
 * Fills one row of a battle record list from one of two record sources. Awake caches the child
 * widgets by path. InitCtrl stores an ArenaRecordData and draws it through ShowArenaRecord, while
 * InitCtrlUgc draws a UgcFightRecords directly without storing it. Both paths switch between the
 * rank-change group and the UGC reward group, set the win or lose marker, fill in the opponent's
 * level, name and head icon, and turn the record time into elapsed-time text. Awake has to run
 * before either Init call, because both write to the cached widgets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ArenaRecordItemCtrl:MonoBehaviour
{
    private Image mImgResult;
    private Image mImgRankChange;
    private Text mTxtRankChangeNum;
    private Image mImgOpponentHeadIcon;
    private Text mTxtOpponentTeamLevel;
    private Text mTxtOpponentName;
    private Text mTxtTimeDesc;
    private GameObject mGoWin;
    private GameObject mGoLose;
 
    /// <summary>
    /// Holds the record last passed to InitCtrl; only ShowArenaRecord reads it.
    /// </summary>
    private ArenaRecordData mBindArenaRecord;
    private GameObject Go_UGCRecord;
    private GameObject Go_RankingChange;
    private Text Txt_CloudNum;//铁云获得
    private Text Txt_CupNum;//奖杯获得

    void Awake(){
        var go = gameObject;
        mImgResult = UGUITool.GetChildControl<Image>(go,"Img_Result");
        mImgRankChange = UGUITool.GetChildControl<Image>(go,"Go_RankingChange/Img_RankingChange");
        mTxtRankChangeNum = UGUITool.GetChildControl<Text>(go,"Go_RankingChange/Txt_RankingChange");

        var goOpponentInfo = transform.Find("Go_OpponentInfo").gameObject;
        mImgOpponentHeadIcon = UGUITool.GetChildControl<Image>(goOpponentInfo,"Go_TeamIcon/Img_Mask/Img_TeamIcon");
        mTxtOpponentTeamLevel = UGUITool.GetChildControl<Text>(goOpponentInfo,"Go_Lvl/Txt_Lvl");
        mTxtOpponentName = UGUITool.GetChildControl<Text>(goOpponentInfo,"Txt_Name");

        mTxtTimeDesc = UGUITool.GetChildControl<Text>(go,"Txt_Time");

        mGoWin = transform.Find("Go_Win").gameObject;
        mGoLose = transform.Find("Go_Lose").gameObject;
        Go_UGCRecord = transform.Find("Go_UGCRecord").gameObject;
        Go_RankingChange = transform.Find("Go_RankingChange").gameObject;

        Txt_CloudNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCRecord/Go_CloudIron/Txt_CloudNum");//铁云获得
        Txt_CupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCRecord/Go_Cup/Txt_CupNum");//奖杯获得
    }

    public void InitCtrl(ArenaRecordData arenaData)
    {
        mBindArenaRecord = arenaData;

        ShowArenaRecord();
    }
    public void InitCtrlUgc(UgcFightRecords _info)
    {
        Go_RankingChange.SetActive(false);
        // The reward group and the lose marker follow a defender loss, and the win marker follows
        // defenderwin. The loss counters are written only on a defender loss; otherwise they keep
        // old text but their group stays hidden.
        Go_UGCRecord.SetActive(!_info.defenderwin);
        mGoWin.SetActive(_info.defenderwin);
        mGoLose.SetActive(!_info.defenderwin);
        if (!_info.defenderwin)
        {
            // Both amounts are shown with a leading minus sign built by StringUtil.
            Txt_CloudNum.text = StringUtil.StringBuild("-", _info.loseironcloud);//铁云获得
            Txt_CupNum.text = StringUtil.StringBuild("-", _info.finalscore);//奖杯获得
        }
        DateTime dt = TimeUtil.GetDataTime(_info.fighttime);
       // Uses the seconds from the fight time to now as computed by TimeUtil. The cast to int
       // drops the fraction before it becomes offline-style text.
       double elapsedSeconds = TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, dt);
       string detalTime = TimeUtil.ConvertOffLineTimeString((int)elapsedSeconds);
        mTxtTimeDesc.text = detalTime;

        mTxtOpponentTeamLevel.text = _info.attackerlevel.ToString();
        mTxtOpponentName.text = _info.attackername;

        // attackericon is looked up as an actor id, and the head sprite comes from that actor's
        // reference data.
        RefActor refActor = RefActor.GetRefData(_info.attackericon);
        RefIcon.SetSprite(mImgOpponentHeadIcon,refActor.HeadIcon);
    }

    private void ShowArenaRecord()
    {
        string imgKeyResult = string.Empty;
        if(mBindArenaRecord.mResult)
        {
            imgKeyResult = "ArenaRecordSucc";
        }
        else
        {
            imgKeyResult = "ArenaRecordFail";
        }
        RefIcon.SetSprite(mImgResult,imgKeyResult);

        // The row may have shown a UGC record before, so both groups are reset explicitly.
        Go_RankingChange.SetActive(true);
        Go_UGCRecord.SetActive(false);
        string imgKeyRankChange = string.Empty;
        if (mBindArenaRecord.mResult)
        {
            imgKeyRankChange = "ArenaRecordRankUp";
            // Each direction has its own arrow sprite key, and the arrow image is also rotated 0
            // or 180 degrees.
            mImgRankChange.transform.localEulerAngles = new Vector3(0, 0, 0);

            mTxtRankChangeNum.text = "+" + mBindArenaRecord.mRankChange;
            mTxtRankChangeNum.color = Color.green;

            mGoWin.SetActive(true);
            mGoLose.SetActive(false);


        }
        else
        {
            imgKeyRankChange = "ArenaRecordRankDown";
            mImgRankChange.transform.localEulerAngles = new Vector3(0, 0, 180);

            // A change of zero prints "0" rather than "-0". Otherwise the value gets a minus
            // prefix, so mRankChange 5 prints "-5".
            mTxtRankChangeNum.text = mBindArenaRecord.mRankChange == 0 ? mBindArenaRecord.mRankChange.ToString() :
                ("-" + mBindArenaRecord.mRankChange);
            mTxtRankChangeNum.color = Color.white;

            mGoWin.SetActive(false);
            mGoLose.SetActive(true);
        }
        RefIcon.SetSprite(mImgRankChange,imgKeyRankChange);

        mTxtOpponentTeamLevel.text = mBindArenaRecord.mOpponentTeamLevel.ToString();
        mTxtOpponentName.text = mBindArenaRecord.mOpponentName;

        RefActor refActor = RefActor.GetRefData(mBindArenaRecord.mOpponentIconId);
        RefIcon.SetSprite(mImgOpponentHeadIcon,refActor.HeadIcon);

       

        // The record time is converted to elapsed text the same way as in InitCtrlUgc.
        DateTime dt = TimeUtil.GetDataTime(mBindArenaRecord.mTime);
       double elapsedSeconds = TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, dt);
       string detalTime = TimeUtil.ConvertOffLineTimeString((int)elapsedSeconds);
        mTxtTimeDesc.text = detalTime;

    }


}
