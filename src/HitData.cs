using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hit of a skill, as authored on its hit event: how the hit finds its targets (sweep,
/// collider, bullet, trap, wind wall), what it deals (damage, skill phase, hit reaction and its
/// speeds and durations), what it spawns (bullets, traps, summons) and the camera and time effects
/// it plays. Distances are in world units and times in seconds unless named otherwise.
/// </summary>
[Serializable]
public class HitData
{
    // Trigger and judgement
    public string Tag = "1";
    public bool MeleeHit = true;
    public JudgementType judgmentType = JudgementType.SphereSweep;
    public HitEffectTargetType effectTargetType = HitEffectTargetType.Enemy;
    public int SkillPhaseId;
    public int damage;
    public int SuperArmorDamage;
    public float SphereRadius = 1f;
    public List<Vector3> SweepPos = new List<Vector3>();
    public CheckCollideType HitTestType = CheckCollideType.Sphere;
    public string hitColliderName;
    public string StateName;
    public float animationSpeed = 1f;
    public int hitedPauseMillisecond;

    // Hit reaction
    public EHitEffect hitEffect;
    public string hitEffectName;
    public float StaggeredDuration;
    public float knockBackDuration;
    public float KnockBackSpeed;
    public bool KnockBack_FixedDir;
    public float KnockDownSpeed;
    public float lieDuration;
    public float KnockFlySpeed;
    public float KnockDeadFlySpeed;
    public float JuggleHeight;
    public float BlackHoleDuration;
    public float BlackHoleVelocity;
    public float BlackHoleAcceleratedVelocity;
    public float BlackHoleHeight;
    public Vector3 BlackHoleCenterPos;
    public bool attractToCaster;

    // Caster movement during the hit
    public bool AttackMoveTrue;
    public float AttackMoveDuration;
    public float AttackMoveOffset;
    public bool AttackMoveThroughTarget;
    public bool FollowActor;

    // Bullets
    public AmmoType AmmoType = AmmoType.BulletNormal;
    public string AmmoName;
    public string ShootEffectName;
    public string ShootBoneName;
    public ShootBoneParentType ShootBoneType;
    public string blastEffectName;
    public string EffectShakeName;
    public float Speed;
    public float Distance;
    public float Duration;
    public float Radius;
    public float AtkInterval;
    public bool MultiHit;
    public int maxHitCount = 1;
    public bool BaseTarget;
    public bool aiming;
    public bool IsCurveThrow;
    public bool collideWithGround;
    public bool hitWhenCollideGround;
    public AnimationCurve animationCure = new AnimationCurve();
    public int shootCount = 1;
    public int angleSpace;
    public bool controlCount;
    public MutilBulletType MutilBulletAttackType;
    public string triggerTrapIds;

    // Traps and wind walls
    public TrapBaseType TrapBaseType;
    public Vector3 DistanceOffset;
    public float EffectiveDelay;
    public int maxHitTargetNum;
    public int WindWallDevourEffect;

    // Summons
    public bool isSummon;
    public int SummonId;
    public List<Vector3> SummonPoses = new List<Vector3>();
    public float SummonCoefficient = 1f;
    public int SummonLifeTime;

    // Camera and time effects
    public bool TimeSlowTrue;
    public bool TimeSlowOnlyOnHit;
    public float TimeSlowDuration;
    public float TimeSlowAmount;
    public float TimeSlowDuration2;
    public float TimeSlowDuration3;
    public bool RadialBlurTrue;
    public bool RadialBlurOnlyOnHit;
    public float RadialBlurDuration;
    public float RadialBlurAmount;
    public bool CameraShakeTrue;
    public bool CameraShakeOnlyOnHit;
    public string CameraShakeName;
    public CameraShakeType cameraShakeType;
    public bool CameraZoomTrue;
    public bool CameraZoomOnlyOnHit;
    public float CameraZoomSpeed;
    public float CameraZoomDistance;
    public float CameraZoomDuration;
    public bool CameraWatchTarget;
    public float WatchTime;
    public bool LookFollow;
    public float KeepDistance;
}
