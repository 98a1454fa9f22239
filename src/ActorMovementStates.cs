/*
 * Moves an actor during a skill's dash phase, in two variants driven by the same skill events.
 * OnSkillEvent is the entry point: when the hit data asks for movement, it picks a target and
 * works out a distance capped by the skill's range (Distance_f scaled by 0.0001). It then turns
 * that distance into a per-second speed. Each Action tick advances the actor until the distance or
 * time runs out. SkillMovementState sweeps spheres along each frame's step and stops at walls,
 * navigation borders and actors, while NetSkillMovementState fixes an end point up front and sets
 * the actor there in Exit.
 */
using fsm;
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillMovementState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler, ISwitchCaptain
{
    private float           __Speed = 0f;              // 每秒移动距离  
    
    private Vector3         __Direction = Vector3.zero; // 移动方向           
        
    private float           __Distance = 0f;           // 移动距离
	
	/// <summary>
	/// Distance covered so far. It is reset only in Enter, so it keeps adding up across several
	/// skill events during one stay in this state.
	/// </summary>
	private float			__hasMovedDis = 0f;

    private Vector3         __Prev_Position = Vector3.zero; // 前一帧游戏角色位置            

    private HitData         __Cur_HitData = null;           // 技能事件信息       

    private Transform       __Target_Transform = null;                  // 碰撞目标节点信息

    private Actor           __Target_Actor = null;                      // 碰撞目标信息

    private float           __MoveBeganTime = 0f;                       // 开始移动时间
    
    /// <summary>
    /// Set by OnSkillEvent when the hit data requests movement and cleared by any stop condition in
    /// Action; it gates all work in Action.
    /// </summary>
    private bool 			_can_move = false;
    /// <summary>
    /// Set both for a wall hit and for leaving the walkable area; either one makes Action back the
    /// destination off from the last sampled point.
    /// </summary>
    private bool			_is_collide_wall = false;
    /// <summary>
    /// Seconds after the skill event at which Action stops moving, measured from __MoveBeganTime.
    /// </summary>
    private float 			_duration = 0f;
    
    private RefSkill 		__skill_data = null;

    private bool            recordIgnoreCollider = false;            
    
    public SkillMovementState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);      

        __Direction = actorCache.transform.forward;

		__speedCurveHash = Animator.StringToHash("MoveSpeed");
		__hasMovedDis = 0f;
    }

    // 获取动画速度在Clip上的曲线信息
    private float SampleSpeed()
    {
        return 0.0f;
    }

	// 动画参数 MoveSpeed 的哈希值
	int __speedCurveHash;

	protected override void Action(State _state)
    {
        base.Action(_state);

        if(_can_move)
        {
            float speed = 0.0f;

            // Falls back to the animator's MoveSpeed value when __Speed is zero, which is its
            // state initially, after Exit, or when OnSkillEvent computed a zero distance.
            if(CatMathUtil.CompareTo(__Speed, 0f) != 0)
            {
                speed = __Speed;
            }
            else
            {
				speed = actorCache.Animator.GetFloat(__speedCurveHash);
            }            

            __Prev_Position = actorCache.Position;
			__Direction = actorCache.transform.forward;
            // With FollowActor the direction is re-aimed at the target every frame, so the actor
            // curves after a moving target instead of keeping its starting heading.
            if (__Cur_HitData.FollowActor && __Target_Transform != null)
            {
				__Direction = (__Target_Transform.position - actorCache.Position).normalized;
            }
			
            //移动距离
            float mDis = speed * Time.deltaTime;
            
            //修正移动距离， ⚠：游戏服务器对这个系数的修正也可能存在差异
            if(mDis > __skill_data.Distance_f * 0.0001f)
                mDis = __skill_data.Distance_f * 0.0001f;
                
            //移动距离超过技能移动设计距离，停止移动
            if(Mathf.Abs(__hasMovedDis) > __skill_data.Distance_f * 0.0001f)
            {
                // The cap check runs before the current step is added, so the total can pass the
                // cap by up to one step. With a cap of 3, moved 2.9 and step 0.5, this frame still
                // moves to 3.4, and the next frame stops without calling MoveToDest.
                _can_move = false;
                mDis = 0f;
                
                return;
            }
            
            // Counts the requested step even when the sweep below later shortens or cancels the
            // actual move.
            __hasMovedDis += mDis;
            
            //计算角色移动目标点（射线投射结果）
            Vector3 dest = actorCache.Position + __Direction * mDis;

            // 只在水平面上计算距离
            __Prev_Position.y = 0;
            // dest goes to MoveToDest with y zeroed unless a stop branch below replaces it with a
            // point built from the actor's own position.
            dest.y = 0;  
            
            float fDistance = Vector3.Distance(__Prev_Position, dest);
            
            // Sphere radius for the sweep and also the spacing between samples.
            float touchRadius = actorCache.GetRadius() + actorCache.SkinWidth;   
            // One sample per touchRadius of travel plus the start. For example, fDistance 1.2 and
            // touchRadius 0.5 give (int)3.4 = 3 samples at 0, 0.5 and 1.0 along the direction,
            // while any step shorter than touchRadius checks only the current position.
            int lastScanNum = (int)(fDistance / touchRadius + 1);
            int curIndex = 0;
            // Attackers test the mob layer; everyone else tests the player layer.
            int groupLayer = actorCache.ActorData.FighterType != EFighterType.Attacker ? Layer.PlayerLayerMask : Layer.MobLayerMask;
            
            //移动角色的检测区域时添加触发器
            if(actorCache == Singleton<PlayerMgr>.Instance.GetMainHero())
            {
                // Only the main hero also tests map triggers, so only its dash can fire
                // DoTriggerEnter below.
                groupLayer |= Layer.MapTriggerLayerMask;
            }
            
            // touchPos keeps its last sampled value after the loop, and the stop handling below
            // backs off from it.
            Vector3 touchPos = actorCache.Position;
            _is_collide_wall = false;
            
            while (curIndex < lastScanNum)
            {
                touchPos = actorCache.Position + __Direction * curIndex * touchRadius;
                
                //移动时检测路径上的碰撞体是否为墙壁
                Collider[] at_wall_colliders = Physics.OverlapSphere(touchPos, touchRadius, Layer.WallLayerMask);
                // A wall overlap alone does not stop the actor: a raycast from the destination
                // along the direction must also hit a wall within 5 units.
                if(at_wall_colliders.Length > 0)
                {
                    Vector3 insidePoint = at_wall_colliders[0].ClosestPointOnBounds(touchPos);
                    
                    RaycastHit hit;
                    if(Physics.Raycast(dest, __Direction, out hit, 5f, Layer.WallLayerMask))
                    {
                        _can_move = false;
                        _is_collide_wall = true;
						
						// Point just outside the wall: the nearest bounds point pushed out along
						// the hit normal by touchRadius plus 0.1.
						Vector3 wallTouchDes = insidePoint + hit.normal * (touchRadius + 0.1f);
						dest = wallTouchDes;
						
						CatDebugger.Log(string.Format("|-射线计算出的停止位置为 ： {0}", wallTouchDes));
                        break;
                    }                    	
                }
                
                Collider[] not_wall_colliders = Physics.OverlapSphere(touchPos, touchRadius, groupLayer);
                
                // With no actor or trigger under the sample, the sample must still lie inside a
                // walkable polygon; index -1 ends the move at the back-off point computed after
                // the loop.
                if(not_wall_colliders.Length == 0)
                {
                    //移动后当前位置为不可移动区，停止移动上一次位置为目标
                    if(PF.MovingObject.GetPointInPolygonIndex(touchPos) == -1)
                    {
                        _can_move = false;
                        _is_collide_wall = true;
						CatDebugger.Log(string.Format("|-第{0}次检测人物将移出边界, 设置为上一次位置{1}", curIndex, dest));

                        break;                         
                    }
                }
                else
                {
                    Actor actor = null;
                    
                    // 移动过程中命中指定碰撞体，处理触发条件
                    float tempDis = float.MaxValue;
                    
                    for(int j = 0; j < not_wall_colliders.Length; j++)
                    {
                        // Enabled map triggers fire for every sample that overlaps them, so one
                        // trigger can fire several times in a frame and again on later frames;
                        // they never enter the nearest-actor search.
                        MapTrigger trigger = not_wall_colliders[j].GetComponent<MapTrigger>();
                        
                        if(trigger != null && trigger.collider.enabled)
                        {
                            trigger.DoTriggerEnter();
                        }
                        else
                        {
                            Actor act = not_wall_colliders[j].GetComponent<Actor>();
                            
                            // Skips colliders without an Actor, actors without data and dead
                            // actors.
                            if(act == null || act.ActorData == null || act.ActorData.IsDead())  continue;
                            
                            float d = Vector3.Distance(act.Position, touchPos);
                            
                            // Strict comparison keeps the first of several equally near actors.
                            if(d < tempDis)
                            {
                                tempDis = d;
                                actor = act;
                            }                            
                        } 
                    }
                    
                    // 计算最近几个碰撞的怪物 
                    if(actor != null)
                    {
                        // In UGCMode any BarrackActor stops the dash regardless of the hit data
                        // flags.
                        if(Singleton<DungeonMgr>.Instance.EDungeonType ==  EDungeonType.UGCMode && actor is BarrackActor) 
                        {
                            _can_move = false;
                            break;
                        }                           
                        
                        // With FollowActor, other actors on the path are passed through; only
                        // reaching the tracked target's InstId stops the move.
                        if(__Cur_HitData.FollowActor)
                        {
                            if(__Target_Actor != null && actor.InstId == __Target_Actor.InstId)
                            {
                                CatDebugger.Log(string.Format("|-已经追踪到了追击的目标, 设置位置{0}", dest));

                                _can_move = false;
                                break;  
                            }
                        }
                        else if(__Cur_HitData.AttackMoveThroughTarget)
                        {
                            // Without FollowActor, AttackMoveThroughTarget stops on the first
                            // living actor touched; with neither flag, actors never stop the move.
                            CatDebugger.Log(string.Format("|-已经碰到了目标, 设置位置{0}", dest));

                            _can_move = false;
                            break;                             
                        }  
                    }               
                }                
                
                curIndex++;                
            }

            // 如果检测到墙体，调整待移动距离
            if(!_can_move || _is_collide_wall)
            {
                // Whenever the sweep stopped, dest is rebuilt from the last sample: the current
                // position if the first sample stopped it, otherwise one touchRadius back from
                // that sample. This replaces any point the wall branch set.
                if(touchPos == actorCache.Position)
                {
					dest = actorCache.Position;
                }
                else
                {
					dest = touchPos - __Direction * touchRadius;
                }
            }            
            
            // Runs on every active frame, including the frame a stop is found, so the final step
            // lands at the back-off point.
            actorCache.MoveToDest(dest, false);

            //持续时间达到技能内定移动时间，移动完毕，归位
            if (Time.time - this.__MoveBeganTime > _duration)
            {
				// The time limit is checked after the move, so the frame that crosses _duration
				// still moves; whichever of the distance cap and the time limit comes first ends
				// the dash.
				_can_move = false;

				CatDebugger.Log(string.Format("时间到，停止时攻击者位置：{0} ", actorCache.Position));

                return;
            }
        }
    }
    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);
        
        // Undoes the collision ignore set for follow dashes; it runs even when none was set.
        actorCache.IgnoreUnitCollisions(false);
        
        this.__Speed = 0f;

        this.__MoveBeganTime = 0;
    }

    public void OnSkillStart(float _skillId)
    {
        
    }

    public void OnSkillEvent(HitData _data)
    {
        // Stored before the AttackMoveTrue check, so Action reads the latest event's flags even
        // when that event starts no new movement.
        this.__Cur_HitData = _data;

        if(!_data.AttackMoveTrue)
        {
            return;
        }
  

        // 开始计算移动距离        

		_can_move = true;
		_duration = _data.AttackMoveDuration;

        // Start of the _duration window checked in Action.
        this.__MoveBeganTime = Time.time;

        __skill_data = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
		
		// Caps both the fallback target search radius and the final dash distance.
		float minDis = __skill_data.Distance_f * 0.0001f;
		
        __Target_Transform = null; __Target_Actor = null;

        //当前目标存活时以其为追踪目标
        if ((actorCache.TargetActor != null && actorCache.TargetActor.ActorData != null && actorCache.TargetActor.ActorData.IsAlive.Value ))				
        {
            __Target_Transform = actorCache.TargetActor.transform;
            __Target_Actor = actorCache.TargetActor;            
        }
        //没有当前目标，选择附近的目标
        else
        {
            // Fallback search: take the nearest actor from other groups within minDis, or leave
            // the target null if none is in range. The as cast means the current stage must be a
            // DungeonStage here.
            List<ActorInfo> list = (Singleton<StageMgr>.Instance.Stage as DungeonStage).BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID, false);

			//选择技能距离内且距离最近的目标
			float distance = 0f;
			float nearestDistance = float.MaxValue;

			for(int i = 0; i < list.Count; i++)
			{
				distance = Vector3.Distance(actorCache.Position, list[i].Position);
				// <= keeps a target exactly at the range edge; strict < keeps the first of equal
				// distances.
				if(distance <= minDis && distance < nearestDistance)
				{					
					__Target_Transform = list[i].Actor.transform;
					__Target_Actor = list[i].Actor;
					nearestDistance = distance;
				}
			}
        }
		
        // 时移动距离设定为目标距离
        if (__skill_data.SkillType == SkillType.Ground)
        {
            ActorSkillInfo skillInfo = actorCache.ActorData.SkillMgr.GetSkillInfo(actorCache.GetCurrentSkillId());
            // Ground skills dash toward the skill's target position and set actorCache.Direction
            // toward it, whatever the target actor is.
            this.__Distance = Vector3.Distance(skillInfo.GetSkillTargetPos(), actorCache.Position);

            actorCache.Direction = (skillInfo.GetSkillTargetPos() - actorCache.Position).normalized;
        }
        else if(_data.FollowActor && __Target_Transform != null)
        {
            // Follow dashes measure the full centre-to-centre distance to the target, face it on
            // the horizontal plane and ignore unit collisions until Exit.
            this.__Distance = Vector3.Distance(__Target_Transform.position, actorCache.Position);
            actorCache.transform.LookAt(new Vector3(__Target_Transform.position.x, actorCache.transform.position.y, __Target_Transform.position.z));

			//为避免距离过长导致模型重叠，忽略碰撞（[BUG]人物简单移动也无法移动到怪物碰撞体上）
			actorCache.IgnoreUnitCollisions(true);
        }
        else
        {
            // For example, an offset of 5 with Distance_f 30000 (cap 3) and AttackMoveDuration 0.5
            // gives __Distance 3 and __Speed 6 per second.
            this.__Distance = __Cur_HitData.AttackMoveOffset;
        }
    
        //目标距离不超过技能设定距离
		__Distance = __Distance < minDis ? __Distance : minDis;
        
        // 通过距离计算每秒移动距离
        this.__Speed = this.__Distance / __Cur_HitData.AttackMoveDuration;
    }

    public void OnSkillEnd()
    {
    }

    public void StartRecordingPlay()
    {
    }
    public void EndRecordingPlay()	
    {
    }
}

