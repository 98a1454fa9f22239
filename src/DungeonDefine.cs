/*
 * A scene component that holds battle, camera and damage-number tuning values read from RefGeneral
 * by key, each with a fallback passed as the second argument. Field initializers run when the
 * component is created, so the values are read once at that point and later RefGeneral changes are
 * not picked up. Awake publishes the component through the static Instance.
 */
using UnityEngine;

public class DungeonDefine : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so the last DungeonDefine to awake replaces any earlier one; it is never
    /// cleared.
    /// </summary>
    public static DungeonDefine Instance;
    public float SkillDistance = RefGeneral.GetFloatValue("SkillDistance", 0.0f);
    public float SkillRotUp = RefGeneral.GetFloatValue("SkillRotUp", 36f);
    public float SkillOffsetY = RefGeneral.GetFloatValue("SkillOffsetY", 3f);
    public float KillBossDistance = RefGeneral.GetFloatValue("KillBossDistance", 0.0f);
    public float MediumCameraDistance = RefGeneral.GetFloatValue("MediumCameraDistance", 0.0f);
    public float MaxCameraDistance = RefGeneral.GetFloatValue("MaxCameraDistance", 0.0f);
    public float CameraOffsetRate = RefGeneral.GetFloatValue("CameraOffsetRate", 0.0f);
    public float ArenaRandomSide = RefGeneral.GetFloatValue("ArenaRandomSide", 0.0f);
    public float ArenaRandomUp = RefGeneral.GetFloatValue("ArenaRandomUp", 0.0f);
    public float ArenaCameraSpeed = RefGeneral.GetFloatValue("ArenaCameraSpeed", 0.0f);
    public float MoveDampingDuration = RefGeneral.GetFloatValue("MoveDampingDuration", 0.0f);
    public float SkillMoveDampingDuration = RefGeneral.GetFloatValue("SkillMoveDampingDuration", 0.0f);
    public float RotDampingDuration = RefGeneral.GetFloatValue("RotDampingDuration", 0.0f);
    public float ZoomDampingDuration = RefGeneral.GetFloatValue("ZoomDampingDuration", 0.0f);

    public float BloodSize = RefGeneral.GetFloatValue("BloodSize", 1.0f);
    public float EnemyBloodSize = RefGeneral.GetFloatValue("EnemyBloodSize", 1.0f);
    public float MobCritSize = RefGeneral.GetFloatValue("MobCritSize", 1.5f);
    public float PlayerCritSize = RefGeneral.GetFloatValue("PlayerCritSize", 1.5f);
    public float AddBloodSize = RefGeneral.GetFloatValue("AddBloodSize", 1.0f);
    public float BloodOffset = RefGeneral.GetFloatValue("BloodOffset", 1.0f);
    /// <summary>
    /// This field and SkillPublicCD are read with GetIntValue; all other fields are read with
    /// GetFloatValue.
    /// </summary>
    public int BloodPositionType = RefGeneral.GetIntValue("BloodPositionType", 0);
    public float BloodFadeHeight = RefGeneral.GetFloatValue("BloodFadeHeight", 1f);
    public float BloodDuration = RefGeneral.GetFloatValue("BloodDuration", 1f);
    public float BloodMaxScale = RefGeneral.GetFloatValue("BloodMaxScale", 1f);
    public float NoticeScale = RefGeneral.GetFloatValue("NoticeScale", 1.0f);
    public float NoticeTime = RefGeneral.GetFloatValue("NoticeTime", 1.0f);
    public int SkillPublicCD = RefGeneral.GetIntValue("SkillPublicCD", 2000);
    void Awake()
    {
        Instance = this;
    }   
}
