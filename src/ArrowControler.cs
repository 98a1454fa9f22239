/*
 * Keeps a guide arrow on the main hero and points it either at an enemy or along a path to the
 * position of the stage's last trigger. Start takes the last id in the stage's trigger list and
 * builds a path from the arrow's position. Each frame, Update moves the arrow to the hero and
 * switches between Mob and Trigger modes depending on whether a usable enemy exists. A final
 * ground raycast then tilts the arrow to follow the terrain. Hide toggles only the child particle
 * object, so Update keeps running while the arrow is hidden.
 */
using UnityEngine;
using PF;
using System.Collections.Generic;

public class ArrowControler : MonoBehaviour {
    /// <summary>
    /// Used both as the radius inside which an enemy hides the arrow (compared squared, so 400) and
    /// as the length of the ground raycast.
    /// </summary>
    private const float GUIDE_TO_MOB_DIS = 20f;
    private GuideType __guide_type;
    /// <summary>
    /// Copied from the path finder's result; __result_index marks the waypoint currently aimed at.
    /// </summary>
    private List<PF.Vector> __WayPoints = new List<PF.Vector>();
    /// <summary>
    /// Set only at the end of a completed Start, so OnEnable reruns Start after the early return or
    /// before Unity's own Start call.
    /// </summary>
    private bool __Is_Start = false;
    private DungeonStage __Cur_DungeonStage = null;

    private GameObject __particleObject = null;

    private Actor __FollowActor = null;
    private TriggerData __last_trigger_data = null;

    private int __result_index = 0;

    List<ActorInfo> enemies = new List<ActorInfo>();

    void Start() {
        // Needs a child named "Particle System"; Find returns null without it, and reading
        // .gameObject then throws.
        __particleObject = this.transform.Find("Particle System").gameObject;
        __guide_type = GuideType.Trigger;
        if (Singleton<StageMgr>.Instance.Stage is DungeonStage) {
            __Cur_DungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (__Cur_DungeonStage == null) {
                CatDebugger.LogWarning("Current Stage is Null, Guide Arrow Couldn't Work!");
                this.gameObject.SetActive(false);
                return;
            }
        }
        // With an empty trigger list __last_trigger_data stays null, SearchPath does nothing and
        // Trigger mode hands over to Mob.
        if (DungeonStage.stageData.triggerIds.Count > 0) {
            int last_id = DungeonStage.stageData.triggerIds[DungeonStage.stageData.triggerIds.Count - 1];
            __last_trigger_data = TriggerData.GetRefData(last_id);
        }

        __Is_Start = true;

        SearchPath();
    }

    private void OnEnable() {
        if (!__Is_Start) {
            Start();
        }
    }

    /// <summary>
    /// Every call rebuilds the waypoints from the arrow's current spot and resets __result_index to
    /// 0. Trigger mode calls it at the end of each frame, so the path is recomputed from the hero's
    /// position every frame.
    /// </summary>
    private void SearchPath() {
        if (__last_trigger_data == null)
            return;

        __FollowActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (__FollowActor == null || __FollowActor.ActorData.IsDead()) {
            return;
        }

        __WayPoints.Clear();
        // If FindPath returns false the list stays empty and Trigger mode skips aiming until a
        // later call succeeds.
        if (Singleton<PathFinder>.Instance.FindPath(this.transform.position, __last_trigger_data.Position, 0.5f)) {
            __WayPoints.AddRange(Singleton<PathFinder>.Instance._result);
        }

        __result_index = 0;
        
    }

