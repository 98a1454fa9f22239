/*
 * Draws a minimap of UGC actors: on subscribe it computes the world-to-minimap scale, then creates
 * one icon per actor UGCMapBiz already holds, and while open it adds an icon for each
 * UGCActorCreated message. Closing unregisters the message and clears the biz's actor dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UGCMapWin : UIBaseWindow
{
    private RectTransform mRectMap;
    private GameObject mGoMap;

    private UGCMapBiz mUGCMapBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mRectMap = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_Map");

        mGoMap = transform.Find("Go_Map").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Registered here and unregistered in OnPreClose, so actors created while the window is
        // closed get no icon from this handler.
        MsgSender.RegisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        MsgSender.UnregisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);

        //重新打开地图时需要把之前的内容重新创建...
        mUGCMapBiz.ClearUGCMapActorInfoDict();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        //计算小地图比例
        CatMathUtil.CalcWorldMapToMinScale(CatMathUtil.ugcWorldMapRect, mRectMap.rect);

        mUGCMapBiz = windowBiz as UGCMapBiz;

        // Runs after the scale is computed from the Go_Map rect, since icon positions come from
        // CatMathUtil.ConvertUGCMapPointToMinMap.
        InitWin();
    }

    private void InitWin()
    {
        Dictionary<UGCActorType, List<ActorInfo>> ugcMapActorInfoDictTemp = mUGCMapBiz.GetUGCMapActorInfoDict();
        // Visits every actor type and each actor in its list.
        Dictionary<UGCActorType, List<ActorInfo>>.Enumerator enumerator = ugcMapActorInfoDictTemp.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<UGCActorType, List<ActorInfo>> keyValuePair = enumerator.Current;
            for (int i = 0; i < keyValuePair.Value.Count; i++)
            {
                CreateActorInfoCtrl(keyValuePair.Key, keyValuePair.Value[i]);
            }
        }
    }

    private void OnActorInfoCreated(params object[] objs)
    {
        // Message payload: [0] is the actor type boxed as int, [1] is the actor object, either a
        // NewUGCMonster, whose actor data is taken, or the ActorInfo itself.
        UGCActorType ugcActorType = (UGCActorType)(int)objs[0];
        ActorInfo actorInfo = (objs[1] is NewUGCMonster) ? (objs[1] as NewUGCMonster).ActorData : (ActorInfo)objs[1];

        CreateActorInfoCtrl(ugcActorType, actorInfo);
    }
    private void CreateActorInfoCtrl(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        // Types with no prefab name get no icon.
        string prefabName = GetUGCPrefabName(ugcActorType, actorInfo);
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }
        GameObject goAsset = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName, false, true);
        GameObject go = UnityEngine.Object.Instantiate(goAsset) as GameObject;
        // Parented with the prefab's own local transform; the position is then overwritten from
        // the actor's map position.
        UGUITool.SetParentEx(mGoMap.transform, go.transform, go.transform.localPosition, go.transform.localRotation, go.transform.localScale);
        go.SetActive(true);
        go.GetComponent<UGCMapItemCtrl>().InitCtrl(actorInfo);
        go.GetComponent<RectTransform>().localPosition = CatMathUtil.ConvertUGCMapPointToMinMap(actorInfo.Position);
    }

    /// <summary>
    /// Attackers use blue prefabs and defenders monster or red prefabs; ifMap on the actor's ref
    /// data picks the boss or monster prefab over the soldier one, and any other type returns the
    /// empty string.
    /// </summary>
    private string GetUGCPrefabName(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        string prefabName = string.Empty;

        switch (ugcActorType)
        {
            case UGCActorType.UGCActorAtkPlayer:      //玩家,我方友军
                prefabName = "Go_UGCTeammate";
                break;
            case UGCActorType.UGCActorAtkMonster:
                //npc,攻击方
                if (actorInfo.Refdata.ifMap)
                {
                    prefabName = "Go_UGCBlueBoss";
                }
                else
                {
                    prefabName = "Go_UGCBlueSoldier";
                }
                break;
            case UGCActorType.UGCActorDefMonster:
                //npc,防守方
                if (actorInfo.Refdata.ifMap)
                {
                    prefabName = "Go_UGCMonster";
                }
                else
                {
                    prefabName = "Go_UGCRedSoldier";
                }
                break;
            default:
                break;
        }

        return prefabName;
    }
}
