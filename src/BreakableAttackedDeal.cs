/*
 * Handles a breakable scene object that explodes when an attack reaches it, or when an actor whose
 * body state is not Normal enters its trigger. DoExplosion acts only on its first call. It
 * disables the collider, drops items, optionally spawns a monster through the current dungeon
 * stage, sends a DungeonBreakBox message and removes the object from the stage's breakable list.
 * It then starts Dissolved, which plays the break animation and effect, sinks the object and
 * destroys it.
 */
using UnityEngine;
using System.Collections;
using PF;

public class BreakableAttackedDeal : UnderAttackDealwithBase
{
    public Transform boxA;
    [System.NonSerialized]
    public MovingObject mo;
    [System.NonSerialized]
    public int UnitID;//痔坋売姐
    private SkinnedMeshRenderer m_Renderer;
    private Animator m_Animator;
    /// <summary>
    /// Set by the first DoExplosion call, so later hits and trigger contacts do nothing.
    /// </summary>
    private bool explosion = false;
    public bool NoDrop = false;
    [System.NonSerialized]
    public bool IsExtraDrop = false;
    [System.NonSerialized]
    public bool IsRefreshMob = false;
    [System.NonSerialized]
    public int BreakableRefreshMobId = 0;

    public string blastEffect;     //爆炸特效

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();
        m_Renderer = boxA.GetComponent<SkinnedMeshRenderer>();
    }

    private IEnumerator Dissolved()
    {
        if (m_Animator)
        {
            m_Animator.Play("Broken");  //start broken
        }
        if (!string.IsNullOrEmpty(blastEffect))
        {
            Singleton<SFXPlay>.Instance.PlayInPos(transform.position, blastEffect);
        }
        // Polls every frame until layer 0 passes 95% of its normalized time, then waits one more
        // second.
        while (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.95f)
        { 
            yield return null;
        }
        yield return new WaitForSeconds(1);

        float dissolvedTime = Time.time;
        float _time = 0f;
 
        // Each frame subtracts the total elapsed time rather than a frame delta, so the sinking
        // speeds up. About one second in, the object drops roughly one unit per frame. The loop
        // ends a little over two seconds after sinking starts.
        while (_time <= 2f)
        {
            _time = Time.time - dissolvedTime;
            gameObject.transform.position = gameObject.transform.position - new Vector3(0,_time,0); //sank the box
            yield return null;
        }

        DestroyImmediate(gameObject);
    }

    protected override void RealAttackDealwith(AttackInfo _attackInfo)
    {
        DoExplosion(_attackInfo.hitPos);
    }

    private void DropItem()
    {
        DungeonStage curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (curStage != null)
        {
            curStage.DoBreakableDrop(this.gameObject.transform.position);
        }
        // Picks one random entry of DropId as a scene buff. The integer Random.Range excludes its
        // upper bound, so the index always stays in range.
        if (DropId.Length > 0)
        {
            int dropIndex = UnityEngine.Random.Range(0, DropId.Length);
            RefSceneBuff.CreateSceneBuff(DropId[dropIndex], gameObject.transform.position);
        }
        if(IsExtraDrop && curStage != null)
        {
            curStage.DoExtraDrop(this.gameObject.transform.position);
        }
    }

    public void DoExplosion(Vector3 _explosionPos)
    {
        DungeonStage curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (explosion)
            return;
        explosion = true;
        // Disabling the collider removes the object from later trigger and overlap checks while it
        // dissolves.
        if (collider != null)
        {
            collider.enabled = false;
        }
        if (!NoDrop)
        {
            DropItem();
        }
        if(IsRefreshMob && curStage != null)
        {
            curStage.RefreshMonsterInPos(BreakableRefreshMobId, transform.position, transform.eulerAngles);
        }
        StartCoroutine(Dissolved());
        MsgSender.SendMsg(SendType.DungeonBreakBox);
        if(curStage != null)
        {
            curStage.breakableList.Remove(this);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Actor actor = other.gameObject.GetComponent<Actor>();
        // Contact breaks the object only for an actor whose body state is not Normal. The blast
        // point is the closest point on the bounds to that actor, or the object's own position if
        // it has no collider.
        if (actor != null && actor.ActorState != EActorBodyState.Normal)
        {
            Vector3 _explosionPos = transform.position;
            if (collider != null)
            {
                _explosionPos = collider.ClosestPointOnBounds(other.transform.position);
            }
            DoExplosion(_explosionPos);
        }
    }

    public void SetBoxbActive(bool _bool)
    {
    }
}
