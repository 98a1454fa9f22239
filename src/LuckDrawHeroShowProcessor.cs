/*
 * Shows a newly drawn hero on a dedicated camera. ShowNewHero starts a coroutine that plays an
 * effect, fills in the name, class icon and stars, and spawns the hero model, optionally adding a
 * shard-conversion note. After a configured delay, the player may close the view. Closing destroys
 * the spawned model, turns off the camera and effect, hides the panel and runs the stored callback
 * once. Only one callback is held, so calling ShowNewHero again before closing replaces the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawHeroShowProcessor : SingletonMonoBehaviour<LuckDrawHeroShowProcessor>
{
    public Transform HeroShowPoint;
    public Transform EffectPlayPoint;
    public StarLevelControl slvHero;
    public Text heroName;
    public Image imgClassIcon;
    public GraphicRaycaster graphicRaycaster;
    public Button btnClose;
    public Text txtTransformShardTip;
    public Text txtEnsureTips;

    Actor curShowActor;
    int actorId;

    Dictionary<int, GameObject> actorGameObjectDict = new Dictionary<int, GameObject>();

    private Action heroShowCallBack;

    void Start()
    {
        // Input stays off until the coroutine's delay has passed, so the view can't be closed
        // while the hero is appearing.
        graphicRaycaster.enabled = false;
        graphicRaycaster.gameObject.SetActive(false);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    //英雄名字。
    //英雄职业。
    //英雄形象。
    //英雄升星。
    public void ShowNewHero(int _actorId, int _heroStarLevel, Action _callBack, bool _isActive = false, int _shardCount = 0)
    {
        heroShowCallBack = _callBack;
        graphicRaycaster.gameObject.SetActive(true);
        StartCoroutine(Co_HeroShow(_actorId, _heroStarLevel, _isActive, _shardCount));
    }

    IEnumerator Co_HeroShow(int _actorId, int _heroStarLevel, bool _isActive = false, int _shardCount = 0)
    {
        if(CameraManager.LuckDrawCamera != null)
        {
            CameraManager.LuckDrawCamera.enabled = true;
        }

        // Stored in the field so BtnClose_OnClick can find the spawned model in
        // actorGameObjectDict.
        actorId = _actorId;

        Singleton<SFXPlay>.Instance.Play(EffectPlayPoint.gameObject, "movie_Divine_1");
        txtEnsureTips.gameObject.SetActive(false);
        btnClose.enabled = false;
        DrawHeroBasicInfo(_actorId, _heroStarLevel);

        if (_isActive)
        {
            txtTransformShardTip.gameObject.SetActive(true);
            DrawShardConvertInfo(_actorId, _heroStarLevel, _shardCount);
        }
        else
        {
            txtTransformShardTip.gameObject.SetActive(false);
        }

        // The close button and raycaster stay disabled until this delay has passed.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("LuckDrawHeroShowEnsureDelay"));
        //激活点击关闭。
        curShowActor.gameObject.GetComponent<CharacterController>().enabled = true;
        txtEnsureTips.gameObject.SetActive(true);
        btnClose.enabled = true;
        graphicRaycaster.enabled = true;
    }

    //确认关闭。
    void BtnClose_OnClick()
    {
        GameObject obj = null;
        // Nothing is destroyed if no model was recorded for actorId.
        actorGameObjectDict.TryGetValue(actorId,out obj);
        if (obj!=null)
        {
            Singleton<SFXPlay>.Instance.Stop(obj);
            UnityEngineExtends.Destroy(obj);
            actorGameObjectDict.Remove(actorId);
        }

        curShowActor = null;
        
        graphicRaycaster.enabled = false;

        if (CameraManager.LuckDrawCamera != null)
        {
            CameraManager.LuckDrawCamera.enabled = false;
        }

        Singleton<SFXPlay>.Instance.Stop(EffectPlayPoint.gameObject, "movie_Divine_1");
        graphicRaycaster.gameObject.SetActive(false);

        if(heroShowCallBack != null)
        {
            // The field is cleared before the call, so a callback that starts another show keeps
            // its new callback instead of having it wiped.
            Action callBack = heroShowCallBack;
            heroShowCallBack = null;
            callBack();
        }
    }

    //========================================内部方法===========================
    void DrawHeroBasicInfo(int _actorId, int _starLevel)
    {
        int actorId = _actorId;
        int starLevel = _starLevel;

        RefActor refActor = RefActor.GetRefData(_actorId);

        ActorClass actorClass = (ActorClass)refActor.Class;

        // Classes other than these three leave the previous sprite on the icon.
        switch (actorClass)
        {
            case ActorClass.dps:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_dps_Big");
                break;
            case ActorClass.tank:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_tank_Big");
                break;
            case ActorClass.heals:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_support_Big");
                break;
        }

        slvHero.SetMaxStarLevel(starLevel);
        slvHero.SetStarLevel(starLevel);
        heroName.text = GameMessage.GetLang(refActor.Name);

        var prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId,false);
        
        var 
        obj = Instantiate(prefab) as GameObject;
        Actor actor = obj.GetComponent<Actor>();
        if (actor == null) CatDebugger.LogError("actor=null Race_" + refActor.ModelId);
        curShowActor = actor;
        actor.Exhibition(true, refActor);
        actor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(actorId, actor.Animator, "NoneShow", "Victory_1") as RuntimeAnimatorController;
        // The model's scale is HeroInfoWinActorScale times 0.025; a value of 40 gives a scale of
        // 1.
        actor.transform.SetParentEx(HeroShowPoint, Vector3.zero, Quaternion.identity, Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f));
        actor.Animator.Play("Show");

        //actorcontroller
        UGUITool.AddMissingComponent<ActorExhibitCtrl>(actor.gameObject);
        // Entries are keyed by actor id, so showing the same hero twice before closing replaces
        // the first entry. Only the newer model is then destroyed on close.
        actorGameObjectDict[actorId] = actor.gameObject;
    }

    void DrawShardConvertInfo(int _actorId, int _starLevel, int _shardCount)
    {
        int curStarLevel = HeroModule.BizHero.GetBoHero(_actorId, true).starLevel.Value;
        int canActiveStarLevel = _starLevel;
        string name = GameMessage.GetLang("$Win_Main_03");
        txtTransformShardTip.gameObject.SetActive(true);
        // The format arguments are the owned hero's current star level, the drawn star level, a
        // localized label and the shard count.
        txtTransformShardTip.text = string.Format(GameMessage.GetLang("LuckDrawHeroConvertToShard"), curStarLevel, canActiveStarLevel, name, _shardCount);
    }
}
