/*
 * Runs a timed wall that swallows bullets. Init supplies the caster and HitData. Update switches
 * the BoxCollider on after EffectiveDelay and off for good at Duration. While the collider is on,
 * OnTriggerEnter recycles each entering bullet that has a shooter on another layer and does not
 * ignore wind walls, optionally playing a devour effect.
 */
using UnityEngine;

public class WindWallController : MonoBehaviour
{
    Actor caster;
    float CurTime;
    int skillID;
    HitData hitData;
    BoxCollider collider;
    bool isTimeOver = false;


    public void Init(Actor _caster, int _skillID, HitData _hitData)
    {
        caster = _caster;
        hitData = _hitData;
        CurTime = 0;
        skillID = _skillID;
        isTimeOver = false;
    }

    public HitData GetHitData()
    {
        return hitData;
    }


    void Awake()
    {
        collider = gameObject.GetComponent<BoxCollider>();
        // Kept off so that nothing is blocked before Init and the delay.
        collider.enabled = false;
    }


    void OnTriggerEnter(Collider other)
    {
        if (isTimeOver)
            return;

        BulletCtrl bullet = other.gameObject.GetComponent<BulletCtrl>();
        if (bullet != null && !bullet.GetIsIgnoreWindWall() && bullet.GetShooter() != null && bullet.GetShooter().gameObject.layer != gameObject.layer)
        {
            if (hitData.WindWallDevourEffect != 0)
            {
                // The effect plays at the wall's surface point nearest the bullet, and its yaw is
                // matched to the wall.
                GameObject attackEffect = Singleton<SFXPlay>.Instance.PlayInPos(collider.ClosestPointOnBounds(bullet.gameObject.transform.position), RefSkillEffect.GetRefData(hitData.WindWallDevourEffect).EffectName);
                attackEffect.transform.eulerAngles = Unity.SetY(attackEffect.transform.eulerAngles, gameObject.transform.eulerAngles.y);
            }
            Singleton<LocalAssetMgr>.Instance.RecycleEffect(bullet.gameObject);
        }
    }

    void Update()
    {
        if (hitData == null || isTimeOver)
            return;

        // A Duration of 0 runs no timer, so the collider never switches on. With EffectiveDelay
        // 0.2 and Duration 5, the wall is active from 0.2 to 5 seconds.
        if (hitData.Duration != 0)
        {
            CurTime += Time.deltaTime;
            if (CurTime >= hitData.EffectiveDelay && !collider.enabled)
            {
                collider.enabled = true;
            }
            if (CurTime >= hitData.Duration)
            {
                isTimeOver = true;
                collider.enabled = false;
            }
        }
    }
}