    void Update() {
        // Hide(false) below shows the arrow again on every frame that gets past this check, before
        // the hero checks run.
        if ( Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value) {
            Hide(true);
            return;
        }
        Hide(false);

        __FollowActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if ( __FollowActor == null || __FollowActor.ActorData.IsDead()  ) {
            Hide(true);
            return;
        }

        // Follows the hero on x and z and sits 0.2 above the hero's transform height.
        this.transform.position = new Vector3(__FollowActor.Position.x, __FollowActor.transform.position.y + 0.2f, __FollowActor.Position.z); 

        enemies = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(__FollowActor.ActorData.GroupID, false);

        switch (__guide_type) {
            case GuideType.Mob:
                {
                    if (enemies.Count > 0) {
                        int find_index = -1;
                        // Scans from the last entry to the first and stops at the first enemy
                        // within range. For example, an enemy 15 units away gives 225, which is
                        // below 400.
                        for (int i = enemies.Count - 1; i >= 0; --i) {
                            if (enemies[0].Actor.IsInvincible() || enemies[0].Actor is Turret)
                                continue;
                            float dis = Vector3.SqrMagnitude(enemies[i].Actor.Position - __FollowActor.Position);
                            if (dis < GUIDE_TO_MOB_DIS * GUIDE_TO_MOB_DIS) {
                                find_index = i;
                                break;
                            }
                        }

						if (find_index != -1) {//标靶在攻击范围内不显示箭头
                            Hide(true);
                            break;
                        }

						// The first enemy is not a valid target here, so guidance returns to the
						// trigger path, but only when a trigger target exists.
						if ( __last_trigger_data != null && (enemies[0].Actor.IsInvincible() || enemies[0].Actor is Turret)) {
							SearchPath ();
							__guide_type = GuideType.Trigger;
							break;
						}
                        Hide(false);
                        // Aims at the first list entry; the code does not check that it is the
                        // nearest.
                        Actor nearest_mob = enemies[0].Actor;
                        this.transform.LookAt(nearest_mob.transform);
                        
                    }
                    else {
                        SearchPath();
                        __guide_type = GuideType.Trigger;
                    }
                }
                break;
            case GuideType.Trigger:
                {
                    // With no trigger target and no enemies, the mode flips between Mob and
                    // Trigger on alternate frames.
                    if (__last_trigger_data == null) {
                        __guide_type = GuideType.Mob;
                        break;
                    }
                    // Returning here skips the enemies.Clear call and the terrain raycast for this
                    // frame.
                    if (enemies.Count > 0 && !enemies[0].Actor.IsInvincible() && !(enemies[0].Actor is Turret)) {
                        __guide_type = GuideType.Mob;
                        return;
                    }

                    if (__result_index < __WayPoints.Count) {
                        PF.Vector p = __WayPoints[__result_index];
                        // Uses the hero's height so that LookAt turns the arrow only horizontally.
                        Vector3 dest = new Vector3(p._x, __FollowActor.transform.position.y, __WayPoints[__result_index]._z);
                        this.transform.LookAt(dest);
                        float dis = Vector3.Distance(dest, __FollowActor.transform.position);
                        // A waypoint counts as reached when it is within MoveSpeed of the hero;
                        // with MoveSpeed 5, a waypoint 4 units away advances the index.
                        if (dis <= __FollowActor.MoveSpeed) {
                            __result_index++;
                            if (__result_index > __WayPoints.Count - 1) {
                                Hide(true);
                                __guide_type = GuideType.Mob;
                                return;
                            }
                        }
                    }
					SearchPath ();
                }
                break;
        }
        enemies.Clear();
        if (__particleObject.activeSelf) {
            // Probes 2 units ahead and casts down from 10 units above, so ground up to 10 units
            // below the probe point is hit. hitPointY never drops below the hero's height, so the
            // arrow never tilts downward.
            Vector3 from = this.transform.position + this.transform.forward * 2;
            RaycastHit hit;
            if (Physics.Raycast(from + new Vector3(0, 10, 0), Vector3.down, out hit, GUIDE_TO_MOB_DIS,Layer.GroundMask)) {
                float hitPointY = hit.point.y > __FollowActor.transform.position.y ? hit.point.y : __FollowActor.transform.position.y;
                Vector3 lookTarget = new Vector3(hit.point.x, hitPointY + 0.2f, hit.point.z);
                this.transform.LookAt(lookTarget);
                this.transform.position = new Vector3(this.transform.position.x, __FollowActor.transform.position.y + 0.2f, this.transform.position.z);
            }
        }


    }

    /// <summary>
    /// SetActive runs only when the visible state differs from the requested one.
    /// </summary>
    public void Hide(bool _hide) {
        if (__particleObject.activeSelf == _hide) {
            __particleObject.SetActive(!_hide);
        }
    }

    private enum GuideType {
        Mob,
        Trigger
    }
}
