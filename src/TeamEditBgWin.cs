/*
 * Shows up to three hero models for team editing, placed on anchor objects named 0, 1 and 2 under
 * the scene object TeamEditExhibition, which is loaded through UIWindowController when missing.
 * OnPreOpen collects the anchors and turns on the team-edit camera. AddSubscribe then shows or
 * hides the anchors by the team's MaxHeroCount and subscribes to each slot's hero id, one frame
 * apart. A slot change destroys the old model and, unless the id is -1, builds a new scaled one.
 * Closing turns the camera off and destroys all models.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UniRx;

public class TeamEditBgWin : UIBaseWindow
{
    private GameObject mGoHeroRoot;

    private GameObject mGoMiddleHero;
    private GameObject mGoLeftHero;
    private GameObject mGoRightHero;

	/// <summary>
	/// Anchors in slot order: index 0 holds the middle hero, 1 the left and 2 the right. The list
	/// is filled in OnPreOpen and cleared in OnPreClose.
	/// </summary>
	private List<GameObject> mHeroDragHandles = new List<GameObject>();
    
    private TeamEditBiz mTeamEditBiz;

    /// <summary>
    /// Returns null when index is at or past the filled anchors, for example while the list is
    /// empty before open or after close.
    /// </summary>
    public GameObject GetDragHandler(int index)
    {
        if(index >= mHeroDragHandles.Count)
        {
            return null;
        }

        return mHeroDragHandles[index];
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mGoHeroRoot = this.gameObject;

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // 展示英雄
        var itemPrefab = GameObject.Find("TeamEditExhibition");
        if(itemPrefab == null)
        {
            Singleton<UIWindowController>.Instance.LoadTeamEditExhibition();
            itemPrefab = GameObject.Find("TeamEditExhibition");
        }

        // Expects children named 0, 1 and 2 under TeamEditExhibition. Each anchor's scale is reset
        // to one, so the only scale applied is the one set on the hero model.
        for (int i = 0; i < 3; ++i)
        {
            mHeroDragHandles.Add(itemPrefab.transform.Find(i.ToString()).gameObject);
			mHeroDragHandles [i].transform.localScale = Vector3.one;
        }

		CameraManager.TeamEditCamera.enabled = true;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Clearing is needed because OnPreOpen appends; without it, a second open would add three
        // more entries behind the old ones.
        mHeroDragHandles.Clear();

		CameraManager.TeamEditCamera.enabled = false;
    }

    /// <summary>
    /// Each remaining model has its sound effects stopped in SFXPlay before it is destroyed, the
    /// same order the slot handlers use.
    /// </summary>
    protected override void OnAfterClose()
    {
        if (mGoMiddleHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoMiddleHero);
            Destroy(mGoMiddleHero);
        }
        if (mGoLeftHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoLeftHero);
            Destroy(mGoLeftHero);
        }
        if (mGoRightHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoRightHero);
            Destroy(mGoRightHero);
        }

        base.OnAfterClose();
    }

    /// <summary>
    /// Reads mHeroDragHandles, so it depends on OnPreOpen having filled the list first. For
    /// example, with MaxHeroCount 2, anchors 0 and 1 are shown and anchor 2 is hidden. The slot
    /// subscriptions themselves start in a coroutine.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        mTeamEditBiz = windowBiz as TeamEditBiz;

        int maxHeroCount = mTeamEditBiz.mBattleTeamBiz.MaxHeroCount;
        for (int i = 0; i < mHeroDragHandles.Count; i++)
        {
            if (i < maxHeroCount)
            {
                mHeroDragHandles[i].SetActive(true);
            }
            else
            {
                mHeroDragHandles[i].SetActive(false);
            }
        }

        StartCoroutine(Co_AddSubscribe());
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
    }
    
    /// <summary>
    /// Replaces the middle model. Any current model is stopped and destroyed first, so a null
    /// heroInfo simply leaves the slot empty.
    /// </summary>
    private void OnMiddleHeroChange(HeroModule.BoHeroInList heroInfo)
    {
        // 中间的人
        if (mGoMiddleHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoMiddleHero);
            Destroy(mGoMiddleHero);
        }
        if (heroInfo == null)
        {
            return;
        }
        mGoMiddleHero = LoadActor(heroInfo.id, mHeroDragHandles[0].transform);
        if (mGoMiddleHero == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        mGoMiddleHero.SetActive(true);

        RefActor refActor = RefActor.GetRefData(heroInfo.id);

        // HeroInfoWinActorScale is multiplied by 0.01, so 150 gives 1.5. That factor is applied to
        // the model and to every particle system's startSize and startSpeed, so the effects scale
        // with the body. GetComponentsInChildren(true) includes inactive children.
        float scale = refActor.HeroInfoWinActorScale * 0.01f;

        mGoMiddleHero.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
        mGoMiddleHero.transform.localPosition = Vector3.zero;
        mGoMiddleHero.transform.eulerAngles = new Vector3(0f, 0f, 0f);

        ParticleSystem[] particles = mGoMiddleHero.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].startSize *= scale;
                particles[i].startSpeed *= scale;
            }
        }
	}

    /// <summary>
    /// Same steps as OnMiddleHeroChange, but for anchor 1. Here SetActive runs after the transform
    /// is set rather than before.
    /// </summary>
    private void OnLeftHeroChange(HeroModule.BoHeroInList heroInfo)
    {
        // 左侧的人
        if (mGoLeftHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoLeftHero);
            Destroy(mGoLeftHero);
        }
        if (heroInfo == null)
        {
            return;
        }
        mGoLeftHero = LoadActor(heroInfo.id, 
            mHeroDragHandles[1].transform);
        if (mGoLeftHero == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        RefActor refActor = RefActor.GetRefData(heroInfo.id);

        float scale = refActor.HeroInfoWinActorScale * 0.01f;
        
        mGoLeftHero.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
        mGoLeftHero.transform.localPosition = Vector3.zero;
        mGoLeftHero.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        mGoLeftHero.SetActive(true);

        ParticleSystem[] particles = mGoLeftHero.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].startSize *= scale;
                particles[i].startSpeed *= scale;
            }
        }
    }

    /// <summary>
    /// Same steps as OnLeftHeroChange, but for anchor 2.
    /// </summary>
    private void OnRightHeroChange(HeroModule.BoHeroInList heroInfo)
    {
        // 右侧的人
        if (mGoRightHero != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoRightHero);
            Destroy(mGoRightHero);
        }
        if (heroInfo == null)
        {
            return;
        }
        mGoRightHero = LoadActor(heroInfo.id, 
            mHeroDragHandles[2].transform);
        if (mGoRightHero == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        RefActor refActor = RefActor.GetRefData(heroInfo.id);

        float scale = refActor.HeroInfoWinActorScale * 0.01f;
        
        mGoRightHero.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
        mGoRightHero.transform.localPosition = Vector3.zero;
        mGoRightHero.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        mGoRightHero.SetActive(true);

        ParticleSystem[] particles = mGoRightHero.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].startSize *= scale;
                particles[i].startSpeed *= scale;
            }
        }
    }

    /// <summary>
    /// Instantiates the model given by RefActor.ModelId and parents it under the anchor. It then
    /// sets the model up for exhibition, swaps its animator controller through ChangeAnimation with
    /// the NoneShow and Victory_1 names, and plays Show. Position, rotation and scale are left to
    /// the caller.
    /// </summary>
    private GameObject LoadActor(int id, Transform parent)
    {
        RefActor refActor = RefActor.GetRefData(id);
        int modelId = refActor.ModelId;
        GameObject goRes = Singleton<LocalAssetMgr>.Instance.Load_Actor(modelId);

        GameObject goModel = (GameObject)GameObject.Instantiate(goRes);
        goModel.transform.SetParent(parent);

        Actor actor = goModel.GetComponent<Actor>();

        actor.Exhibition(true, refActor, ActorMatType.InGame);
        actor.Animator.runtimeAnimatorController = (RuntimeAnimatorController)Singleton<LocalAssetMgr>.Instance.ChangeAnimation(id, actor.Animator, "NoneShow", "Victory_1");
        actor.Animator.Play("Show");

        actor.DeadGroundHeight = true;
            

        return goModel;
    }

    /// <summary>
    /// The int overloads take the slot's id from the subscription. -1 clears the slot, and any
    /// other value shows the slot's current mHeroInfo rather than looking the id up. Passing null
    /// selects the BoHeroInList overload, since null cannot convert to int.
    /// </summary>
    private void OnMiddleSelectedChange(int heroId)
    {
        HeroOrder heroOrder = mTeamEditBiz.mHeroOrderList[0];

        if(heroId == -1)
        {
            this.OnMiddleHeroChange(null);
        }
        else
        {
            this.OnMiddleHeroChange(heroOrder.mHeroInfo);
        }
    }

    private void OnLeftHeroChange(int heroId)
    {
        HeroOrder heroOrder = mTeamEditBiz.mHeroOrderList[1];

        if(heroId == -1)
        {
            this.OnLeftHeroChange(null);
        }
        else
        {
            this.OnLeftHeroChange(heroOrder.mHeroInfo);
        }
    }

    private void OnRightHeroChange(int heroId)
    {
        HeroOrder heroOrder = mTeamEditBiz.mHeroOrderList[2];

        if (heroId == -1)
        {
            this.OnRightHeroChange(null);
        }
        else
        {
            this.OnRightHeroChange(heroOrder.mHeroInfo);
        }
    }

    /// <summary>
    /// Each of the three subscriptions starts one frame after the previous one, so the slots are
    /// first built across three consecutive frames. All three go into subscribe alongside the
    /// window's other subscriptions.
    /// </summary>
    private IEnumerator Co_AddSubscribe()
    {
        // 开始之后需要等待一帧再订阅，因为目前的订阅机制是外部code主动刷新一遍后再订阅
        // 中间英雄
        yield return null;
        subscribe.Add(mTeamEditBiz.mHeroOrderList[0].mInHeroId.Subscribe(x =>
        {
            OnMiddleSelectedChange(x);
        }));

        // 左侧英雄
        yield return null;
        subscribe.Add(mTeamEditBiz.mHeroOrderList[1].mInHeroId.Subscribe(x =>
        {
            OnLeftHeroChange(x);
        }));

        // 右侧英雄
        yield return null;
        subscribe.Add(mTeamEditBiz.mHeroOrderList[2].mInHeroId.Subscribe(x =>
        {
            OnRightHeroChange(x);
        }));
    }
}