public class NetSkillMovementState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler, ISwitchCaptain
{
    private float f_speed = 0.0f;              // 每秒移动距离

    private float f_distance = 0.0f;           // 移动距离

    private Vector3 v_direction = Vector3.zero; // 移动方向           

    private Vector3 v_destPos = Vector3.zero;

    private Vector3 v_prevPosition = Vector3.zero; // 前一帧游戏角色位置            

    private HitData h_curHitData = null;           // 技能事件信息       

    private Transform t_targetTransform = null;                  // 碰撞目标节点信息

    private Actor a_targetActor = null;                      // 碰撞目标信息
    
    /// <summary>
    /// True from a moving skill event until Exit consumes it.
    /// </summary>
    private bool b_init = false;
    
    /// <summary>
    /// Cleared when f_distance runs out.
    /// </summary>
    private bool b_canMove = false;

    public NetSkillMovementState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
    }

    // 获取动画速度在Clip上的曲线信息
    private float SampleSpeed()
    {
        return 0.0f;
    }

    protected override void Action(State _state)
    {
        base.Action(_state);

        if(b_canMove)
        {
            v_prevPosition = actorCache.Position;
            float moveDist = f_speed * Time.deltaTime;
            Vector3 dest = actorCache.Position + v_direction * moveDist;

            v_prevPosition.y = 0;
            dest.y = 0;

            // 游戏服务器验证
            // 一次不能移动超过一个碰撞体半径的距离
            float min = actorCache.GetRadius();
            // Steps longer than one radius are cut to whole radii, and those points keep the
            // actor's y. For example, moveDist 1.2 with radius 0.5 gives count 3, so dest ends 1.0
            // ahead. A step under one radius keeps the full dest computed above.
            int count = (int)(moveDist / min + 1);
            for (int i = 1; i < count; i++)
            {
                Vector3 finalPos = actorCache.Position + v_direction * i * min;
                dest = finalPos;
            }

            // The full moveDist is subtracted even when dest was cut, so the remaining distance
            // can run out before the actor reaches v_destPos; the last frame then moves straight
            // to v_destPos.
            f_distance -= moveDist;
            if (f_distance <= 0)
            {
                b_canMove = false;

                dest = v_destPos;
            }
            
            actorCache.MoveToDest(dest, false);
        }
    }
    protected override void Exit(State _enter, State _exit)
    {
        base.Exit(_enter, _exit);
        
		// Skips the dash exit work when no dash was started, so a stale v_destPos is never applied.
		if(!b_init)
        {
            return;
        }
        
        b_init = false;
        
        actorCache.IgnoreUnitCollisions(false);
        
        // Places the actor at the precomputed end point regardless of how far the per-frame
        // movement got.
        actorCache.Position = v_destPos; 
    }

    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {
        this.h_curHitData = _data;

        if (!_data.AttackMoveTrue)
        {
            return;
        }
        
        b_init = true;
        b_canMove = true;

        // 开始计算移动距离        

        RefSkill skill_data = RefSkill.GetRefData(actorCache.GetCurrentSkillId());

        float minDis = skill_data.Distance_f * 0.0001f;

        // Only the current target is considered; this state does no nearest-enemy search.
        t_targetTransform = null; a_targetActor = null;
        //当前目标存活时以其为追踪目标
        if ((actorCache.TargetActor != null && actorCache.TargetActor.ActorData != null && actorCache.TargetActor.ActorData.IsAlive.Value))
        {
            t_targetTransform = actorCache.TargetActor.transform;
            a_targetActor = actorCache.TargetActor;
        }

        // 时移动距离设定为目标距离
        if (skill_data.SkillType == SkillType.Ground)
        {
            ActorSkillInfo skillInfo = actorCache.ActorData.SkillMgr.GetSkillInfo(actorCache.GetCurrentSkillId());
            f_distance = Vector3.Distance(skillInfo.GetSkillTargetPos(), actorCache.Position);
        }
        else if (_data.FollowActor || _data.AttackMoveThroughTarget)
        {
            if (t_targetTransform != null)
            {
                f_distance = Vector3.Distance(t_targetTransform.position, actorCache.Position);
                // Subtracts both radii from the centre distance: 4 apart with radii 0.5 and 0.6
                // gives 2.9.
                f_distance -= actorCache.GetRadius(); 
                f_distance -= a_targetActor.GetRadius();
                
                actorCache.transform.LookAt(new Vector3(t_targetTransform.position.x, actorCache.transform.position.y, t_targetTransform.position.z));
			    //为避免距离过长导致模型重叠，忽略碰撞（[BUG]人物简单移动也无法移动到怪物碰撞体上）
			    actorCache.IgnoreUnitCollisions(true);
            }
            else
            {
                f_distance = h_curHitData.AttackMoveOffset;
            }
        }
        else
        {
            f_distance = h_curHitData.AttackMoveOffset;
        }

        // Forward is read after the LookAt above, so for a target dash without FollowActor it
        // already points at the target horizontally; FollowActor uses the full 3D vector.
        v_direction = actorCache.transform.forward;
        if (h_curHitData.FollowActor && t_targetTransform != null)
        {
            v_direction = (t_targetTransform.position - actorCache.Position).normalized;
        }

        //目标距离不超过技能设定距离
        f_distance = f_distance < minDis ? f_distance : minDis;

        //目标点不在可行走区域时取最近的可达点
        { 
            v_destPos = actorCache.Position + f_distance * v_direction;
            // The end point is fixed once here. Outside the walkable polygons it is replaced by
            // the nearest reachable position, and f_distance is re-measured so the speed matches
            // the shortened path.
            if (!actorCache.PathFindingAI.IsPointInPolygons(v_destPos))
            {
                v_destPos = PF.MovingObject.GetNearestPosition(actorCache.Position, v_destPos, actorCache.GetRadius(), false);
            }
            f_distance = (v_destPos - actorCache.Position).magnitude;
        }
        
        // 通过距离计算每秒移动距离
        f_speed = f_distance / h_curHitData.AttackMoveDuration;
    }

    public void OnSkillEnd()
    {
    }

    public void StartRecordingPlay()
    {
    }
    public void EndRecordingPlay()
    {
    }

}
