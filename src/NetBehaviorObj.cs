/*
 * Drives one networked hero's actor through a small set of behavior commands (idle, move, path
 * move, skill cast, and the noumenon2assist, assist and assist2noumenon transitions of a combined
 * actor), and reports local results to the server through ProtoSender. The constructor adds
 * lambdas to the actor's animation-state, frame-update, skill-complete and hit events. Each
 * Set…Cmd method builds a command, makes it current, clears the other commands and calls
 * RefreshState to start the matching animation; the per-frame handlers then move the actor toward
 * where that command places it. For the local hero (ENetObj.Self) moves, stops, skill moves and
 * rotations are sent to the server, while for an Opc hero the position is extrapolated from the
 * received move command. Split heroes queue their commands and replay them after SplitDelayMs, and
 * a combined actor gets a nested instance for its assembled part; Clear must be called to detach
 * from the actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using Nouns;
using LitJson;

/// <summary>
/// = NetBehaviorObj = 联机角色行为
/// </summary>
public class NetBehaviorObj
{
    /// <summary>
    /// Set to true by the constructor and to false only by Clear. Nearly every handler, setter and
    /// property checks it first, so after Clear the object ignores all further input.
    /// </summary>
    private bool b_activity;

    /// <summary>
    /// Chosen through ChgNetObj and holds the enum's default until then. Self turns on the send
    /// paths (FSMove, FSStop, FSSkillMove, skill rotation), and Opc turns on extrapolation in
    /// RefreshPos_MoveVector.
    /// </summary>
    private ENetObj e_netObj;

    /// <summary>
    /// The hero whose flags (IsDead, IsSplit, IsSummon), instance id and drag-back sequence gate
    /// most of the logic below. Non-split heroes also pass each applied or queued command on to it
    /// through SetSplit….
    /// </summary>
    private NetHero n_netHero;

    /// <summary>
    /// The actor that is driven. For a combined part it is the AssembleActor of the hero's
    /// CombinedActor; otherwise it is the hero's own actor.
    /// </summary>
    private Actor a_actor;

    // 整合角色
    private CombinedActor a_combineActor;

    // 是否为整合角色中的部件
    private bool b_isCombinePart = false;

    /// <summary>
    /// Created only when a_actor is a CombinedActor. It drives the assembled part, receives the
    /// casts that SetCastSkillCmd classifies as b_cast_abs, and is cleared together with this
    /// object.
    /// </summary>
    private NetBehaviorObj n_combinePartBehaviorObj = null;

    /// <summary>
    /// Starts at the actor's RunSpeed and changes only through ChgMoveSpeed. It sets the local step
    /// length, the Lerp factors and the reach thresholds, but not the speed of a path, which each
    /// path command carries itself.
    /// </summary>
    private float f_speed;

    /// <summary>
    /// Selects which command RefreshState acts on and which per-frame handlers do any work. Only
    /// setters that apply a command immediately write it; queued split commands leave it unchanged.
    /// </summary>
    private ENetBehavior e_behavior;

    /// <summary>
    /// The current command of each kind. Only the one that matches e_behavior is live, because each
    /// setter clears the others, although SetAssistCmd leaves the two transition commands
    /// untouched.
    /// </summary>
    private NetIdleCmd n_idleCmd;

    private NetNoumenon2assistCmd n_noumenon2assistCmd;

    private NetAssist2noumenonCmd n_assist2noumenonCmd;

    private NetAssistCmd n_assistCmd;

    private NetMoveCmd n_moveCmd;

    private NetMoveAlongCmd n_moveAlongCmd;

    /// <summary>
    /// Also carries the skill-move and skill-path state (MovePosV2, PosV2s, SegIdx and so on) that
    /// ChgSkillMoveState and SetMoveAlongCmd write while a skill is running.
    /// </summary>
    private NetCastSkillCmd n_castSkillCmd;

    /// <summary>
    /// These delegates hold the combined handler chains built in the constructor. They are kept as
    /// fields so that Clear can unsubscribe exactly the same delegate instances from the actor.
    /// </summary>
    private Action<int> OnAnimationState;

    private Action OnFrameUpdate;

    private Action OnSkillComplete;

    /// <summary>
    /// The hit delegates do not apply hits locally. They forward the hit to the server and hand the
    /// server's results to NetBattleMgr.DealHitRess.
    /// </summary>
    private Action<uint, byte, List<NetClient.FSSkillHitTarget>> OnSkillHit;

    private Action<uint, uint, byte, byte, float, float, List<NetClient.FSBulletHitTarget>> OnBulletHit;

    private Action<uint, uint, byte, byte, float, List<NetClient.FSTrapHitTarget>> OnTrapHit;

    private Action<uint, uint, byte, byte, float, float, float, List<NetClient.FSTrapHitTarget>> OnCasterTrapHit;

    /// <summary>
    /// Commands given with _splitDelayExecute wait here, stamped with SetLocalTime, until the first
    /// frame handler replays them SplitDelayMs later.
    /// </summary>
    private List<NetIdleCmd> l_splitIdleCmds = new List<NetIdleCmd>();

    private List<NetMoveCmd> l_splitMoveCmds = new List<NetMoveCmd>();

    private List<NetMoveAlongCmd> l_splitMoveAlongCmds = new List<NetMoveAlongCmd>();

    private List<NetCastSkillCmd> l_splitCastSkillCmds = new List<NetCastSkillCmd>();

    /// <summary>
    /// A scratch list reused by the shadow skill-hit reply to convert FSShadowHitResult items into
    /// FSHitResult. It is cleared after each use so results do not build up.
    /// </summary>
    private List<NetClient.FSHitResult> l_fsHitResults = new List<NetClient.FSHitResult>();

    public NetBehaviorObj(NetHero _netHero, bool _isCombinePart = false)
    {
        b_activity = true;

        n_netHero = _netHero;

        b_isCombinePart = _isCombinePart;

        // When _isCombinePart is true, the hero's actor must be a CombinedActor. Otherwise the
        // 'as' cast yields null and reading AssembleActor throws.
        if (_isCombinePart)
        {
            a_actor = (_netHero.ActorInfo.Actor as CombinedActor).AssembleActor;
        }
        else
        {
            a_actor = _netHero.ActorInfo.Actor;
        }

        // The nested instance is built with _isCombinePart true. Many of its handlers return early
        // for a part, so it mainly runs forwarded skill casts, refreshes its state each frame and
        // reports its hits.
        if (a_actor is CombinedActor)
        {
            n_combinePartBehaviorObj = new NetBehaviorObj(_netHero, true);
            a_combineActor = a_actor as CombinedActor; 
        }

        f_speed = a_actor.RunSpeed;

        // Replays queued split commands, at most one per frame, in order of SetLocalTime. It only
        // runs for a living split hero that is not a combined part and whose split lifetime has
        // not run out.
        OnFrameUpdate += () =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (n_netHero.IsDead == true)
            {
                return;
            }

            if (n_netHero.IsSplit == false)
            {
                return;
            }

            // A SplitLifeTimeMs of -1 skips the lifetime check. Otherwise, once local time reaches
            // that value, queued commands are never replayed.
            if (n_netHero.SplitLifeTimeMs != -1 && LocalTimeMs >= n_netHero.SplitLifeTimeMs)
            {
                return;
            }

            if (l_splitIdleCmds.Count == 0 && l_splitMoveCmds.Count == 0 && l_splitMoveAlongCmds.Count == 0 && l_splitCastSkillCmds.Count == 0)
            {
                return;
            }

            // Each minimum stays at uint.MaxValue while its queue is empty, so an empty queue
            // loses every comparison below. The check above ensures at least one queue has an
            // entry.
            uint I_MinTimO1 = uint.MaxValue;
            uint I_MinTimO2 = uint.MaxValue;
            uint I_MinTimO3 = uint.MaxValue;
            uint I_MinTimO4 = uint.MaxValue;

            NetIdleCmd n_idleCmd_MinTime = null;
            NetMoveCmd n_moveCmd_MinTime = null;
            NetMoveAlongCmd n_moveAlongCmd_MinTime = null;
            NetCastSkillCmd n_castSkillCmd_MinTime = null;

            // A linear scan for the earliest SetLocalTime in each queue. With equal times the
            // earlier list entry is kept, since only a strictly smaller time replaces it.
            for (int i = 0; i < l_splitIdleCmds.Count; i++)
            {
                if (n_idleCmd_MinTime == null)
                {
                    n_idleCmd_MinTime = l_splitIdleCmds[i];
                }
                else if (l_splitIdleCmds[i].SetLocalTime < n_idleCmd_MinTime.SetLocalTime)
                {
                    n_idleCmd_MinTime = l_splitIdleCmds[i];
                }

                I_MinTimO1 = n_idleCmd_MinTime.SetLocalTime;
            }

            for (int i = 0; i < l_splitMoveCmds.Count; i++)
            {
                if (n_moveCmd_MinTime == null)
                {
                    n_moveCmd_MinTime = l_splitMoveCmds[i];
                }
                else if (l_splitMoveCmds[i].SetLocalTime < n_moveCmd_MinTime.SetLocalTime)
                {
                    n_moveCmd_MinTime = l_splitMoveCmds[i];
                }

                I_MinTimO2 = n_moveCmd_MinTime.SetLocalTime;
            }

            for (int i = 0; i < l_splitMoveAlongCmds.Count; i++)
            {
                if (n_moveAlongCmd_MinTime == null)
                {
                    n_moveAlongCmd_MinTime = l_splitMoveAlongCmds[i];
                }
                else if (l_splitMoveAlongCmds[i].SetLocalTime < n_moveAlongCmd_MinTime.SetLocalTime)
                {
                    n_moveAlongCmd_MinTime = l_splitMoveAlongCmds[i];
                }

                I_MinTimO3 = n_moveAlongCmd_MinTime.SetLocalTime;
            }

            for (int i = 0; i < l_splitCastSkillCmds.Count; i++)
            {
                if (n_castSkillCmd_MinTime == null)
                {
                    n_castSkillCmd_MinTime = l_splitCastSkillCmds[i];
                }
                else if (l_splitCastSkillCmds[i].SetLocalTime < n_castSkillCmd_MinTime.SetLocalTime)
                {
                    n_castSkillCmd_MinTime = l_splitCastSkillCmds[i];
                }

                I_MinTimO4 = n_castSkillCmd_MinTime.SetLocalTime;
            }

            // On equal times the chain prefers idle, then move, then path move, then cast. If the
            // earliest command is not yet due, nothing is applied this frame, because every other
            // queued command is at least as late.
            if (I_MinTimO1 <= I_MinTimO2 && I_MinTimO1 <= I_MinTimO3 && I_MinTimO1 <= I_MinTimO4)
            {
                // Example: an idle command queued at 5000 ms with SplitDelayMs 200 is applied on
                // the first frame where LocalTimeMs is at least 5200; a cast queued at 5000 ms
                // would wait for a later frame.
                if (LocalTimeMs >= I_MinTimO1 + n_netHero.SplitDelayMs)
                {
                    // The command is removed before it is applied, and the setter is called
                    // without _splitDelayExecute, so it takes effect at once instead of being
                    // queued again.
                    l_splitIdleCmds.Remove(n_idleCmd_MinTime);
                    SetIdleCmd(n_idleCmd_MinTime.PosV2, false);
                }
            }
            else if (I_MinTimO2 <= I_MinTimO1 && I_MinTimO2 <= I_MinTimO3 && I_MinTimO2 <= I_MinTimO4)
            {
                if (LocalTimeMs >= I_MinTimO2 + n_netHero.SplitDelayMs)
                {
                    l_splitMoveCmds.Remove(n_moveCmd_MinTime);
                    SetMoveCmd(n_moveCmd_MinTime.PosV2, n_moveCmd_MinTime.DirV2);
                }
            }
            else if (I_MinTimO3 <= I_MinTimO1 && I_MinTimO3 <= I_MinTimO2 && I_MinTimO3 <= I_MinTimO4)
            {
                if (LocalTimeMs >= I_MinTimO3 + n_netHero.SplitDelayMs)
                {
                    l_splitMoveAlongCmds.Remove(n_moveAlongCmd_MinTime);
                    // Only path, reach flag, stop radius and speed are passed, so a replayed path
                    // always becomes a plain moveAlong command. Skill paths are never queued here.
                    SetMoveAlongCmd(n_moveAlongCmd_MinTime.PosV2s, n_moveAlongCmd_MinTime.ReachStand, n_moveAlongCmd_MinTime.StopR, n_moveAlongCmd_MinTime.Speed);
                }
            }
            else if (I_MinTimO4 <= I_MinTimO1 && I_MinTimO4 <= I_MinTimO2 && I_MinTimO4 <= I_MinTimO3)
            {
                if (LocalTimeMs >= I_MinTimO4 + n_netHero.SplitDelayMs)
                {
                    l_splitCastSkillCmds.Remove(n_castSkillCmd_MinTime);
                    // Replaying goes back through SetCastSkillCmd, which looks up and classifies
                    // the skill again before applying it.
                    SetCastSkillCmd(n_castSkillCmd_MinTime.WithTarget, n_castSkillCmd_MinTime.TargetInstId, n_castSkillCmd_MinTime.TargetActor, n_castSkillCmd_MinTime.TargetPosV2.x, n_castSkillCmd_MinTime.TargetPosV2.y, n_castSkillCmd_MinTime.CastPosV2.x, n_castSkillCmd_MinTime.CastPosV2.y, n_castSkillCmd_MinTime.CastRot, n_castSkillCmd_MinTime.SkillId, n_castSkillCmd_MinTime.SkillInstId, n_castSkillCmd_MinTime.Raceable);
                }
            }
        };

        // Runs for every instance, combined parts included. Calling RefreshState each frame
        // retries states that could not start earlier, while ExecuteEnd and ExecuteFlag stop idle,
        // transition and skill animations from being restarted.
        OnFrameUpdate += () =>
        {
            if (b_activity == false)
            {
                return;
            }

            RefreshState();
        };

        // Movement control for the local hero. It moves the actor on move-tag frames, emits new
        // move commands when the facing changes, and turns a run-to-stop or idle animation into a
        // stop command.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (e_netObj != ENetObj.Self)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            // An idle command marked WaitingSkill blocks movement handling until another command
            // replaces it.
            if (n_idleCmd != null && n_idleCmd.WaitingSkill == true)
            {
                return;
            }

            if (a_actor.UnderControlMgr.CanAcceptMoveInput == false)
            {
                return;
            }

            if (e_behavior == ENetBehavior.moveAlong)
            {
                return;
            }

            // On the move tag it first searches for a target, then steps the actor along the
            // current move command, and then decides whether the heading has changed enough to
            // resend.
            if (_tagHash == MoveTagHash)
            {
                n_netHero.SearchTargetNetHero();
                
                RefreshPos_MoveCtrl();

                if (n_netHero.IsSplit == false)
                {
                    float f_rot = a_actor.transform.eulerAngles.y;

                    Vector3 v3_dir = a_actor.Direction;

                    // Heading in degrees, measured from +z toward +x. For example, direction
                    // (1,0,0) gives 90 and (0,0,1) gives 0, matching the Atan2(x, y) used on the
                    // 2D move direction below.
                    float f_ang = Mathf.Atan2(v3_dir.x, v3_dir.z) / Mathf.PI * 180;

                    Vector3 v3_pos = a_actor.Position;

                    bool b_need_send = false;

                    if (e_behavior == ENetBehavior.move)
                    {
                        float f_move_ang = Mathf.Atan2(n_moveCmd.DirV2.x, n_moveCmd.DirV2.y) / Mathf.PI * 180;

                        // The difference is not wrapped, so headings on opposite sides of ±180
                        // (for example 179 and -179 give 358) always count as changed. Any gap
                        // above 1 degree triggers a new command.
                        float f_diff = Mathf.Abs(f_move_ang - f_ang);

                        if (f_diff > 1)
                        {
                            b_need_send = true;
                        }
                    }
                    else
                    {
                        b_need_send = true;
                    }

                    if (b_need_send == true)
                    {
                        // SetMoveCmd stamps LastTime with the current time. Keeping the old
                        // LastTime when already moving carries it over to the replacement command,
                        // and a fresh move starts from now.
                        uint ui_lastTime = LocalTimeMs;

                        if (e_behavior == ENetBehavior.move)
                        {
                            ui_lastTime = n_moveCmd.LastTime;
                        }

                        // This replaces the move command, clears the other commands, and for a
                        // non-split hero also calls SetSplitMove.
                        SetMoveCmd(v3_pos.ToV2XZ(), v3_dir.ToV2XZ());

                        n_moveCmd.LastTime = ui_lastTime;

                        // The server is told only when the next frame's step point, direction ×
                        // speed × deltaTime ahead, lies inside the path-finding polygons. The
                        // local command is updated either way.
                        if (a_actor.PathFindingAI.IsPointInPolygons(v3_pos + v3_dir  * f_speed * Time.deltaTime))
                        {
                            ProtoSender.Send_FSMove(n_netHero.InstId, v3_pos.x, v3_pos.z, f_rot, f_ang, f_speed, n_netHero.DragBackSn, DungeonDurationMs, (_protoSend, _protoRecv) =>
                            {
                                return;
                            });
                        }
                    }
                }
            }
            else if (a_actor.AnimatorStateInfo_BaseLayer.IsName(a_actor.Run2Stop_StateName) || _tagHash == IdleTagHash)
            {
                // Reached when the animator is in the run-to-stop state or has the idle tag. Only
                // a move behavior is turned into idle, and since SetIdleCmd changes e_behavior,
                // FSStop is sent once per stop.
                if (n_netHero.IsSplit == false)
                {
                    if (e_behavior == ENetBehavior.move)
                    {
                        Vector3 v3_pos = a_actor.Position;

                        SetIdleCmd(v3_pos.ToV2XZ(), false);

                        ProtoSender.Send_FSStop(n_netHero.InstId, v3_pos.x, v3_pos.z, n_netHero.DragBackSn, DungeonDurationMs, (_protoSend, _protoRecv) =>
                        {
                            return;
                        });
                    }
                }
            }
        };

        // For Opc heroes, move-tag frames pull the actor toward the position extrapolated from the
        // last received move command.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (e_netObj != ENetObj.Opc)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (_tagHash != MoveTagHash)
            {
                return;
            }

            RefreshPos_MoveVector();
        };

        // Runs on every animation callback whatever the tag; RefreshPos_MoveAlong itself returns
        // unless a moveAlong command is active and not yet reached.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            RefreshPos_MoveAlong();
        };

        // Slides the actor toward the position of an unreached idle command.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            RefreshPos_TransitionIdle();
        };

        // Slides the actor toward the cast position of an unreached noumenon2assist command. Once
        // it arrives, RefreshState plays the transition animation.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            RefreshPos_TransitionNoumenon2assist();
        };

        // Completes a noumenon2assist transition. It does not skip part instances, and acts only
        // once the cast position was reached and the animator's base layer has the "Combined" tag.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (e_behavior != ENetBehavior.noumenon2assist)
            {
                return;
            }

            if (n_noumenon2assistCmd == null)
            {
                return;
            }

            if (n_noumenon2assistCmd.IsReach == false)
            {
                return;
            }

            if (IsCombineActor == false)
            {
                return;
            }

            if (a_actor.AnimatorStateInfo_BaseLayer.IsTag("Combined"))
            {
                Vector3 v3_pos = a_actor.Position;

                float f_ang = a_actor.transform.eulerAngles.y;

                uint _skillInstId = n_noumenon2assistCmd.SkillInstId;

                // A SkillInstId of 0 marks a transition that SetCastSkillCmd substituted on its
                // own, so no finish message is sent for it; the switch to assist happens in both
                // cases.
                if (_skillInstId != 0)
                {
                    ProtoSender.Send_FSSkillFin(n_netHero.InstId, _skillInstId, v3_pos.x, v3_pos.z, f_ang, DungeonDurationMs, (_protoSend, _protoRecv) =>
                    {
                        return;
                    });
                }

                SetAssistCmd();
            }
        };

        // Completes an assist2noumenon transition once the animator is back in the idle or move
        // tag, then returns the hero to idle where it stands.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (e_behavior != ENetBehavior.assist2noumenon)
            {
                return;
            }

            if (IsCombineActor == false)
            {
                return;
            }

            if (_tagHash == IdleTagHash || _tagHash == MoveTagHash)
            {
                Vector3 v3_pos = a_actor.Position;

                float f_ang = a_actor.transform.eulerAngles.y;

                // When SetMoveAlongCmd starts this transition it passes an instance id of 0, so no
                // finish message is sent for it.
                uint _skillInstId = n_assist2noumenonCmd.SkillInstId;

                if (_skillInstId != 0)
                {
                    ProtoSender.Send_FSSkillFin(n_netHero.InstId, _skillInstId, v3_pos.x, v3_pos.z, f_ang, DungeonDurationMs, (_protoSend, _protoRecv) =>
                    {
                        return;
                    });
                }

                SetIdleCmd(a_actor.Position.ToV2XZ(), false);
            }
        };

        // Ends a skill once the animator returns to the idle or move tag, marks the cast complete
        // and returns to idle at the current position.
        OnAnimationState += (int _tagHash) =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (e_behavior != ENetBehavior.skill)
            {
                return;
            }

            if (_tagHash == IdleTagHash || _tagHash == MoveTagHash)
            {
                if (n_castSkillCmd.IsComplete == false)
                {
                    n_castSkillCmd.IsComplete = true;
                }

                // Only Raceable casts send FSSkillFin, and only Raceable casts report skill hits
                // below.
                if (n_castSkillCmd.Raceable == true)
                {
                    Vector3 v3_pos = a_actor.Position;

                    float f_ang = a_actor.transform.eulerAngles.y;

                    uint _skillInstId = n_castSkillCmd.SkillInstId;

                    ProtoSender.Send_FSSkillFin(n_netHero.InstId, _skillInstId, v3_pos.x, v3_pos.z, f_ang, DungeonDurationMs, (_protoSend, _protoRecv) =>
                    {
                        return;
                    });

                    SetIdleCmd(a_actor.Position.ToV2XZ(), false);
                }

                SetIdleCmd(a_actor.Position.ToV2XZ(), false);
            }
        };

        // The actor's SkillCompleteEvent can mark the cast complete before the animation leaves
        // the skill state; CanCastSkill reads this flag.
        OnSkillComplete += () =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (e_behavior == ENetBehavior.skill)
            {
                n_castSkillCmd.IsComplete = true;
            }
        };

        // Skill movement driven by ChgSkillMoveState. The expected position is extrapolated from
        // MovePosV2 at MoveTime along MoveDirV2 at MoveSpeed, and the actor closes most of the gap
        // each frame.
        OnFrameUpdate += () =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (IsCastSkill == false)
            {
                return;
            }

            if (n_castSkillCmd.IsComplete == true)
            {
                return;
            }

            if (n_castSkillCmd.IsSkillMove == true)
            {
                // LocalTimeMs and MoveTime are both uint, and dividing by 1000f keeps the
                // fractional seconds. For example, 1999 ms gives 1.999.
                float f_sec = (LocalTimeMs - n_castSkillCmd.MoveTime) / 1000f;

                // Example: MovePosV2 (0,0), MoveDirV2 (1,0), MoveSpeed 4 and 500 ms elapsed give
                // (2,0).
                Vector2 v2_pos = n_castSkillCmd.MovePosV2 + n_castSkillCmd.MoveDirV2 * n_castSkillCmd.MoveSpeed * f_sec;

                Vector2 v2_curr = new Vector2(a_actor.Position.x, a_actor.Position.z);

                // With the actor at (1,0) and the expected point at (2,0), this gives (1.95,0):
                // each frame covers 95% of the remaining gap.
                Vector2 v2_target = Vector2.Lerp(v2_curr, v2_pos, 0.95f);

                Vector3 v3_target = new Vector3(v2_target.x, a_actor.Position.y, v2_target.y);

                // A step that leaves the path-finding polygons is dropped and the actor stays put
                // for that frame.
                if (a_actor.PathFindingAI.IsPointInPolygons(v3_target))
                {
                    a_actor.Position = v3_target;
                }
            }
        };

        // Advances a skill that follows a path set through SetMoveAlongCmd with _isSkillMoveAlong,
        // until the cast completes.
        OnFrameUpdate += () =>
        {
            if (b_isCombinePart == true)
            {
                return;
            }

            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (IsCastSkill == false)
            {
                return;
            }

            if (n_castSkillCmd.IsComplete == true)
            {
                return;
            }

            if (n_castSkillCmd.IsSkillMoveAlong == false)
            {
                return;
            }

            RefreshPos_SkillMoveAlong();
        };

        // Reports skill hits for Raceable casts only. A non-split hero sends FSSkillHit; a split
        // hero sends FSShadowSkillHit with its SplitIndex. Both replies end in
        // NetBattleMgr.DealHitRess.
        OnSkillHit += (uint _skillId, byte _hitId, List<NetClient.FSSkillHitTarget> _targets) =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            if (IsCastSkill == false)
            {
                return;
            }

            if (n_castSkillCmd.Raceable == false)
            {
                return;
            }

            Vector3 v3_pos = a_actor.Position;

            float f_ang = a_actor.transform.eulerAngles.y;

            if (n_netHero.IsSplit == false)
            {
                ProtoSender.Send_FSSkillHit(n_netHero.InstId, v3_pos.x, v3_pos.z, f_ang, _skillId, _hitId, _targets, DungeonDurationMs, (_protoSend, _protoRecv) =>
                {
                    if (a_actor == null)
                    {
                        return;
                    }

                    if (_protoRecv.InCode == InCodes.FSSkillHitOk)
                    {
                        NetClient.FSSkillHitOk p = new NetClient.FSSkillHitOk();

                        _protoRecv.UnPack(p);

                        List<NetClient.FSHitResult> l_hitResults = p._hit_results;

                        // A part instance writes the returned rage to the hero's ActorInfo;
                        // otherwise it goes to the driven actor's data.
                        if (b_isCombinePart == true)
                        {
                            n_netHero.ActorInfo.Rage.Value = p._anger;
                        }
                        else
                        {
                            a_actor.ActorData.Rage.Value = p._anger;
                        }

                        Singleton<NetBattleMgr>.Instance.DealHitRess(_skillId, n_netHero.InstId, _hitId, l_hitResults);
                    }
                });
            }
            else
            {
                // The shadow request carries no skill id, but the reply is still passed to
                // DealHitRess under the _skillId from the hit event.
                ProtoSender.Send_FSShadowSkillHit(n_netHero.InstId, n_netHero.SplitIndex, v3_pos.x, v3_pos.z, f_ang, _hitId, _targets, DungeonDurationMs, (_protoSend, _protoRecv) =>
                {
                    if (a_actor == null)
                    {
                        return;
                    }

                    if (_protoRecv.InCode == InCodes.FSShadowSkillHitOk)
                    {
                        NetClient.FSShadowSkillHitOk p = new NetClient.FSShadowSkillHitOk();

                        _protoRecv.UnPack(p);

                        List<NetClient.FSShadowHitResult> l_hitResults_shadow = p._hit_results;

                        for (int i = 0; i < l_hitResults_shadow.Count; i++)
                        {
                            NetClient.FSShadowHitResult fsShadowHitResult = l_hitResults_shadow[i];

                            // Only the fields listed below are copied; any other FSHitResult field
                            // keeps the value a new instance starts with.
                            NetClient.FSHitResult fsHitResult = new NetClient.FSHitResult();

                            fsHitResult._target_hero_inst_id = fsShadowHitResult._target_hero_inst_id;
                            fsHitResult._hit_x = fsShadowHitResult._hit_x;
                            fsHitResult._hit_z = fsShadowHitResult._hit_z;
                            fsHitResult._hurt = fsShadowHitResult._hurt;
                            fsHitResult._super_armor = fsShadowHitResult._super_armor;
                            fsHitResult._body_state_type = fsShadowHitResult._body_state_type;
                            fsHitResult._body_state_left = fsShadowHitResult._body_state_left;
                            fsHitResult._hit_stop_id = fsShadowHitResult._hit_stop_id;
                            fsHitResult._dead_flag = fsShadowHitResult._dead_flag;

                            // The shared scratch list collects this reply's results and is cleared
                            // right after DealHitRess returns.
                            l_fsHitResults.Add(fsHitResult);
                        }

                        Singleton<NetBattleMgr>.Instance.DealHitRess(_skillId, n_netHero.InstId, _hitId, l_fsHitResults);

                        l_fsHitResults.Clear();
                    }
                });
            }
        };

        // Forwards bullet hits with the bullet's position rather than the hero's, and is not
        // limited to Raceable casts.
        OnBulletHit += (uint _skillId, uint _skillInstId, byte _hitId, byte _emitId, float _bulletPosX, float _bulletPosZ, List<NetClient.FSBulletHitTarget> _targets) =>
        {
            if (b_activity == false)
            {
                return;
            }

            if (a_actor == null)
            {
                return;
            }

            ProtoSender.Send_FSBulletHit(_skillId, _skillInstId, _hitId, _emitId, _bulletPosX, _bulletPosZ, _targets, DungeonDurationMs, (_protoSend, _protoRecv) =>
            {
                if (a_actor == null)
                {
                    return;
                }

                if (_protoRecv.InCode == InCodes.FSBulletHitOk)
                {
                    NetClient.FSBulletHitOk p = new NetClient.FSBulletHitOk();

                    _protoRecv.UnPack(p);

                    List<NetClient.FSHitResult> l_hitResults = p._hit_results;

                    if (b_isCombinePart == true)
                    {
                        n_netHero.ActorInfo.Rage.Value = p._anger;
                    }
                    else
                    {
                        a_actor.ActorData.Rage.Value = p._anger;
                    }

                    Singleton<NetBattleMgr>.Instance.DealHitRess(_skillId, n_netHero.InstId, _hitId, l_hitResults);
                }
            });
        };

        // Forwards trap hits. Unlike the other hit handlers it does not check a_actor before
        // sending; the reply handler does.
        OnTrapHit += (uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, float _rot, List<NetClient.FSTrapHitTarget> _targets) =>
        {
            if (b_activity == false)
            {
                return;
            }

            ProtoSender.Send_FSTrapHit(_skillId, _skillInstId, _hitId, _hitIdx, _rot, _targets, DungeonDurationMs, (_protoSend, _protoRecv) =>
            {
                if (a_actor == null)
                {
                    return;
                }

                if (_protoRecv.InCode == InCodes.FSTrapHitOk)
                {
                    NetClient.FSTrapHitOk p = new NetClient.FSTrapHitOk();

                    _protoRecv.UnPack(p);

                    List<NetClient.FSHitResult> l_hitResults = p._hit_results;

                    if (b_isCombinePart == true)
                    {
                        n_netHero.ActorInfo.Rage.Value = p._anger;
                    }
                    else
                    {
                        a_actor.ActorData.Rage.Value = p._anger;
                    }

                    Singleton<NetBattleMgr>.Instance.DealHitRess(_skillId, n_netHero.InstId, _hitId, l_hitResults);
                }
            });
        };

        // The same as trap hits, plus the caster's x and z. Note that the send call takes x and z
        // before the rotation.
        OnCasterTrapHit += (uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, float _rot, float _x, float _z, List<NetClient.FSTrapHitTarget> _targets) =>
        {
            if (b_activity == false)
            {
                return;
            }

            ProtoSender.Send_FSCasterTrapHit(_skillId, _skillInstId, _hitId, _hitIdx, _x, _z, _rot, _targets, DungeonDurationMs, (_protoSend, _protoRecv) =>
            {
                if (a_actor == null)
                {
                    return;
                }

                // The reply is matched and unpacked as FSTrapHitOk, the same as for plain trap
                // hits.
                if (_protoRecv.InCode == InCodes.FSTrapHitOk)
                {
                    NetClient.FSTrapHitOk p = new NetClient.FSTrapHitOk();

                    _protoRecv.UnPack(p);

                    List<NetClient.FSHitResult> l_hitResults = p._hit_results;

                    if (b_isCombinePart == true)
                    {
                        n_netHero.ActorInfo.Rage.Value = p._anger;
                    }
                    else
                    {
                        a_actor.ActorData.Rage.Value = p._anger;
                    }

                    Singleton<NetBattleMgr>.Instance.DealHitRess(_skillId, n_netHero.InstId, _hitId, l_hitResults);
                }
            });
        };

        // The subscription comes after all handlers have been combined. Delegates are immutable,
        // so the actor keeps the chain as it stands here, and later additions to the fields would
        // not reach it.
        a_actor.OnAnimationState += OnAnimationState;

        a_actor.OnFrameUpdate += OnFrameUpdate;

        a_actor.SFXEventHelperCache.SkillCompleteEvent += OnSkillComplete;

        a_actor.OnSkillHit += OnSkillHit;

        a_actor.OnBulletHit += OnBulletHit;

        a_actor.OnTrapHit += OnTrapHit;

        a_actor.OnCasterTrapHit += OnCasterTrapHit;
    }

    /// <summary>
    /// True only when the constructed actor is a CombinedActor, which is also when the nested part
    /// instance exists.
    /// </summary>
    private bool IsCombineActor
    {
        get
        {
            return a_combineActor != null;
        }
    }

    /// <summary>
    /// The time passed with every server message, read from NetBattleMgr.
    /// </summary>
    private uint DungeonDurationMs
    {
        get
        {
            return Singleton<NetBattleMgr>.Instance.DungeonDurationMs;
        }
    }

    /// <summary>
    /// The local clock in milliseconds used for command timestamps and all elapsed-time sums.
    /// Differences are taken in uint and divided by 1000f to get seconds.
    /// </summary>
    private uint LocalTimeMs
    {
        get
        {
            return Singleton<NetBattleMgr>.Instance.LocalTimeMs;
        }
    }

    /// <summary>
    /// The animator tag hashes that the handlers compare with the tag passed to OnAnimationState
    /// and with the base layer's tagHash.
    /// </summary>
    protected int MoveTagHash
    {
        get
        {
            return Singleton<NetBattleMgr>.Instance.MoveTagHash;
        }
    }

    protected int IdleTagHash
    {
        get
        {
            return Singleton<NetBattleMgr>.Instance.IdleTagHash;
        }
    }

    // 外部调用
    public void ChgNetObj(ENetObj _netObj)
    {
        // After Clear the hero's role cannot change any more.
        if (b_activity == false)
        {
            return;
        }

        e_netObj = _netObj;
    }

    // 外部调用
    public void SetIdleCmd(Vector2 _posV2, bool _waitingSkill, bool _splitDelayExecute = false)
    {
        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // A new command is built on each call. IsReach starts false, so RefreshState runs the
        // actor toward PosV2 until RefreshPos_TransitionIdle reports it as reached.
        NetIdleCmd _netIdleCmd = new NetIdleCmd();

        _netIdleCmd.SetLocalTime = LocalTimeMs;
        _netIdleCmd.IsActivity = true;
        _netIdleCmd.IsReach = false;
        _netIdleCmd.WaitingSkill = _waitingSkill;
        _netIdleCmd.PosV2 = _posV2;
        
        // A queued idle command leaves the current behavior untouched until the split replay
        // applies it.
        if (_splitDelayExecute == true)
        {
            l_splitIdleCmds.Add(_netIdleCmd);
        }
        else
        {
            e_behavior = ENetBehavior.idle;

            n_idleCmd = _netIdleCmd;

            Vector2 _cuurV2 = a_actor.Position.ToV2XZ();

            // A split hero ignores _posV2. It snaps to the main hero with the same InstId, takes
            // its facing, and stores that position in the command. If no main hero is found, it
            // walks toward _posV2 like a normal idle command.
            if (n_netHero.IsSplit == true)
            {
                NetHero _mainNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(n_netHero.InstId);

                if (_mainNetHero != null)
                {
                    n_idleCmd.IsReach = true;

                    Vector3 _mainV3 = _mainNetHero.ActorInfo.Position;

                    _netIdleCmd.PosV2 = _mainV3.ToV2XZ();

                    a_actor.Position = new Vector3(_mainV3.x, a_actor.Position.y, _mainV3.z);

                    a_actor.FaceDirection(_mainNetHero.ActorInfo.Actor.Direction);
                }
            }
            else if((_cuurV2 - _posV2).magnitude < 0.00001f)
            {
                // A target within 0.00001 of the current position counts as reached at once, so
                // the actor stands without a run animation.
                n_idleCmd.IsReach = true;

                a_actor.Position = new Vector3(_posV2.x, a_actor.Position.y, _posV2.y);
            }

            // Clearing every other command keeps only the idle command live for the per-frame
            // handlers.
            if (n_noumenon2assistCmd != null)
            {
                n_noumenon2assistCmd.Clear();
            }

            if (n_assist2noumenonCmd != null)
            {
                n_assist2noumenonCmd.Clear();
            }

            if (n_assistCmd != null)
            {
                n_assistCmd.Clear();
            }

            if (n_moveCmd != null)
            {
                n_moveCmd.Clear();
            }

            if (n_moveAlongCmd != null)
            {
                n_moveAlongCmd.Clear();
            }

            if (n_castSkillCmd != null)
            {
                n_castSkillCmd.Clear();
            }

            // This starts Stand when the target is reached and Run otherwise.
            RefreshState();
        }

        // This call sits outside the queue check, so a non-split hero passes every idle command to
        // SetSplitIdle, whether it was queued or applied.
        if (n_netHero.IsSplit == false)
        {
            n_netHero.SetSplitIdle(_posV2, _waitingSkill);
        }
    }

    // 外部调用
    public void SetMoveCmd(Vector2 _posV2, Vector2 _dirV2, bool _splitDelayExecute = false)
    {
        // Combined parts never move on their own; the call is logged and ignored.
        if (b_isCombinePart == true)
        {
            CatDebugger.LogError("combinePart set move");

            return;
        }

        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // Time anchors the extrapolation in RefreshPos_MoveVector, and LastTime may be overwritten
        // by the Self movement handler straight after this call.
        NetMoveCmd _netMoveCmd = new NetMoveCmd();

        _netMoveCmd.SetLocalTime = LocalTimeMs;
        _netMoveCmd.IsActivity = true;
        _netMoveCmd.PosV2 = _posV2;
        _netMoveCmd.DirV2 = _dirV2;
        _netMoveCmd.Time = LocalTimeMs;
        _netMoveCmd.LastTime = LocalTimeMs;

        if (_splitDelayExecute == true)
        {
            l_splitMoveCmds.Add(_netMoveCmd);
        }
        else
        {
            e_behavior = ENetBehavior.move;

            n_moveCmd = _netMoveCmd;

            if (n_idleCmd != null)
            {
                n_idleCmd.Clear();
            }

            if (n_noumenon2assistCmd != null)
            {
                n_noumenon2assistCmd.Clear();
            }

            if (n_assist2noumenonCmd != null)
            {
                n_assist2noumenonCmd.Clear();
            }

            if (n_assistCmd != null)
            {
                n_assistCmd.Clear();
            }

            if (n_moveAlongCmd != null)
            {
                n_moveAlongCmd.Clear();
            }

            if (n_castSkillCmd != null)
            {
                n_castSkillCmd.Clear();
            }

            RefreshState();
        }

        // As with idle, non-split heroes pass every move command on to SetSplitMove.
        if (n_netHero.IsSplit == false)
        {
            n_netHero.SetSplitMove(_posV2, _dirV2);
        }
    }

    // 外部调用
    public void SetMoveAlongCmd(List<Vector2> _posV2s, bool _reachStand, float _stopR, float _speed, bool _splitDelayExecute = false, bool _isSkillMoveAlong = false)
    {
        if (b_isCombinePart == true)
        {
            CatDebugger.LogError("combinePart set SetMoveAlongCmd");

            return;
        }

        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // At least two points are needed to form the first segment; shorter paths are logged and
        // ignored.
        if (_posV2s.Count < 2)
        {
            CatDebugger.LogError("路点移动错误 路点数量小于 2");

            return;
        }

        // A combined actor in assist does not follow paths. The request is turned into the
        // assist2noumenon transition and the path is dropped, which requires a skill of type
        // AssistChg2noumenon whose CasterId is this actor's Refdata id.
        if (IsCombineActor == true && e_behavior == ENetBehavior.assist)
        {
            RefSkill _refSkill = GetAssistChg2NoumenonRefSkill();

            SetAssist2noumenonCmd((uint)_refSkill.Id, 0);
            
            return;
        }
        else if (_isSkillMoveAlong == true && e_behavior == ENetBehavior.skill)
        {
            // A skill path adds to the running cast command instead of replacing it, so the cast
            // keeps playing while RefreshPos_SkillMoveAlong moves the actor.
            if (n_castSkillCmd == null)
            {
                n_castSkillCmd = new NetCastSkillCmd();
            }

            n_castSkillCmd.IsSkillMoveAlong = true;
            n_castSkillCmd.MoveAlongTime = LocalTimeMs;
            
            n_castSkillCmd.PosV2s.AddRange(_posV2s);
            n_castSkillCmd.StopR = _stopR;
            n_castSkillCmd.Speed = _speed;
            n_castSkillCmd.LastUpdateTime = LocalTimeMs;

            Vector2 _curr = _posV2s[0];
            
            n_castSkillCmd.PosV2 = _curr;

            Vector2 _target = _posV2s[1];

            // Example: with points (0,0) and (3,4), the first segment has direction (0.6,0.8) and
            // a length of 5 left.
            Vector2 _diff = _target - _curr;
            
            n_castSkillCmd.DirV2 = _diff.normalized;
            n_castSkillCmd.SegLengthLeft = _diff.magnitude;
        }
        else
        {
            NetMoveAlongCmd _netMoveAlongCmd = new NetMoveAlongCmd();

            _netMoveAlongCmd.SetLocalTime = LocalTimeMs;
            _netMoveAlongCmd.IsActivity = true;
            
            _netMoveAlongCmd.PosV2s.AddRange(_posV2s);
            _netMoveAlongCmd.StopR = _stopR;
            _netMoveAlongCmd.Speed = _speed;
            _netMoveAlongCmd.LastUpdateTime = LocalTimeMs;

            Vector2 _curr = _posV2s[0];

            _netMoveAlongCmd.PosV2 = _curr;

            Vector2 _target = _posV2s[1];

            Vector2 _diff = _target - _curr;

            _netMoveAlongCmd.DirV2 = _diff.normalized;
            _netMoveAlongCmd.SegLengthLeft = _diff.magnitude;

            // A queued path is not passed to SetSplitMoveAlong; only an applied one is.
            // RefreshState below still runs in both cases.
            if (_splitDelayExecute == true)
            {
                l_splitMoveAlongCmds.Add(_netMoveAlongCmd);
            }
            else
            {
                e_behavior = ENetBehavior.moveAlong;

                n_moveAlongCmd = _netMoveAlongCmd;

                if (n_idleCmd != null)
                {
                    n_idleCmd.Clear();
                }

                if (n_noumenon2assistCmd != null)
                {
                    n_noumenon2assistCmd.Clear();
                }

                if (n_assist2noumenonCmd != null)
                {
                    n_assist2noumenonCmd.Clear();
                }

                if (n_assistCmd != null)
                {
                    n_assistCmd.Clear();
                }

                if (n_moveCmd != null)
                {
                    n_moveCmd.Clear();
                }

                if (n_castSkillCmd != null)
                {
                    n_castSkillCmd.Clear();
                }

                if (n_netHero.IsSplit == false)
                {
                    n_netHero.SetSplitMoveAlong(_posV2s, _reachStand, _stopR, _speed);
                }
            }

            RefreshState();
        }
    }

    /// <summary>
    /// Looks through the RefSkill table for a skill of type NoumenonChg2assist whose non-zero
    /// CasterId equals this actor's Refdata id. It keeps the match and returns true from the
    /// callback, and returns null when nothing matches.
    /// </summary>
    private RefSkill GetNoumenonChg2assistRefSkill()
    {
        RefSkill _refS = null;

        RefSkill.Foreach((RefSkill _refK) =>
        {
            if (_refK.CasterId == 0)
            {
                return false;
            }

            if (_refK.CasterId != a_actor.ActorData.Refdata.Id)
            {
                return false;
            }

            if (_refK.SkillType != SkillType.NoumenonChg2assist)
            {
                return false;
            }

            _refS = _refK;

            return true;
        });

        return _refS;
    }

    /// <summary>
    /// The same search for the AssistChg2noumenon skill, used to leave assist.
    /// </summary>
    private RefSkill GetAssistChg2NoumenonRefSkill()
    {
        RefSkill _refS = null;

        RefSkill.Foreach((RefSkill _refK) =>
        {
            if (_refK.CasterId == 0)
            {
                return false;
            }

            if (_refK.CasterId != a_actor.ActorData.Refdata.Id)
            {
                return false;
            }

            if (_refK.SkillType != SkillType.AssistChg2noumenon)
            {
                return false;
            }

            _refS = _refK;

            return true;
        });

        return _refS;
    }

    // 外部调用
    public void SetCastSkillCmd(bool _withTarget, ushort _targetInstId, Actor _targetActor, float _targetPosX, float _targetPosZ, float _x, float _z, float _rot, uint _skillId, uint _skillInstId, bool _raceable, bool _splitDelayExecute = false)
    {
        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // Skill ids with no RefSkill entry are ignored without a log.
        RefSkill _refSkill = RefSkill.GetRefData((int)_skillId);

        if (_refSkill == null)
        {
            return;
        }

        bool b_cast_noumenon2assist = false;

        // 抽出技能
        bool b_cast_assist2noumenon = false;

        // 普通技能
        bool b_cast_normal = false;

        // Each path below sets exactly one of the four flags before the dispatch, or returns
        // early.
        bool b_cast_abs = false;

        // Classification happens only on the outer instance; a part always casts normally.
        // Transition skills are taken as given. A skill with another caster's id starts a
        // transition or is forwarded to the part, and any other skill cast while in assist is
        // replaced by the way back out.
        if (b_isCombinePart == false)
        {
            if (_refSkill.SkillType == SkillType.NoumenonChg2assist)
            {
                b_cast_noumenon2assist = true;
            }
            else if (_refSkill.SkillType == SkillType.AssistChg2noumenon)
            {
                b_cast_assist2noumenon = true;
            }
            else if (n_netHero.IsSummon == false && n_netHero.IsSplit == false && _refSkill.CasterId != 0 && _refSkill.CasterId != a_actor.ActorData.Refdata.Id)
            {
                // Already in assist, or moving into it, means the part can cast the skill at once,
                // so the skill is forwarded. Otherwise the cast is replaced by the noumenon2assist
                // transition.
                if (e_behavior == ENetBehavior.assist || e_behavior == ENetBehavior.noumenon2assist)
                {
                    b_cast_abs = true;
                }
                else
                {
                    b_cast_noumenon2assist = true;

                    RefSkill _refS = GetNoumenonChg2assistRefSkill();

                    if (_refS != null)
                    {
                        // Example: a part skill 2001 requested while idle becomes this actor's
                        // NoumenonChg2assist skill with instance id 0; skill 2001 is not cast by
                        // this call.
                        _skillId = (uint)_refS.Id;

                        _skillInstId = 0;
                    }
                    else
                    {
                        CatDebugger.LogError(string.Format("SetCastSkillCmd错误 找不到转换技能配置"));

                        return;
                    }
                }
            }
            else if (e_behavior == ENetBehavior.assist)
            {
                // In assist, one of the actor's own skills cannot be cast directly, so the
                // assist2noumenon transition is started with instance id 0 and the requested skill
                // is dropped.
                b_cast_assist2noumenon = true;

                RefSkill _refS = GetAssistChg2NoumenonRefSkill();

                if (_refS != null)
                {
                    _skillId = (uint)_refS.Id;

                    _skillInstId = 0;
                }
                else
                {
                    CatDebugger.LogError(string.Format("SetCastSkillCmd错误 找不到转换技能配置"));

                    return;
                }
            }
            else
            {
                b_cast_normal = true;
            }
        }
        else
        {
            b_cast_normal = true;
        }

        // Exactly one flag is expected to be set. The final else logs the case where none matches.
        if (b_cast_noumenon2assist == true && b_cast_assist2noumenon == false && b_cast_normal == false  && b_cast_abs == false)
        {
            SetNoumenon2assistCmd(_skillId, _skillInstId, _x, _z, _rot);
        }
        else if (b_cast_noumenon2assist == false && b_cast_assist2noumenon == true && b_cast_normal == false && b_cast_abs == false)
        {
            SetAssist2noumenonCmd(_skillId, _skillInstId);
        }
        else if (b_cast_noumenon2assist == false && b_cast_assist2noumenon == false && b_cast_normal == true && b_cast_abs == false)
        {
            NetCastSkillCmd _netCastSkillCmd = new NetCastSkillCmd();

            _netCastSkillCmd.SetLocalTime = LocalTimeMs;
            _netCastSkillCmd.Raceable = _raceable;
            _netCastSkillCmd.WithTarget = _withTarget;

            // With a target actor, the target position is read from that actor now; otherwise the
            // given coordinates are used, and TargetInstId and TargetActor keep their defaults.
            if (_withTarget == true && _targetActor != null)
            {
                _netCastSkillCmd.TargetInstId = _targetInstId;
                _netCastSkillCmd.TargetActor = _targetActor;
                _netCastSkillCmd.TargetPosV2 = _targetActor.Position.ToV2XZ();
            }
            else
            {
                _netCastSkillCmd.TargetPosV2 = new Vector2(_targetPosX, _targetPosZ);
            }

            _netCastSkillCmd.CastPosV2 = new Vector2(_x, _z);
            _netCastSkillCmd.CastRot = _rot;
            _netCastSkillCmd.SkillId = _skillId;
            _netCastSkillCmd.SkillInstId = _skillInstId;

            // A queued cast leaves the current behavior untouched until the split replay applies
            // it.
            if (_splitDelayExecute == true)
            {
                l_splitCastSkillCmds.Add(_netCastSkillCmd);
            }
            else
            {
                e_behavior = ENetBehavior.skill;

                n_castSkillCmd = _netCastSkillCmd;

                if (n_idleCmd != null)
                {
                    n_idleCmd.Clear();
                }

                if (n_noumenon2assistCmd != null)
                {
                    n_noumenon2assistCmd.Clear();
                }

                if (n_assist2noumenonCmd != null)
                {
                    n_assist2noumenonCmd.Clear();
                }

                if (n_assistCmd != null)
                {
                    n_assistCmd.Clear();
                }

                if (n_moveCmd != null)
                {
                    n_moveCmd.Clear();
                }

                if (n_moveAlongCmd != null)
                {
                    n_moveAlongCmd.Clear();
                }

                RefreshState();
            }

            // Only normal casts are passed on to SetSplitCastSkill, whether queued or applied, and
            // with the requested position rather than the resolved target position.
            if (n_netHero.IsSplit == false)
            {
                n_netHero.SetSplitCastSkill(_withTarget, _targetInstId, _targetActor, _targetPosX, _targetPosZ, _x, _z, _rot, _skillId, _skillInstId, _raceable);
            }
        }
        else if (b_cast_noumenon2assist == false && b_cast_assist2noumenon == false && b_cast_normal == false && b_cast_abs == true)
        {
            if (n_combinePartBehaviorObj != null)
            {
                // The part gets the same arguments, including the queue flag, and runs its own
                // classification, which for a part always ends in a normal cast.
                n_combinePartBehaviorObj.SetCastSkillCmd(_withTarget, _targetInstId, _targetActor, _targetPosX, _targetPosZ, _x, _z, _rot, _skillId, _skillInstId, _raceable, _splitDelayExecute);
            }
            else
            {
                CatDebugger.LogError("SetCastSkillCmd err n_combinePartBehaviorObj is null");
            }
        }
        else
        {
            CatDebugger.LogError("SetCastSkillCmd err");
        }
    }

    // 内部调用
    public void SetNoumenon2assistCmd(uint _skillId, uint _skillInstId, float _x, float _y, float _rot)
    {
        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // IsReach starts false, so RefreshState runs the actor toward CastPosV2, and
        // RefreshPos_TransitionNoumenon2assist moves it there. Only after arriving is the
        // transition animation played.
        e_behavior = ENetBehavior.noumenon2assist;

        n_noumenon2assistCmd = new NetNoumenon2assistCmd();
        
        n_noumenon2assistCmd.IsActivity = true;
        n_noumenon2assistCmd.ExecuteFlag = false;
        n_noumenon2assistCmd.IsReach = false;
        
        n_noumenon2assistCmd.SkillId = _skillId;
        n_noumenon2assistCmd.SkillInstId = _skillInstId;
        // _y is the ground-plane z coordinate, stored as the vector's y like every other 2D
        // position here.
        n_noumenon2assistCmd.CastPosV2 = new Vector2(_x, _y);
        n_noumenon2assistCmd.CastRot = _rot;

        if (n_idleCmd != null)
        {
            n_idleCmd.Clear();
        }

        if (n_assist2noumenonCmd != null)
        {
            n_assist2noumenonCmd.Clear();
        }

        if (n_assistCmd != null)
        {
            n_assistCmd.Clear();
        }

        if (n_moveCmd != null)
        {
            n_moveCmd.Clear();
        }

        if (n_moveAlongCmd != null)
        {
            n_moveAlongCmd.Clear();
        }

        if (n_castSkillCmd != null)
        {
            n_castSkillCmd.Clear();
        }

        RefreshState();
    }

    // 内部调用
    public void SetAssist2noumenonCmd(uint _skillId, uint _skillInstId)
    {
        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // This transition has no approach phase: RefreshState plays the skill's animation at once,
        // and the animation handler finishes it on the idle or move tag.
        e_behavior = ENetBehavior.assist2noumenon;

        n_assist2noumenonCmd = new NetAssist2noumenonCmd();
        
        n_assist2noumenonCmd.IsActivity = true;
        n_assist2noumenonCmd.ExecuteFlag = false;
        
        n_assist2noumenonCmd.SkillId = _skillId;
        n_assist2noumenonCmd.SkillInstId = _skillInstId;

        if (n_idleCmd != null)
        {
            n_idleCmd.Clear();
        }

        if (n_noumenon2assistCmd != null)
        {
            n_noumenon2assistCmd.Clear();
        }

        if (n_assistCmd != null)
        {
            n_assistCmd.Clear();
        }

        if (n_moveCmd != null)
        {
            n_moveCmd.Clear();
        }

        if (n_moveAlongCmd != null)
        {
            n_moveAlongCmd.Clear();
        }

        if (n_castSkillCmd != null)
        {
            n_castSkillCmd.Clear();
        }

        RefreshState();
    }

    // 内部调用
    public void SetAssistCmd()
    {
        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // Reached from the noumenon2assist completion handler. Unlike the other setters it does
        // not clear the noumenon2assist or assist2noumenon commands.
        e_behavior = ENetBehavior.assist;

        n_assistCmd = new NetAssistCmd();
        
        if (n_idleCmd != null)
        {
            n_idleCmd.Clear();
        }

        if (n_moveCmd != null)
        {
            n_moveCmd.Clear();
        }

        if (n_moveAlongCmd != null)
        {
            n_moveAlongCmd.Clear();
        }

        if (n_castSkillCmd != null)
        {
            n_castSkillCmd.Clear();
        }

        RefreshState();
    }

    // 外部调用
    public virtual void ChgSkillMoveState(Vector2 _movePosV2, Vector2 _moveDirV2, float _moveSpeed, bool _stop)
    {
        if (b_isCombinePart == true)
        {
            CatDebugger.LogError("combinePart ChgSkillMoveState");

            return;
        }

        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        // Skill moves only apply while a cast is running and not yet complete; otherwise the call
        // does nothing.
        if (IsCastSkill == false)
        {
            return;
        }

        if (n_castSkillCmd == null)
        {
            return;
        }

        if (n_castSkillCmd.IsComplete  == true)
        {
            return;
        }

        // Stopping clears IsSkillMove, but the given position, direction, speed and time are still
        // stored.
        n_castSkillCmd.IsSkillMove = !_stop;

        n_castSkillCmd.MovePosV2 = _movePosV2;
        n_castSkillCmd.MoveDirV2 = _moveDirV2;
        n_castSkillCmd.MoveSpeed = _moveSpeed;
        // MoveTime is the start point from which the frame handler extrapolates the skill move.
        n_castSkillCmd.MoveTime = LocalTimeMs;

        if (e_netObj == ENetObj.Self)
        {
            if (_stop == true)
            {
                ProtoSender.Send_FSStop(n_netHero.InstId, a_actor.Position.x, a_actor.Position.z, n_netHero.DragBackSn, DungeonDurationMs, (_protoSend, _protoRecv) =>
                {
                    return;
                });
            }
            else
            {
                float f_rot = a_actor.transform.eulerAngles.y;

                float f_ang = Mathf.Atan2(_moveDirV2.x, _moveDirV2.y);

                // SkillInstId is the property that returns the current cast's instance id.
                ProtoSender.Send_FSSkillMove(n_netHero.InstId, SkillInstId, _movePosV2.x, _movePosV2.y, f_rot, f_ang, DungeonDurationMs, (_protoSend, _protoRecv) =>
                {
                    return;
                });
            }
        }
    }

    // 外部调用
    public virtual void ChgSkillRotateState(Vector3 _rotateDirV3, bool _stop)
    {
        if (b_isCombinePart == true)
        {
            CatDebugger.LogError("combinePart ChgSkillRotateState");

            return;
        }

        if (b_activity == false)
        {
            return;
        }

        if (a_actor == null)
        {
            return;
        }

        if (IsCastSkill == false)
        {
            return;
        }

        if (n_castSkillCmd == null)
        {
            return;
        }

        if (n_castSkillCmd.IsComplete == true)
        {
            return;
        }

        if (_stop == true)
        {
            a_actor.StopFactDirectionWithSpeed();
        }
        else
        {
            RefSkill _refSkill = RefSkill.GetRefData((int)n_castSkillCmd.SkillId);

            // The configured rotation speed is scaled down by 10000; for example, 36000 gives 3.6.
            float f_speed = _refSkill.SkillRotSpeed_f / 10000f;

            a_actor.FaceDirectionWithSpeed(_rotateDirV3, f_speed);
        }

        if (e_netObj == ENetObj.Self)
        {
            if (_stop == true)
            {
                ProtoSender.Send_FSSkillRotateStop(n_netHero.InstId, n_castSkillCmd.SkillInstId, a_actor.transform.eulerAngles.y, DungeonDurationMs, (_protoSend, _protoRecv) =>
                {
                    return;
                });
            }
            else
            {
                float f_rot = Mathf.Atan2(_rotateDirV3.x, _rotateDirV3.z);

                // 容许0.01停止误差，否则频繁发消息卡顿
                if (n_castSkillCmd.LastSKillRotate == 0f || Mathf.Abs(n_castSkillCmd.LastSKillRotate - f_rot) > 0.01f)
                {
                    // Example: a stored 0.50 with a new 0.505 differs by 0.005, so nothing is
                    // sent; 0.52 is sent and becomes the stored value. A stored 0 always sends.
                    n_castSkillCmd.LastSKillRotate = f_rot;

                    ProtoSender.Send_FSSkillRotateTo(n_netHero.InstId, n_castSkillCmd.SkillInstId, f_rot, DungeonDurationMs, (_protoSend, _protoRecv) =>
                    {
                        return;
                    });
                }
            }
        }
    }

    // 外部调用
    public void ChgMoveSpeed(float _speed)
    {
        if (b_isCombinePart == true)
        {
            CatDebugger.LogError("combinePart ChgMoveSpeed");

            return;
        }

        if (b_activity == false)
        {
            return;
        }

        // Changes the local step, the Lerp factors and the reach thresholds from the next frame
        // on; path speeds come from each command.
        f_speed = _speed;
    }

    // 外部调用
    public void Clear()
    {
        // The flag is cleared first, so any handler that fires during teardown returns early. The
        // nested part instance is cleared as well.
        b_activity = false;

        if (n_combinePartBehaviorObj != null)
        {
            n_combinePartBehaviorObj.Clear();
        }

        if (n_idleCmd != null)
        {
            n_idleCmd.Clear();
        }

        if (n_noumenon2assistCmd != null)
        {
            n_noumenon2assistCmd.Clear();
        }

        if (n_assist2noumenonCmd != null)
        {
            n_assist2noumenonCmd.Clear();
        }

        if (n_assistCmd != null)
        {
            n_assistCmd.Clear();
        }

        if (n_moveCmd != null)
        {
            n_moveCmd.Clear();
        }

        if (n_moveAlongCmd != null)
        {
            n_moveAlongCmd.Clear();
        }

        if (n_castSkillCmd != null)
        {
            n_castSkillCmd.Clear();
        }

        // Removal works because these fields hold the same delegate instances that the constructor
        // added; after that the fields are nulled.
        a_actor.OnAnimationState -= OnAnimationState;

        a_actor.OnFrameUpdate -= OnFrameUpdate;

        a_actor.SFXEventHelperCache.SkillCompleteEvent -= OnSkillComplete;

        a_actor.OnSkillHit -= OnSkillHit;

        a_actor.OnBulletHit -= OnBulletHit;

        a_actor.OnTrapHit -= OnTrapHit;

        a_actor.OnCasterTrapHit -= OnCasterTrapHit;

        OnAnimationState = null;

        OnFrameUpdate = null;

        OnSkillComplete = null;

        OnSkillHit = null;

        OnBulletHit = null;

        OnTrapHit = null;

        OnCasterTrapHit = null;
    }

    /// <summary>
    /// Drops all queued split commands and returns to idle at the current position; a split hero
    /// then snaps to its main hero. Dead heroes are left as they are.
    /// </summary>
    public void ClearBehavior()
    {
        if (n_netHero.IsDead == true)
        {
            return;
        }

        if (n_netHero.IsSplit == true)
        {
            l_splitIdleCmds.Clear();
            l_splitMoveCmds.Clear();
            l_splitMoveAlongCmds.Clear();
            l_splitCastSkillCmds.Clear();
        }

        SetIdleCmd(a_actor.Position.ToV2XZ(), false);
    }

    /// <summary>
    /// Called after every applied command and on every frame. It maps e_behavior to an Enter…
    /// method, and each of those is guarded so that repeated calls do not restart an animation
    /// already playing.
    /// </summary>
    protected void RefreshState()
    {
        if (b_activity == false)
        {
            return;
        }

        if (n_netHero.IsDead == true)
        {
            return;
        }

        switch (e_behavior)
        {
            case ENetBehavior.idle:
                {
                    if (n_idleCmd == null)
                    {
                        break;
                    }

                    // EnterIdleState sets ExecuteEnd after Stand, so Stand is called once for each
                    // idle command.
                    if (n_idleCmd.ExecuteEnd == true)
                    {
                        break;
                    }

                    // Until the idle position is reached the actor plays the run animation, while
                    // RefreshPos_TransitionIdle slides it toward the target.
                    if (n_idleCmd.IsReach == true)
                    {
                        EnterIdleState();
                    }
                    else
                    {
                        EnterMoveState();
                    }
                }
                break;
            case ENetBehavior.noumenon2assist:
                {
                    if (n_noumenon2assistCmd == null)
                    {
                        break;
                    }

                    // Until the cast position is reached the actor runs; once there, the
                    // transition animation plays once.
                    if (n_noumenon2assistCmd.IsReach == true)
                    {
                        EnterNoumenon2assistState();
                    }
                    else
                    {
                        EnterMoveState();
                    }
                }
                break;
            case ENetBehavior.assist:
                {
                    EnterAssistState();
                }
                break;
            case ENetBehavior.assist2noumenon:
                {
                    EnterAssist2noumenonState();
                }
                break;
            case ENetBehavior.move:
            case ENetBehavior.moveAlong:
                {
                    EnterMoveState();
                }
                break;
            case ENetBehavior.skill:
                {
                    EnterCastSkillState();
                }
                break;
            default:
                {
                    // Any other behavior value is logged on every call.
                    CatDebugger.LogError("指令类型错误");
                }
                break;
        }
    }

    private void EnterIdleState()
    {
        // While a hit presentation is pending Stand is not called. ExecuteEnd stays false, so the
        // next frame tries again.
        if (a_actor.AttackedDeal.WaitForHitPresent == true)
        {
            return;
        }

        a_actor.Stand();

        n_idleCmd.ExecuteEnd = true;
    }

    private void EnterNoumenon2assistState()
    {
        if (n_noumenon2assistCmd == null)
        {
            return;
        }

        // ExecuteFlag makes Play run only once per command. If the RefSkill is missing the flag
        // stays false and the error is logged on every frame.
        if (n_noumenon2assistCmd.ExecuteFlag == true)
        {
            return;
        }

        RefSkill _refSkill = RefSkill.GetRefData((int)n_noumenon2assistCmd.SkillId);

        if (_refSkill != null)
        {
            a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);

            n_noumenon2assistCmd.ExecuteFlag = true;
        }
        else
        {
            CatDebugger.LogError("EnterNoumenon2assistState can not find RefSkill");
        }
    }

    private void EnterAssist2noumenonState()
    {
        if (n_assist2noumenonCmd == null)
        {
            return;
        }

        if (n_assist2noumenonCmd.ExecuteFlag == true)
        {
            return;
        }

        RefSkill _refSkill = RefSkill.GetRefData((int)n_assist2noumenonCmd.SkillId);

        if (_refSkill != null)
        {
            a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);

            n_assist2noumenonCmd.ExecuteFlag = true;
        }
        else
        {
            CatDebugger.LogError("EnterAssist2noumenonState can not find RefSkill");
        }
    }

    private void EnterAssistState()
    {
        // Plays this fixed state on layer 0 each time RefreshState runs in assist.
        a_actor.Play("Skill_1_M", 0);
    }

    private void EnterMoveState()
    {
        if (a_actor.AttackedDeal.WaitForHitPresent == true)
        {
            return;
        }

        // Run is started only when the base layer is not already in the move tag, so ongoing
        // movement is not restarted.
        if (a_actor.AnimatorStateInfo_BaseLayer.tagHash != MoveTagHash)
        {
            a_actor.NormalizeSpeed = 1f;

            a_actor.Run();
        }
    }

    private void EnterCastSkillState()
    {
        if (n_castSkillCmd == null)
        {
            CatDebugger.LogError("EnterCastSkillState err");

            return;
        }

        if (n_castSkillCmd.ExecuteFlag == true)
        {
            return;
        }

        // The actor snaps to the server cast position and rotation before the checks below. If a
        // check fails, ExecuteFlag stays false and the snap repeats on every frame.
        a_actor.Position = new Vector3(n_castSkillCmd.CastPosV2.x, a_actor.Position.y, n_castSkillCmd.CastPosV2.y);
        a_actor.FaceDirectionImmediately(n_castSkillCmd.CastRot);

        int i_skillId = (int)n_castSkillCmd.SkillId;

        RefSkill _refSkill = RefSkill.GetRefData(i_skillId);

        if (_refSkill == null)
        {
            CatDebugger.LogError(string.Format("技能配置错误 角色ID {0} 技能ID {1}", a_actor.ActorData.Refdata.Id, i_skillId));

            return;
        }

        ActorSkillInfo n_skillInfo = a_actor.ActorData.SkillMgr.GetSkillInfo(i_skillId);
        
        if (n_skillInfo == null)
        {
            CatDebugger.LogError(string.Format("技能释放错误 技能ID {0}", i_skillId));

            return;
        }

        // Ground skills aim at TargetPosV2 with y set to 0. Targeted skills aim at the target
        // actor's transform and current position and turn to face it, unless this skill is the
        // actor's OffsettingSkillId.
        if (_refSkill.SkillType == SkillType.Ground)
        {
            n_skillInfo.SetTargetPos(new Vector3(n_castSkillCmd.TargetPosV2.x, 0, n_castSkillCmd.TargetPosV2.y));
        }
        else if (n_castSkillCmd.WithTarget == true && n_castSkillCmd.TargetActor != null)
        {
            n_skillInfo.SetTarget(n_castSkillCmd.TargetActor.transform);
            n_skillInfo.SetTargetPos(n_castSkillCmd.TargetActor.Position);

            a_actor.TargetActor = n_castSkillCmd.TargetActor;

            if (a_actor.ActorData.Refdata.OffsettingSkillId != i_skillId)
            {
                a_actor.FaceDirectionImmediately(n_castSkillCmd.TargetActor.Position - a_actor.Position);
            }
        }

        n_castSkillCmd.ExecuteFlag = true;

        // The instance id is given to the effects helper before the animation starts.
        a_actor.SFXEventHelperCache.skillInstId = n_castSkillCmd.SkillInstId;

        // Actors with a non-zero CombinedPartId attack through the combined actor; others play the
        // skill animation themselves.
        if (a_actor.ActorData.Refdata.CombinedPartId != 0)
        {
            a_combineActor.Attack(i_skillId, _refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
        }
        else
        {
            a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
        }
    }

    /// <summary>
    /// True for the whole skill behavior, even after the cast completes; CanCastSkill separates
    /// finished casts from running ones.
    /// </summary>
    public bool IsCastSkill
    {
        get
        {
            if (b_activity == false)
            {
                return false;
            }

            if (e_behavior != ENetBehavior.skill)
            {
                return false;
            }

            if (n_castSkillCmd == null)
            {
                return false;
            }
            
            return true;
        }
    }

    /// <summary>
    /// True only while in the skill behavior with a completed cast, so it is false in idle and
    /// while moving.
    /// </summary>
    public bool CanCastSkill
    {
        get
        {
            if (IsCastSkill == false)
            {
                return false;
            }

            return n_castSkillCmd.IsComplete;
        }
    }

    public uint SkillId
    {
        get
        {
            if (IsCastSkill == false)
            {
                return 0;
            }

            return n_castSkillCmd.SkillId;
        }
    }

    public uint SkillInstId
    {
        get
        {
            if (IsCastSkill == false)
            {
                return 0;
            }

            return n_castSkillCmd.SkillInstId;
        }
    }

    public bool SkillWithTarget
    {
        get
        {
            if (IsCastSkill == false)
            {
                return false;
            }

            return n_castSkillCmd.WithTarget;
        }
    }

    /// <summary>
    /// Without a target, the actor's own ground position is returned.
    /// </summary>
    public Vector2 SkillTargetNetHeroPosV2
    {
        get
        {
            if (SkillWithTarget == false)
            {
                return a_actor.Position.ToV2XZ();
            }

            return n_castSkillCmd.TargetPosV2;
        }
    }

    public float SkillTargetNetHeroRadius
    {
        get
        {
            if (SkillWithTarget == false || n_castSkillCmd.TargetActor == null)
            {
                return 0;
            }

            // A cast with WithTarget set but no target actor reports a radius of 0.
            return n_castSkillCmd.TargetActor.ActorRadius;
        }
    }

    /// <summary>
    /// A running, incomplete cast locks input unless the skill's body state is Tornado or Turret.
    /// </summary>
    public bool IsSkillLockInput
    {
        get
        {
            if (IsCastSkill == false)
            {
                return false;
            }

            if (n_castSkillCmd.IsComplete == true)
            {
                return false;
            }

            RefSkill _refSkill = RefSkill.GetRefData((int)SkillId);

            if (_refSkill.BodyState == EActorBodyState.Tornado ||
                _refSkill.BodyState == EActorBodyState.Turret)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Steps the local hero by DirV2 × f_speed × deltaTime and sets y to GroundHeight. For example,
    /// speed 6, deltaTime 0.02 and direction (1,0) give a step of 0.12 along x. Steps outside the
    /// polygons are dropped.
    /// </summary>
    private void RefreshPos_MoveCtrl()
    {
        if (e_netObj != ENetObj.Self)
        {
            return;
        }

        if (e_behavior != ENetBehavior.move)
        {
            return;
        }

        if (n_moveCmd == null)
        {
            return;
        }

        if (n_moveCmd.IsActivity == false)
        {
            return;
        }

        Vector2 v2_curr = a_actor.Position.ToV2XZ();

        Vector2 v2_targ = v2_curr + n_moveCmd.DirV2 * f_speed * Time.deltaTime;

        Vector3 v3_targ = new Vector3(v2_targ.x, a_actor.GroundHeight, v2_targ.y);

        if (a_actor.PathFindingAI.IsPointInPolygons(v3_targ) == true)
        {
            a_actor.Position = v3_targ;
        }
    }

    private void RefreshPos_MoveVector()
    {
        if (e_netObj != ENetObj.Opc)
        {
            return;
        }

        if (e_behavior != ENetBehavior.move)
        {
            return;
        }

        if (n_moveCmd == null)
        {
            return;
        }

        if (n_moveCmd.IsActivity == false)
        {
            return;
        }

        uint ui_time = LocalTimeMs;

        uint ui_diffTime = ui_time - n_moveCmd.Time;

        float f_sec = ui_diffTime / 1000f;

        // Example: PosV2 (10,0), DirV2 (0,1), f_speed 5 and 400 ms since Time give an expected
        // position of (10,2).
        Vector2 pos = n_moveCmd.PosV2 + n_moveCmd.DirV2 * f_sec * f_speed;

        Vector2 v2_curr = a_actor.Position.ToV2XZ();
        
        // The factor is deltaTime × speed + 0.25; for example, 0.02 × 5 + 0.25 = 0.35.
        // Vector2.Lerp clamps it to 1, so at high speed the actor jumps straight to the expected
        // point.
        Vector2 v2_target = Vector2.Lerp(v2_curr, pos, Time.deltaTime * f_speed + 0.25f);
        
        Vector3 v3_target = new Vector3(v2_target.x, a_actor.Position.y, v2_target.y);

        if (a_actor.PathFindingAI.IsPointInPolygons(v3_target))
        {
            a_actor.FaceDirection(v3_target - a_actor.Position);

            a_actor.Position = v3_target;
        }
    }

    private void RefreshPos_MoveAlong()
    {
        if (e_behavior != ENetBehavior.moveAlong)
        {
            return;
        }

        if (n_moveAlongCmd == null)
        {
            return;
        }

        if (n_moveAlongCmd.IsActivity == false)
        {
            return;
        }

        if (n_moveAlongCmd.IsReach == true)
        {
            return;
        }

        uint ui_time = LocalTimeMs;

        // The path distance covered since LastUpdateTime; for example, Speed 4 over 500 ms covers
        // 2 units.
        float f_move_1path = n_moveAlongCmd.Speed * ((ui_time - n_moveAlongCmd.LastUpdateTime) / 1000f);

        // The loop consumes the distance segment by segment. Example: 2 units left on segment 0,
        // segment 1 is 5 long, and 4 units to cover: it moves to point 1, starts segment 1, then
        // moves 2 more, leaving 3.
        while (f_move_1path > 0)
        {
            if (f_move_1path >= n_moveAlongCmd.SegLengthLeft)
            {
                f_move_1path -= n_moveAlongCmd.SegLengthLeft;
                n_moveAlongCmd.SegIdx++;

                // Running past the last segment clamps the position to the final point and marks
                // the path as reached.
                if (n_moveAlongCmd.SegIdx >= n_moveAlongCmd.PosV2s.Count - 1)
                {
                    n_moveAlongCmd.PosV2 = n_moveAlongCmd.PosV2s[n_moveAlongCmd.PosV2s.Count - 1];

                    n_moveAlongCmd.SegIdx = (ushort)(n_moveAlongCmd.PosV2s.Count - 1);

                    n_moveAlongCmd.IsReach = true;

                    break;
                }
                else
                {
                    Vector2 _diff = n_moveAlongCmd.PosV2s[n_moveAlongCmd.SegIdx + 1] - n_moveAlongCmd.PosV2s[n_moveAlongCmd.SegIdx];

                    n_moveAlongCmd.SegLengthLeft = _diff.magnitude;

                    n_moveAlongCmd.DirV2 = _diff.normalized;

                    n_moveAlongCmd.PosV2 = n_moveAlongCmd.PosV2s[n_moveAlongCmd.SegIdx];

                    // JudgeReach can end the path early, at a segment start or mid-segment, and
                    // once IsReach is set this method returns at the top on later calls.
                    n_moveAlongCmd.JudgeReach();

                    if (n_moveAlongCmd.IsReach == true)
                    {
                        break;
                    }
                }
            }
            else
            {
                n_moveAlongCmd.SegLengthLeft -= f_move_1path;

                n_moveAlongCmd.PosV2 = n_moveAlongCmd.PosV2 + n_moveAlongCmd.DirV2 * f_move_1path;

                n_moveAlongCmd.JudgeReach();

                break;
            }
        }

        // The actor faces and lerps toward the path point rather than standing on it, so it trails
        // the path slightly; the factor is the same as in RefreshPos_MoveVector.
        Vector3 v3_target = new Vector3(n_moveAlongCmd.PosV2.x, a_actor.Position.y, n_moveAlongCmd.PosV2.y);

        a_actor.FaceDirection(v3_target - a_actor.Position);

        a_actor.Position = Vector3.Lerp(a_actor.Position, v3_target, Time.deltaTime * f_speed + 0.25f);

        // Updating LastUpdateTime makes the next call measure only the time since this one.
        n_moveAlongCmd.LastUpdateTime = ui_time;
    }

    /// <summary>
    /// The same segment walk as RefreshPos_MoveAlong, but on the cast command's path fields, so a
    /// skill can travel a path while its animation plays.
    /// </summary>
    private void RefreshPos_SkillMoveAlong()
    {
        if (e_behavior != ENetBehavior.skill)
        {
            return;
        }

        if (n_castSkillCmd == null)
        {
            return;
        }

        if (n_castSkillCmd.IsActivity == false)
        {
            return;
        }

        if (n_castSkillCmd.IsSkillMoveAlong == false)
        {
            return;
        }

        if (n_castSkillCmd.IsReach == true)
        {
            return;
        }

        uint ui_time = LocalTimeMs;

        float f_move_1path = n_castSkillCmd.Speed * ((ui_time - n_castSkillCmd.LastUpdateTime) / 1000f);

        while (f_move_1path > 0)
        {
            if (f_move_1path >= n_castSkillCmd.SegLengthLeft)
            {
                f_move_1path -= n_castSkillCmd.SegLengthLeft;
                n_castSkillCmd.SegIdx++;

                if (n_castSkillCmd.SegIdx >= n_castSkillCmd.PosV2s.Count - 1)
                {
                    n_castSkillCmd.PosV2 = n_castSkillCmd.PosV2s[n_castSkillCmd.PosV2s.Count - 1];

                    n_castSkillCmd.SegIdx = (ushort)(n_castSkillCmd.PosV2s.Count - 1);

                    n_castSkillCmd.IsReach = true;

                    break;
                }
                else
                {
                    Vector2 _diff = n_castSkillCmd.PosV2s[n_castSkillCmd.SegIdx + 1] - n_castSkillCmd.PosV2s[n_castSkillCmd.SegIdx];

                    n_castSkillCmd.SegLengthLeft = _diff.magnitude;

                    n_castSkillCmd.DirV2 = _diff.normalized;

                    n_castSkillCmd.PosV2 = n_castSkillCmd.PosV2s[n_castSkillCmd.SegIdx];

                    n_castSkillCmd.JudgeReach();

                    if (n_castSkillCmd.IsReach == true)
                    {
                        break;
                    }
                }
            }
            else
            {
                n_castSkillCmd.SegLengthLeft -= f_move_1path;

                n_castSkillCmd.PosV2 = n_castSkillCmd.PosV2 + n_castSkillCmd.DirV2 * f_move_1path;

                n_castSkillCmd.JudgeReach();

                break;
            }
        }

        Vector3 v3_target = new Vector3(n_castSkillCmd.PosV2.x, a_actor.Position.y, n_castSkillCmd.PosV2.y);

        a_actor.FaceDirection(v3_target - a_actor.Position);

        a_actor.Position = Vector3.Lerp(a_actor.Position, v3_target, Time.deltaTime * f_speed + 0.25f);

        // As with plain paths, the next call measures time from here.
        n_castSkillCmd.LastUpdateTime = ui_time;
    }

    private void RefreshPos_TransitionIdle()
    {
        if (e_behavior != ENetBehavior.idle)
        {
            return;
        }

        if (n_idleCmd == null)
        {
            return;
        }

        if (n_idleCmd.IsActivity == false)
        {
            return;
        }

        if (n_idleCmd.IsReach == true)
        {
            return;
        }

        Vector3 v3_pos = a_actor.Position;

        Vector2 v2_pos = new Vector2(v3_pos.x, v3_pos.z);

        float f_dist = (n_idleCmd.PosV2 - v2_pos).magnitude;

        // The reach distance grows with speed; for example, f_speed 6 gives about 0.2. Inside it
        // the actor snaps onto the target; otherwise it lerps toward it and faces the way it
        // moved.
        if (f_dist < 0.016666668f * f_speed * 2)
        {
            n_idleCmd.IsReach = true;

            a_actor.Position = new Vector3(n_idleCmd.PosV2.x, v3_pos.y, n_idleCmd.PosV2.y);
        }
        else
        {
            v2_pos = Vector2.Lerp(v2_pos, n_idleCmd.PosV2, Time.deltaTime * f_speed + 0.25f);
        
            a_actor.Position = new Vector3(v2_pos.x, v3_pos.y, v2_pos.y);

            a_actor.FaceDirection(a_actor.Position - v3_pos);
        }
    }

    private void RefreshPos_TransitionNoumenon2assist()
    {
        if (e_behavior != ENetBehavior.noumenon2assist)
        {
            return;
        }

        if (n_noumenon2assistCmd == null)
        {
            return;
        }

        if (n_noumenon2assistCmd.IsActivity == false)
        {
            return;
        }

        if (n_noumenon2assistCmd.IsReach == true)
        {
            return;
        }

        Vector3 v3_pos = a_actor.Position;

        Vector2 v2_pos = new Vector2(v3_pos.x, v3_pos.z);

        float f_dist = (n_noumenon2assistCmd.CastPosV2 - v2_pos).magnitude;

        // The same threshold and slide as the idle transition, toward CastPosV2. Setting IsReach
        // lets RefreshState play the transition animation and lets the completion handler act.
        if (f_dist < 0.016666668f * f_speed * 2)
        {
            n_noumenon2assistCmd.IsReach = true;

            a_actor.Position = new Vector3(n_noumenon2assistCmd.CastPosV2.x, v3_pos.y, n_noumenon2assistCmd.CastPosV2.y);
        }
        else
        {
            v2_pos = Vector2.Lerp(v2_pos, n_noumenon2assistCmd.CastPosV2, Time.deltaTime * f_speed + 0.25f);

            a_actor.Position = new Vector3(v2_pos.x, v3_pos.y, v2_pos.y);

            a_actor.FaceDirection(a_actor.Position - v3_pos);
        }
    }
}
