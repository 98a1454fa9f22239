/*
 * Replays the outcome of one rob battle with two 3D actors and then opens the victory or failure
 * window. OnInitGUI binds the two info panels and instantiates the RobBattle camera rig, and
 * AddSubscribe passes the model at winBiz.playerIndex to Init, which fills the panels, spawns both
 * actors facing each other and starts PlayAction. After 0.3 seconds only the winner gets its
 * attack clip, and its animation events drive the rest: each skill event makes the other actor
 * play the hurt clip, and completion sets the win and lose clips and opens the result window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RobBattleWin : UIBaseWindow
{

    private RobBattlePlayer hero;
    private RobBattlePlayer enemy;


    private RobBattleActor heroActor;
    private RobBattleActor enemyActor;

    private Transform Hero_Position;
    private Camera HeroStroycamera;
    private GameObject bgImage;
    private RobBiz winBiz;

    //是否远程
    private bool heroRang;
    private bool enemyRang;

    //远程打击次数
    private int rangHitMax;
    //当前打击次数
    private int currentHit;
    private bool isWin;

    private string hurtClip = "Hurt_U_1";
    private string loseClip = "Death_1";
    private string winClip = "Victory_1";

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject heroGo = transform.Find("Go_RobBattle/Go_PlayInfo").gameObject;
        GameObject enemyGo = transform.Find("Go_RobBattle/Go_EnemyInfo").gameObject;
        hero= new RobBattlePlayer(heroGo);
        enemy= new RobBattlePlayer(enemyGo);
        bgImage = transform.Find("Go_RobBattle/Go_Background").gameObject;
        GameObject go = (GameObject)Resources.Load("Camera/RobBattle");
        GameObject robCamera = (GameObject)GameObject.Instantiate(go);
        // Actors are parented to Hero_Position, so the positions set in Init are local to it.
        Hero_Position = robCamera.transform.Find("Hero_Position").transform;
        HeroStroycamera = robCamera.transform.Find("HeroCamera").GetComponent<Camera>();
        // GameObject.Find returns null when no active GameSound object exists, so one must be in
        // the scene.
        GameObject soundGo=GameObject.Find("GameSound");
        soundGo.transform.localPosition = new Vector3(3.04f, 6001f, 0.11f);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Unity's null check is also true for a destroyed camera, so a lost rig is rebuilt before
        // it is enabled.
        if (!HeroStroycamera)
        {
            GameObject go = (GameObject)Resources.Load("Camera/RobBattle");
            GameObject robCamera = (GameObject)GameObject.Instantiate(go);
            Hero_Position = robCamera.transform.Find("Hero_Position").transform;
            HeroStroycamera = robCamera.transform.Find("HeroCamera").GetComponent<Camera>();
        }
        HeroStroycamera.enabled = true;
        // Paired with UnregisterMsg in OnPreClose; a RobQuickEnd message while the window is open
        // destroys both actors through CloseBattleWin.
        MsgSender.RegisterMsg(SendType.RobQuickEnd, CloseBattleWin);
        // While the window is open the background sits on the 3D root's normal canvas, and
        // OnPreClose moves it back under this window; a zero sizeDelta makes its rect match its
        // anchors.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, bgImage.transform);
        RectTransform rect= bgImage.GetComponent<RectTransform>();
        rect.sizeDelta=new Vector2(0, 0);
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
        Init(winBiz.robBattleModelList[winBiz.playerIndex]);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removes the handlers added in CreateActor before the actors are destroyed below.
        heroActor.AnimationEnd -= AnimationEnd;
        heroActor.OnActorSkillEvent -= OnActorSkillEvent;
        heroActor.OnActorSkillComplete -= OnActorSkillComplete;

        enemyActor.AnimationEnd -= AnimationEnd;
        enemyActor.OnActorSkillEvent -= OnActorSkillEvent;
        enemyActor.OnActorSkillComplete -= OnActorSkillComplete;
        HeroStroycamera.enabled = false;
        MsgSender.UnregisterMsg(SendType.RobQuickEnd, CloseBattleWin);
        UGUITool.SetParentEx(gameObject.transform, bgImage.transform);
        // Unity's bool check skips an actor that is already destroyed, for example by
        // CloseBattleWin.
        if (heroActor)
        {
            Object.Destroy(heroActor.gameObject);
        }
        if (enemyActor)
        {
            Object.Destroy(enemyActor.gameObject);
        }
    }

    // 初始化战斗参数
    public void Init(RobBattleModel model)
    {
        currentHit = 0;
        hero.Init(model.hero);
        enemy.Init(model.enemy);
        heroRang = model.hero.IsLongRange;
        heroActor = CreateActor(model.hero.GetActorId);
        // The hero stands at x 1.9 facing left and the enemy at x -1.84 facing right, so they face
        // each other; root motion is off, so only this code moves them.
        heroActor.transform.localPosition = new Vector3(1.9f, 0, 0);
        
        heroActor.GetAnimator.applyRootMotion = false;
        heroActor.transform.forward = Vector3.left;

        enemyRang = model.enemy.IsLongRange;
        enemyActor = CreateActor(model.enemy.GetActorId);
        enemyActor.transform.localPosition = new Vector3(-1.84f, 0, 0);
        enemyActor.GetAnimator.applyRootMotion = false;
        enemyActor.transform.forward = Vector3.right;
        StartCoroutine(PlayAction(model));
    }

    // 播放战斗结果动作
    IEnumerator PlayAction(RobBattleModel model)
    {
        yield return new WaitForSeconds(0.3f);
        int actorId = 0;
        isWin = model.IsWin;
        // Only the winning side is animated here. Its clip and shift come from RefRobBattleData
        // for its actor id, and the shift is added to the hero's x but subtracted from the
        // enemy's: with distence 0.5 the hero goes from 1.9 to 2.4, or the enemy from -1.84 to
        // -2.34.
        if (model.IsWin)
        {
            actorId = model.hero.GetActorId;
            RefRobBattleData data = RefRobBattleData.GetRefData(actorId);
            heroActor.SetAnimClip(data.animClip);
            heroActor.transform.localPosition += new Vector3(data.distence, 0, 0);

            if (model.hero.IsLongRange)
            {
                rangHitMax = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(model.hero.GetSkillId).HitDataList.Count;
            }
        }
        else
        {
            actorId = model.enemy.GetActorId;
            RefRobBattleData data = RefRobBattleData.GetRefData(actorId);
            enemyActor.SetAnimClip(data.animClip);
            enemyActor.transform.localPosition -= new Vector3(data.distence, 0, 0);
            if (model.enemy.IsLongRange)
            {
                rangHitMax = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(model.enemy.GetSkillId).HitDataList.Count;
            }
        }
    }

    private void hideActor(GameObject heroGo, int modelId)
    {
        // Turns the spawned actor into a display-only model: it switches to GUI materials and
        // removes the attack handling, AI and SFX helper components that are present; Actor is
        // used without a check, so the prefab needs one.
        ActorAttackedDeal deal = heroGo.GetComponent<ActorAttackedDeal>();
        ControledActorAI ai = heroGo.GetComponent<ControledActorAI>();
        Actor actor = heroGo.GetComponent<Actor>();
        actor.SwitchMatByType(ActorMatType.GUI, modelId);
        SFXEventHelper sfx = heroGo.GetComponent<SFXEventHelper>();
        if (deal)
        {
            Object.Destroy(deal);
        }
        if (ai)
        {
            Object.Destroy(ai);
        }
        if (sfx)
        {
            Object.Destroy(sfx);
        }
    }

    /// <summary>
    /// 创造actor
    /// </summary>
    /// <param name="actorId"></param>
    /// <returns></returns>
    private RobBattleActor CreateActor(int actorId)
    {
        RefActor refData = RefActor.GetRefData(actorId);
        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Actor(refData.ModelId);
        // Instantiated at the origin and then parented with SetParent, which keeps the world
        // position until Init sets the local position.
        GameObject gameObj =(GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
        hideActor(gameObj, refData.ModelId);       
        RobBattleActor actor = UGUITool.AddMissingComponent<RobBattleActor>(gameObj);
        gameObj.SetActive(true);
        gameObj.transform.SetParent(Hero_Position);
        actor.Exhibition(actorId);
        actor.AnimationEnd += AnimationEnd;
        actor.OnActorSkillEvent += OnActorSkillEvent;
        actor.OnActorSkillComplete += OnActorSkillComplete;
        actor.GetAnimator.SetBool("rob",false);
        actor.transform.localScale = new Vector3(refData.ActorScale, refData.ActorScale, refData.ActorScale);
        
        return actor;
    }

    private void AnimationEnd()
    {
    }

    private void OnActorSkillEvent(RobBattleActor actor)
    {
        // Whichever actor fires the hit event, the other one plays the hurt clip; repeated hits
        // reuse the same clip name, so SetAnimClip skips the controller swap but still restarts
        // the Show state.
        if (actor != heroActor)
        {
            heroActor.SetAnimClip(hurtClip);
        }
        else
        {
            enemyActor.SetAnimClip(hurtClip);
        }
    }

    private void OnActorSkillComplete(RobBattleActor actor)
    {
        // The result window is chosen from winBiz.robResultModel, not from the IsWin of the model
        // passed to Init.
        setActorWinClip(actor);
        if (winBiz.robResultModel.IsWin)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("RobVictoryWin", winBiz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("RobFailureWin", winBiz);
        }
    }

    private void setActorWinClip(RobBattleActor actor)
    {
        // The actor whose skill completed is treated as the winner; its isOver is set so its
        // AnimationEnd fires once the win state has played through.
        if (actor == heroActor)
        {
            heroActor.isOver=true;
            heroActor.SetAnimClip(winClip);
            enemyActor.SetAnimClip(loseClip);
        }
        else
        {
            enemyActor.isOver=true;
            heroActor.SetAnimClip(loseClip);
            enemyActor.SetAnimClip(winClip);
        }
        // Has to follow the SetAnimClip calls, because SetAnimClip resets rob to false.
        actor.GetAnimator.SetBool("rob",true);
    }
    private void CloseBattleWin(params object[] _objs)
    {
        // The message arguments are not read; both actors are destroyed directly.
        Object.Destroy(heroActor.gameObject);
        Object.Destroy(enemyActor.gameObject);
    }

    class RobBattlePlayer
    {
        private Text lvText;
        private Text nameText;
        private Text battleValue;
        /// <summary>
        /// Binds the level, name and power labels under one side's info panel; Init then writes the
        /// model's values into them as text.
        /// </summary>
        public RobBattlePlayer(GameObject go)
        {
            lvText = UGUITool.GetChildControl<Text>(go, "Go_Name/Txt_Level");
            nameText = UGUITool.GetChildControl<Text>(go, "Go_Name/Txt_Name");
            battleValue = UGUITool.GetChildControl<Text>(go, "Go_Power/Txt_Num");
        }
        public void Init(RobBattleModel.RobPlayerModel model)
        {
            lvText.text = model.GetLevel.ToString();
            nameText.text = model.GetName.ToString();
            battleValue.text = model.GetBattleValue.ToString();
        }
    }
}
