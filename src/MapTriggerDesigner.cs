/*
 * Saves one trigger and its enter and complete events through a DataService. SaveData rewrites
 * each event id, each door id and the trigger id so the stage id sits above the last four digits,
 * and rewrites ids carried in event content the same way. It saves every event row before the
 * trigger row and rebuilds the two id lists from the saved events. Reset creates an empty
 * TriggerData when none is set, and DeleteData removes the trigger row.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTriggerDesigner : MonoBehaviour
{
    public StageDesigner stageDesigner;
    public TriggerData data;
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; the null check keeps
    /// data that is already set.
    /// </summary>
    void Reset()
    {
        if (data == null)
        {
            data = new TriggerData();
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public int SaveData(DataService _ds)
    {
        // The list is cleared and refilled from the saved events, so it ends with the same order
        // and count as EnterEvents.
        data.EnterEventIDs.Clear();
        for (int i = 0; i < data.EnterEvents.Count; i++)
        {
            // Keeps the last four digits and puts the stage id above them. With stage 12, id 30005
            // becomes 12*10000 + 5 = 120005, and saving again gives the same id. All results fit
            // in an int only for stage ids up to 214747.
            data.EnterEvents[i].Id = stageDesigner.stageData.Id * 10000 + data.EnterEvents[i].Id % 10000;
            switch (data.EnterEvents[i].EventType)
            {
                // OpenDoor, CloseDoor and SceneBuff content is a single id and gets the same
                // rewrite. Content that is not an integer makes int.Parse throw and stops the save
                // partway through.
                case TriggerEventType.OpenDoor: int openid = int.Parse(data.EnterEvents[i].EventContent);
                    openid = stageDesigner.stageData.Id * 10000 + openid % 10000;
                    data.EnterEvents[i].EventContent = openid.ToString();
                    break;
                case TriggerEventType.CloseDoor: int closeid = int.Parse(data.EnterEvents[i].EventContent);
                    closeid = stageDesigner.stageData.Id * 10000 + closeid % 10000;
                    data.EnterEvents[i].EventContent = closeid.ToString();
                    break;
                case TriggerEventType.BossShow:
                    // BossShow content is comma separated. Its fields overwrite these eight
                    // defaults from the front, and the id sits in field 6. With stage 12, "1,2,X"
                    // becomes "1,2,X,0,0,0,120000,0". More than eight fields makes CopyTo throw.
                    string[] lsbosscontent = new string[] { "0", "0", "SkillName", "0", "0", "0", "0", "0"};
                    string[] orilsbosscontent = data.EnterEvents[i].EventContent.Split(',');
                    orilsbosscontent.CopyTo(lsbosscontent, 0);
                    int showbossid = int.Parse(lsbosscontent[6]);
                    showbossid = stageDesigner.stageData.Id * 10000 + showbossid % 10000;
                    lsbosscontent[6] = showbossid.ToString();
                    data.EnterEvents[i].EventContent = lsbosscontent[0] + "," + lsbosscontent[1] + "," + lsbosscontent[2] + "," + lsbosscontent[3] + "," + lsbosscontent[4] + "," + lsbosscontent[5] + "," + lsbosscontent[6] + "," + lsbosscontent[7];
                    break;
                case TriggerEventType.MoveCamera:
                    // MoveCamera content is semicolon separated with the target id first. Only the
                    // first four fields are written back, and fewer than four makes the index
                    // throw.
                    string[] lscontent = data.EnterEvents[i].EventContent.Split(';');
                    int moveToId = int.Parse(lscontent[0]);
                    moveToId = stageDesigner.stageData.Id * 10000 + moveToId % 10000;
                    lscontent[0] = moveToId.ToString();
                    data.EnterEvents[i].EventContent = lscontent[0] + ";" + lscontent[1] + ";" + lscontent[2] + ";" + lscontent[3];
                    break;
                case TriggerEventType.SceneBuff:
                    int lssceneBuffId = int.Parse(data.EnterEvents[i].EventContent);
                    lssceneBuffId = stageDesigner.stageData.Id * 10000 + lssceneBuffId % 10000;
                    data.EnterEvents[i].EventContent = lssceneBuffId.ToString();
                    break;
            }
            // Each event row is saved under its rewritten id before that id is added to the list.
            _ds.CreateTable<TriggerEventData>();
            _ds.Save(data.EnterEvents[i], data.EnterEvents[i].Id);
            data.EnterEventIDs.Add(data.EnterEvents[i].Id);
        }
        data.CompleteEventIDs.Clear();
        // Complete events go through the same rewrites as enter events and rebuild
        // CompleteEventIDs the same way.
        for (int i = 0; i < data.CompleteEvents.Count; i++)
        {
            data.CompleteEvents[i].Id = stageDesigner.stageData.Id * 10000 + data.CompleteEvents[i].Id % 10000;
            switch (data.CompleteEvents[i].EventType)
            {

                case TriggerEventType.OpenDoor: int openid = int.Parse(data.CompleteEvents[i].EventContent);
                    openid = stageDesigner.stageData.Id * 10000 + openid % 10000;
                    data.CompleteEvents[i].EventContent = openid.ToString();
                    break;
                case TriggerEventType.CloseDoor: int closeid = int.Parse(data.CompleteEvents[i].EventContent);
                    closeid = stageDesigner.stageData.Id * 10000 + closeid % 10000;
                    data.CompleteEvents[i].EventContent = closeid.ToString();
                    break;
                case TriggerEventType.BossShow:
                    string[] lsbosscontent = new string[] { "0", "0", "SkillName", "0", "0", "0", "0", "0" };
                    string[] orilsbosscontent = data.CompleteEvents[i].EventContent.Split(',');
                    orilsbosscontent.CopyTo(lsbosscontent, 0);
                    int showbossid = int.Parse(lsbosscontent[6]);
                    showbossid = stageDesigner.stageData.Id * 10000 + showbossid % 10000;
                    lsbosscontent[6] = showbossid.ToString();
                    data.CompleteEvents[i].EventContent = lsbosscontent[0] + "," + lsbosscontent[1] + "," + lsbosscontent[2] + "," + lsbosscontent[3] + "," + lsbosscontent[4] + "," + lsbosscontent[5] + "," + lsbosscontent[6] + "," + lsbosscontent[7];
                    break;
                case TriggerEventType.MoveCamera:
                    string[] lscontentchild = data.CompleteEvents[i].EventContent.Split(';');
                    int moveToId = int.Parse(lscontentchild[0]);
                    moveToId = stageDesigner.stageData.Id * 10000 + moveToId % 10000;
                    lscontentchild[0] = moveToId.ToString();
                    data.CompleteEvents[i].EventContent = lscontentchild[0] + ";" + lscontentchild[1] + ";" + lscontentchild[2] + ";" + lscontentchild[3];
                    break;
                case TriggerEventType.SceneBuff:
                    int lssceneBuffId = int.Parse(data.CompleteEvents[i].EventContent);
                    lssceneBuffId = stageDesigner.stageData.Id * 10000 + lssceneBuffId % 10000;
                    data.CompleteEvents[i].EventContent = lssceneBuffId.ToString();
                    break;
            }
            _ds.CreateTable<TriggerEventData>();
            _ds.Save(data.CompleteEvents[i], data.CompleteEvents[i].Id);
            data.CompleteEventIDs.Add(data.CompleteEvents[i].Id);
        }
        _ds.CreateTable<TriggerData>();
        // The transform is copied only at save time, so any move since the last save is stored
        // now.
        data.Position = transform.position;
        data.EulerAngles = transform.eulerAngles;
        data.Scale = transform.localScale;
        for (int i = 0; i < data.Doors.Count; i++)
        {
            // Door ids get the same stage-prefix rewrite as the OpenDoor and CloseDoor contents
            // that point at them.
            data.Doors[i] = stageDesigner.stageData.Id * 10000 + data.Doors[i] % 10000;
        }
        //StageId移动到最后
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        // Returns what DataService.Save returns for the trigger row; the event rows are already
        // saved by this point.
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        // Deletes the trigger row only; its event rows are not removed here.
        return _ds.Delete(data);
    }
}
