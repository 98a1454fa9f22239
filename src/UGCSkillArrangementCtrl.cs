/*
 * Builds the list of skill items that can be dragged from, rebuilding it whenever the bound
 * business object's available attack skill id list emits. InitCtrl drops earlier subscriptions
 * before subscribing again, and OnDisable drops them too, so after a disable the list stops
 * updating until InitCtrl is called again. OnInitGUI must run first so the list container is
 * cached.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class UGCSkillArrangementCtrl : MonoBehaviour
{
    private GameObject mGoSkillItemList;
    private UGCBiz mUGCBiz;

    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();

    public void OnInitGUI()
    {
        mGoSkillItemList = transform.Find("Go_ScrollRect/Go_SkillItemList").gameObject;
    }

    public void InitCtrl(UGCBiz ugcBiz)
    {
        mUGCBiz = ugcBiz;

        // Disposing old subscriptions first keeps repeated InitCtrl calls from stacking handlers
        // on one or more sources.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();

        subscribe.Add(mUGCBiz.mAtkAvaliableSkillIds.Subscribe(x => { OnAtkAvaliableSkillIdsChange(x); }));
    }

    void OnDisable()
    {
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    void OnAtkAvaliableSkillIdsChange(List<int> avaliableList)
    {
		ClearList();

        var bo = mUGCBiz.GetBoUGCItem();

		// One prefab is loaded per rebuild and cloned once per id, each item made a drag source
		// for that skill.
		GameObject goSkillPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCSkillItem", false, true);
        for (int i = 0; i < avaliableList.Count; ++i)
        {
			GameObject go = GameObject.Instantiate(goSkillPrefab) as GameObject;
			UGUITool.SetParentEx(mGoSkillItemList.transform, go.transform);
			go.name = "Skill_" + i;
			go.GetComponent<UGCSkillItemCtrl>().InitCtrl(UGCItemCtrlState.DragSource, avaliableList[i], mUGCBiz, bo);
			go.SetActive(true);
        }
    }

    private void ClearList()
    {
        int childCnt = mGoSkillItemList.transform.childCount;
        // Destroy takes effect at the end of the frame, so childCount stays valid while looping by
        // index.
        for (int i = 0 ; i < childCnt; ++i)
        {
            GameObject.Destroy(mGoSkillItemList.transform.GetChild(i).gameObject);
        }
    }
}
