/*
 * Holds a caged NPC actor. Init turns off the actor's AI and marks it protected, and Update keeps
 * it that way until the main hero comes close on the XZ plane. Within 10 units the actor shows a
 * help line once. Within 3 units the cage opens, the actor moves to a point in front of it and a
 * SaveNpc message is sent. After release the AI comes back after 1 second and the cage is
 * destroyed after 4 seconds. Update does nothing in Novice dungeons, and DoSave opens the cage and
 * walks the actor to a fixed position.
 */
using UnityEngine;
using System.Collections;

public class Cage : MonoBehaviour
{
    private int id = 0;
    /// <summary>
    /// Both timers count down only after release, and Init never resets them.
    /// </summary>
    private float endTime = 1f;
    private float cageDestroyTime = 4f;
    private ActorInfo actorInfo = null;
    private Animator animator = null;
    private bool isTrigger = false;
    private float distance = 0;
    private bool isHelp = false;

    private Actor mainHero = null;
    
    private Vector3 pos;

    void Awake()
    {
        animator = transform.GetComponent<Animator>();
    }

    public void Init(ActorInfo _actorInfo)
    {
        actorInfo = _actorInfo;
        collider.enabled = true;

        if (actorInfo.Actor.AI.enabled == true)
        {
            actorInfo.Actor.EnableAIControl(false);
        }

        animator.SetTrigger("Closed");
        actorInfo.Actor.IsProtecting = true;

        this.isTrigger = false;
        this.isHelp = false;
        this.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        // Taken once at Init: 3 units along the actor's local z, in the actor's space at that
        // moment.
        pos = actorInfo.Actor.transform.TransformPoint(0,0, 3.0f);
    }

    void Update()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
            return;
        if (isTrigger == true)
        {
            endTime -= Time.deltaTime;
            cageDestroyTime -= Time.deltaTime;
            // Runs once, because the AI check fails after the actor's AI is turned back on.
            if (endTime < 0 && actorInfo.Actor.AI.enabled == false)
            {
				actorInfo.Actor.EnableAIControl(true);
                actorInfo.Actor.IsProtecting = false;
            }

            if (cageDestroyTime < 0)
            {
                DoDestroy();
            }
        }
        else
        {
			// Checked again on every caged frame, so any AI or protection change made elsewhere is
			// undone.
			if (actorInfo.Actor.AI.enabled == true)
            {
				actorInfo.Actor.EnableAIControl(false);
            }
			if(actorInfo.Actor.IsProtecting == false)
			{
				actorInfo.Actor.IsProtecting = true;
			}

            mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (mainHero != null)
            {

                // Height is ignored, so a hero on a ledge directly above still counts as near.
                distance = Vector2.Distance(new Vector2(actorInfo.Position.x, actorInfo.Position.z), new Vector2(mainHero.Position.x, mainHero.Position.z));

                if (distance <= 10f && isHelp == false)
                {
                    isHelp = true;
                    HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_1"));
                }

                // Setting isTrigger here moves later frames into the timer branch, so this release
                // runs once per Init.
                if (distance <= 3f)
                {
                    isTrigger = true;
                    actorInfo.PushAct(ActionCmd.TrackingPosition(pos));
                    HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_2"));
                    animator.SetTrigger("Open");
                    MsgSender.SendMsg(SendType.SaveNpc);

                }
            }
        }
    }

    private void DoDestroy()
    {
        UnityEngine.UnityEngineExtends.Destroy(this.gameObject);
    }

    public void DoSave()
    {
        if (actorInfo == null)
        {
            return;
        }
		
        animator.SetTrigger("Open");
        // Started by name, so renaming Co_DoSave breaks this call.
        StartCoroutine("Co_DoSave");
    }

    private IEnumerator Co_DoSave()
    {
        yield return new WaitForSeconds(0.5f);
        ActionCmd ac = ActionCmd.TrackingPositionStand(new Vector3(-23.74f, 4.16f, -55.6f), 0f);
        ac.waitForFinish = true;

        actorInfo.PushAct(ac);
		HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_2"));
    }
}
