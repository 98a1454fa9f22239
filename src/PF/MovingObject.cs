/*
 * Moves an actor across a polygon navmesh on the XZ plane and steers it around other units. MoveTo
 * and SetTarget ask the shared PathFinder for a waypoint list, and ProcessMove, called once per
 * frame, advances along it by RunSpeed × deltaTime and hands each step to the Actor through
 * DoMove. Before stepping, CalcIntersectSet gathers the stage's pathfinding units into _mot. A
 * blocked step calls Detour, which either waits behind a moving blocker, plans a one-waypoint
 * sidestep to one side of it, or enters HemInWait when HemInCheck finds the unit ringed in. After
 * a sidestep the unit re-plans to its remembered point or MovingObject target. The static helpers
 * clamp a requested move against navmesh polygons, breakable colliders and actor circles.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace PF
{
	public class MovingObject : MonoBehaviour
	{
		/// <summary>
		/// Set in Start, so MoveTo, FindPath and Detour need Start to have run; _pf._result is read
		/// right after each successful FindPath call.
		/// </summary>
		PathFinder _pf;

		/// <summary>
		/// Collision radius used for path queries and every circle test; ProcessMove scales it
		/// temporarily and always restores it before returning.
		/// </summary>
		private float _r;
		/// <summary>
		/// Planar position, with _z holding world Z; MoveTo resyncs it from the actor, otherwise
		/// only DoMove changes it.
		/// </summary>
		public Vector _pos;
		/// <summary>
		/// Unit direction of the current segment; zero while stopped.
		/// </summary>
		private Vector _dir;

		List<Vector>             _path             = new List<Vector>();
		/// <summary>
		/// Index of the waypoint being approached; once it reaches _path.Count the path counts as
		/// finished.
		/// </summary>
		private int              _path_idx;
		/// <summary>
		/// Distance still to cover to _path[_path_idx], reduced each frame and reset from Normalize
		/// at every new segment.
		/// </summary>
		private float            _seg_length_left;
		private float            _last_update_time;

		public MovingState MovingState { get { return _moving_state; } }
		private MovingState      _moving_state;

		// ケツ割り判定
		private bool             _detour_wait;
		/// <summary>
		/// Unit being sidestepped or waited on; MoveTo and the hemmed-in branch reset it to null.
		/// </summary>
		private MovingObject     _detour_target;

		// 回避中のカスタムコリジョン判定
		List<MovingObject>       _mot              = new List<MovingObject> ();
		/// <summary>
		/// Units already overlapping this one at the start of the frame; the directional
		/// CollideWith lets the unit move away from these instead of treating them as walls.
		/// </summary>
		List<MovingObject>       _intersect_mo_set = new List<MovingObject> ();

		private int              _detour_try_times;
		/// <summary>
		/// Side forced on the next sidestep; StopWithoutClearConstraint keeps it, Stop clears it.
		/// </summary>
		private DetourConstraint _detour_constraint;

		private float            _last_enter_detour_wait_time;

		private TargetType       _target_type;
		private MovingObject     _target_mo;
		/// <summary>
		/// Extra surface gap kept from an object target, added to the radius sum in both
		/// CollideWith overloads.
		/// </summary>
		private float            _keep_dis;
		private Vector           _target_pos;

		Actor                    _self_actor;

		/// <summary>
		/// Reused buffer for the public collision queries, cleared on each call.
		/// </summary>
		List<MovingObject>       checkList         = new List<MovingObject>();

		public bool IsPathFindingFinished { get { return _is_path_find_finished; } set { _is_path_find_finished = true;} }

		void Awake()
		{
			// Cached before Start so Start can pick the radius from the actor.
			_self_actor = GetComponent<Actor>();
		}

		void Start()
		{
			_pf = Singleton<PathFinder>.Instance;

			// Radius is the actor radius plus skin width, e.g. 1.2 + 0.5 = 1.7, which is cut to
			// 1.5 for Mob or BigSpider actors in a NewUGCDungeonStage.
			if (_self_actor != null)
			{
				// 若干内側に入った所を目標にする
				_r = _self_actor.GetRadius() + _self_actor.SkinWidth;

				if (Singleton<StageMgr>.Instance.Stage as NewUGCDungeonStage != null)
				{
					if (_self_actor as Mob != null || _self_actor as BigSpider != null)
					{
						if (_r > 1.5f)
							_r = 1.5f;
					}
				}
			}
			else
			{
				// Without an Actor the radius falls back to 1.
				_r = 1;
			}

			// The 3D transform position is projected to (x, z).
			_pos = new Vector(gameObject.transform.position.x, gameObject.transform.position.z);
			_dir.SetZero();
			_path_idx = 0;
			_moving_state = MovingState.Stop;

			_target_type = TargetType.None;

			_detour_try_times = 0;
			_detour_wait = false;
			_detour_constraint = DetourConstraint.None;

			_continue_detour = false;
		}

		/// <summary>
		/// Static buffer shared by every instance, filled only by GetNearestPosition.
		/// </summary>
		private static List<ActorInfo> s_AllActor = new List<ActorInfo>();


		private List<ActorInfo> m_AllActor = new List<ActorInfo>();
		/// <summary>
		/// Plans from the actor's current position to pt; only on success does it replace the path,
		/// aim at the first waypoint and clear the detour state, otherwise the previous path and
		/// state stay untouched.
		/// </summary>
		private bool MoveTo(float now, Vector pt)
		{
			_pos._x = _self_actor.Position.x;
			_pos._z = _self_actor.Position.z;
			if (_pf.FindPath(GetPos(), pt, _r))
			{
				_is_path_find_finished = false;
				_target_type = TargetType.Position;
				_target_pos = pt;
				_path_idx = 0;
				_path.Clear();
				_path.AddRange(_pf._result);

				// Normalize's return value becomes the length of the first leg.
				_dir = Vector.MakeVector(GetPos(), _path[0]);
				_seg_length_left = _dir.Normalize();
				_last_update_time = Time.time;
				_moving_state = MovingState.Move;
				_detour_target = null;
				_detour_wait = false;
				_detour_try_times = 0;
				_last_find_path_time = now;
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Only asks whether a path exists; the unit's own path and state are unchanged. The
		/// parameter hides the _pos field.
		/// </summary>
		public bool FindPath(Vector3 _pos)
		{
			Vector _tar_pos = new Vector(_pos.x , _pos.z);
			if (_pf.FindPath(GetPos(), _tar_pos, _r))
			{
				return true;
			}
			else
				return false;
		}
		

		/// <summary>
		/// True when the XZ projection of v lies in any navmesh node polygon; false if there is no
		/// PathFinder.
		/// </summary>
		public bool IsPointInPolygons(Vector3 v)
		{
			if (Singleton<PathFinder>.Instance == null)
				return false;

			Vector _v = new Vector(v.x, v.z);

			for (int i = 0; i < Singleton<PathFinder>.Instance._nodes.Count; i++)
			{
				PolygonNode _node = Singleton<PathFinder>.Instance._nodes[i];
				if (_node._polygon.IncludePoint(_v))
				{
					return true;
				}
			}

			return false;
		}

		//获得最近的合法的移动坐标 _chkActor为true表示需要考虑怪的干扰，会将站位看成圆 默认考虑
		public static Vector3 GetNearestPosition(Vector3 _cur_pos, Vector3 _tar_pos, float _radius , bool _chkActor = false)
		{
			// Pass one walks from the current position toward the target in steps of one diameter
			// and keeps the last probe that is still inside the navmesh.
			Vector _cur_v = new Vector(_cur_pos.x, _cur_pos.z);
			Vector _tar_v = new Vector(_tar_pos.x, _tar_pos.z);

			Line _line = new Line(_cur_v, _tar_v);

			float _total_dis = _line.GetLength();
			float _step = _radius * 2;
			// E.g. a distance of 5 and radius 1 give a step of 2 and 3 probes, at 2, 4 and 6
			// units; the last probe can overshoot the target.
			int _step_num = (int)(_total_dis / _step) + 1;

			Vector _direction = _line.GetVector();
			Vector3 _direction_unity = new Vector3(_direction._x , 0 , _direction._z);
			_direction_unity.Normalize();

			Vector3 _res = _cur_pos;
			bool _IsBreak = false;
			for (int i = 1; i <= _step_num; i++)
			{
				_res = _cur_pos + _direction_unity * _step * i;
				int _choose_polygon = GetPointInPolygonIndex(_res);
				// The first probe outside every polygon ends the walk one step back.
				if (_choose_polygon == -1)
				{
					if ((i - 1) < 0)
						_res = _cur_pos;
					else
					   _res = _cur_pos + _direction_unity * _step * (i - 1);
					_IsBreak = true;
					break;
				}
			}
			//用目标点再判断一次，极限情况下r和向量刚好在目标点还是不合法的
			if (!_IsBreak)
			{
				// Only when no probe left the navmesh does the exact target become the candidate.
				_res = _tar_pos;
			}
			//接下来判断玩家是否能到这个最远的点
			_total_dis = Vector3.Distance(_res, _cur_pos);
			_step_num = (int)(_total_dis / _step) + 1;
			Vector3 _res_real = _res;
			_IsBreak = false;
			for (int i = 0; i < _step_num; i++)
			{
				_res_real = _cur_pos + _direction_unity * _step * i;
				if (PositionInBox(_res_real, _radius))//加上半径看看移动过去后的碰撞结果
				{
					if ((i - 1) < 0)
						_res_real = _res;
					else
						_res_real = _cur_pos + _direction_unity * _step * (i - 1);
					_IsBreak = true;
					break;
				}
			}
			// With no collider hit, the candidate from pass one is used, but only when actors are
			// not checked; otherwise the last probe stands.
			if (!_IsBreak && !_chkActor)//极限情况下如果最后直接取到了目标 是有问题的所以还要判断一次
				_res_real = _res;

			//是否需要叠加动态阻挡 这里看做圆
			if (_chkActor)
			{
				bool _checkHasSummonActor = false;
				Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(s_AllActor);
				for (int i = s_AllActor.Count - 1; i >= 0; i--)
				{
					float _dis = Vector3.Distance(_res_real, s_AllActor[i].Actor.Position);
					if (_dis < s_AllActor[i].Actor.GetRadius())
					{
						_checkHasSummonActor = true;
						break;
					}
				}
				if (_checkHasSummonActor)
					return _cur_pos;
			}

			return _res_real;
	
		}

		/// <summary>
		/// 使用点在盒子之内检测是否会发生碰撞
		/// </summary>
		/// <param name="_pos"></param>
		/// <returns></returns>
		public static bool PositionInBox(Vector3 _pos , float _radius)
		{
			// Sphere overlap against the breakable layer only; any hit counts as a collision.
			Collider[] _col_res = Physics.OverlapSphere(_pos, _radius, Layer.BreakableLayerMask);
			return _col_res.Length > 0;
		}

		/// <summary>
		/// Index of the first navmesh node whose polygon contains the point, or -1 when none does
		/// or no PathFinder exists.
		/// </summary>
		public static int GetPointInPolygonIndex(Vector3 v)
		{
			if (Singleton<PathFinder>.Instance == null)
				return -1;

			Vector _v = new Vector(v.x, v.z);

			for (int i = 0; i < Singleton<PathFinder>.Instance._nodes.Count; i++)
			{
				PolygonNode _node = Singleton<PathFinder>.Instance._nodes[i];
				if (_node._polygon.IncludePoint(_v))
				{
					return i;
				}
			}
			return -1;
		}
		// 在给定的半径中 去pos距离最近range 的合法位置
		// 目前主要用于NPC
		public bool GoToTarget(MovingObject mo, float keepDistance)
		{
			if (mo == null) return false;
			Stop();
			// keepDistance is measured centre to centre, so the two radii are removed to leave the
			// surface gap, e.g. 3 − 1 − 0.5 = 1.5; SetTarget then reads that gap from _keep_dis.
			_keep_dis = keepDistance - mo._r - _r;
			return SetTarget(Time.time, mo, _keep_dis);
		}

		public bool GoToPosition(Vector _pos)
		{
            // Stop clears the side constraint as well, so a fresh request is never biased by an
            // old detour.
            Stop();
			_keep_dis = 0;
			return MoveTo(Time.time, _pos);
        }

		/// <summary>
		/// Plans to mo's position at this moment. The target type must be set after MoveTo, which
		/// sets it to Position.
		/// </summary>
		private bool SetTarget(float now, MovingObject mo, float keepDistance)
		{
			if (MoveTo(now, mo.GetPos()))
			{
				_target_mo = mo;
				_target_type = TargetType.Object;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps the transform's current height, faces the step direction, then hands the
		/// destination to the actor.
		/// </summary>
		private void DoMove(Vector newPos)
		{
			_pos = newPos;

			Vector3 pos_unity = new Vector3(newPos._x, gameObject.transform.position.y, newPos._z);
			Vector3 dir_vec = pos_unity - gameObject.transform.position;
			_self_actor.FaceDirection(dir_vec);
			_self_actor.MoveToDest(pos_unity, true);

        }

		/// <summary>
		/// Per-frame update: resolves waiting and hemmed-in states, then consumes this frame's
		/// travel distance segment by segment, then checks stop and re-plan conditions near the
		/// target.
		/// </summary>
		public void ProcessMove()
		{
			var now = Time.time;

			// 回避用Object移動中
			if (_moving_state == MovingState.DetourCW || _moving_state == MovingState.DetourCCW)
			{
				// Waiting behind a moving blocker: the path is empty, so nothing moves until one
				// of these checks re-plans.
				if (_detour_wait)
				{
					// TargetObjectを押してる場合？のケア
					if (_target_type == TargetType.Object && CollideWith(_pos, _target_mo))
					{
						StopWithoutClearConstraint();
						_is_path_find_finished = true;
						_last_update_time = now;
						return;
					}

					// 回避対象がpath clear したら進む
					if (_detour_target._path.Count == 0)
					{
						if (_target_type == TargetType.Object)
							SetTarget(now, _target_mo, _keep_dis);
						else if (_target_type == TargetType.Position)
							MoveTo(now, _target_pos);


						_last_update_time = now;
						return;
					}

					// 回避対象が距離外に行ってたら進む
					bool start_move = true;
					// Re-plan once the blocker is behind the current direction (negative dot
					// product), or no longer within 1.5 × _r of contact; otherwise keep waiting.
					if (Vector.DotProduct(Vector.MakeVector(_pos, _detour_target._pos), _dir) < 0)
					{
						start_move = false;
					}
					else
					{
						float old_r = _r;
						_r *= 1.5f;

						if (!CollideWith(_pos, _detour_target))
						{
							start_move = false;
						}

						_r = old_r;
					}
					if (!start_move)
					{
						if (_target_type == TargetType.Object)
							SetTarget(now, _target_mo, _keep_dis);
						else if (_target_type == TargetType.Position)
							MoveTo(now, _target_pos);

						_last_update_time = now;
						return;
					}
				}
			}

			// Wait for Detour
			if (_moving_state == MovingState.HemInWait && !HemInCheck())
			{
				_detour_constraint = DetourConstraint.None;
				if (_target_type == TargetType.Object)
					SetTarget(now, _target_mo, _keep_dis);
				else if (_target_type == TargetType.Position)
					MoveTo(now, _target_pos);

				_last_update_time = now;
				return;
			}

			if (_path_idx < _path.Count)
			{
				float dt = Time.deltaTime;
				// Distance budget for this frame, e.g. RunSpeed 6 × 0.02 s = 0.12 units, which may
				// span several waypoints.
				float distance = dt * _self_actor.RunSpeed;
				if (distance > 0)
				{
					// Refreshes _mot and _intersect_mo_set before any collision test of this
					// frame.
					CalcIntersectSet();

					while (distance > 0)
					{
						// 現在のpathEndを超えるか
						if (distance >= _seg_length_left)
						{
							// The budget reaches the waypoint: the leftover carries into the next
							// segment.
							distance -= _seg_length_left;

							int new_path_idx = _path_idx + 1;
							if (new_path_idx < _path.Count)
							{
								Vector old_pos = _path[_path_idx];
								Vector new_dir = Vector.MakeVector(_path[_path_idx], _path[new_path_idx]);

								// The next leg is tested from the waypoint along its new direction
								// before committing to it.
								MovingObject mo = CollideWithOther(old_pos, new_dir);
								if (mo != null)
								{
                                    // Bumping into its own object target means the unit has
                                    // arrived.
                                    if(_target_type == TargetType.Object && ReferenceEquals(mo,_target_mo))
                                    {
										StopWithoutClearConstraint();
										_is_path_find_finished = true;
										_last_update_time = now;
										return;
									}	
									// Detour replaces the path, so the rest of this frame's
									// distance is dropped.
									Detour(now, mo);
									_continue_detour = false;
									break;
								}

								// Snaps onto the waypoint, then turns onto the next leg.
								DoMove(old_pos);
								_dir = new_dir;
								_seg_length_left = _dir.Normalize();
								// 次のpathEndへ
								_path_idx = new_path_idx;
							}
							else
							{
								// 目的地到着
								Vector old_pos = _path[_path.Count - 1];
								// Last waypoint: tested with the current direction, since no next
								// leg exists.
								MovingObject mo = CollideWithOther(old_pos, _dir);
								if (mo)
								{
									// すいませんそこ僕のターゲットのモブです
									if(_target_type == TargetType.Object && ReferenceEquals(mo,_target_mo))
                                    {
										StopWithoutClearConstraint();
										_is_path_find_finished = true;
										_last_update_time = now;
										return;
									}

									Detour(now, mo);
									_continue_detour = false;
									break;
								}

								// 訂正しよう
								DoMove(old_pos);
								// Marks the path as consumed.
								_path_idx = new_path_idx;

								// A finished sidestep: the unit either chains another sidestep or
								// returns to its real destination.
								if (_moving_state == MovingState.DetourCCW ||
									 _moving_state == MovingState.DetourCW)
								{

									// 残り距離が1以下で新規の寄り道パスが発生した場合の上書きケア
									if (_pf.FindPath(GetPos(), GetDestPos(), _r))
									{
										// Compares the first leg of a direct path to the
										// destination with the current heading.
										Vector move_to_next_path_vec = Vector.MakeVector(GetPos(), _pf._result[0]);
										move_to_next_path_vec.Normalize();
										float dp = Vector.DotProduct(move_to_next_path_vec, _dir);
										bool do_detour = true;
										//回避経路があまり変わらなければ新規探査はしない
										if (dp >= 0.95f || (_continue_detour == true && dp < _old_dp && _old_dp > 0))
										{
											do_detour = false;
										}

										_continue_detour = do_detour;
										if (do_detour)
										{
											_old_dp = dp;
											// The new sidestep goes around the same blocker; on
											// success the loop stops here with the new path.
											if (Detour(now, _detour_target))
											{
												break;
											}
											_continue_detour = false;
										}
									}

									// Must run before the re-plan, because it acts only in a
									// Detour state and MoveTo switches the state to Move.
									CalcDetourConstraint(GetPos(), _dir);
									if (_target_type == TargetType.Object)
										SetTarget(now, _target_mo, _keep_dis);
									else if (_target_type == TargetType.Position)
										MoveTo(now, _target_pos);
								}
								else
								{
									// End of a normal path.
									Stop();
									_is_path_find_finished = true;
								}

								break;
							}
						}
						else
						{
							// The step ends inside the current segment.
							_seg_length_left -= distance;

							Vector new_pos = new Vector(GetPos()._x + _dir._x * distance, GetPos()._z + _dir._z * distance);

							MovingObject mo = CollideWithOther(new_pos, _dir);
							if (mo != null)
							{
								if(_target_type == TargetType.Object && ReferenceEquals(mo,_target_mo))
								{
									StopWithoutClearConstraint();
									_is_path_find_finished = true;
									_last_update_time = now;
									return;
								}

								Detour(now, mo);
								_continue_detour = false;
								break;
							}

							DoMove(new_pos);
							break;
						}
					}
				}
			}

			// 目的地周辺で回避した場合
			// ターゲットの手前距離を取ってる場合是抜ける
			if (_target_type == TargetType.Position)
			{
				// A position target during a sidestep can sit under the blocker, so the unit may
				// stop short instead of circling forever.
				if (_moving_state == MovingState.DetourCCW || _moving_state == MovingState.DetourCW)
				{
					if (_detour_target.GetCircle().IncludePoint(_target_pos))
					{
						if (CollideWith(_target_pos, _detour_target))
						{
							float old_r = _r;
							// Target inside the blocker's circle: stop once within _r + blocker
							// radius + 0.1 of it, the closest reachable ring.
							_r = old_r + _detour_target._r + 0.1f;
							if (GetCircle().IncludePoint(_target_pos))
							{
								Stop();
								_is_path_find_finished = true;
							}
							_r = old_r;
						}
					}
					else
					{
						if (CollideWith(_target_pos, _detour_target))
						{
							float old_r = _r;
							// Otherwise stop when the target is within 1.1 × _r while touching the
							// blocker there.
							_r *= 1.1f;
							if (GetCircle().IncludePoint(_target_pos))
							{
								Stop();
								_is_path_find_finished = true;
							}
							_r = old_r;
						}
					}
				}
			}

			// 回避中のターゲットに向かっている場合
			if (_target_type == TargetType.Object)
			{
				bool stop_detour = false;
				if (_moving_state == MovingState.DetourCCW || _moving_state == MovingState.DetourCW)
				{
					// Sidestepping the object target itself means it is already in contact range.
					if (_detour_target == _target_mo)
					{
						// _targetがターゲットかチェック
						// ターゲットだったら抜ける
						Stop();
						stop_detour = true;
					}
				}

				if (!stop_detour)
				{
					// ターゲット移動済みなら追跡修正
					Vector v = Vector.MakeVector(_target_mo.GetPos(), _target_pos);
					// Re-plan only when the target moved at least its own radius since planning,
					// e.g. radius 1: a move of 0.8 keeps the path, 1.2 re-plans.
					float ll = v.LengthSquare();
					if (ll >= _target_mo._r * _target_mo._r)
					{
						SetTarget(now, _target_mo, _keep_dis);
					}
				}
			}

			_last_update_time = now;
		}

		/// <summary>
		/// Editor drawing: a blue line at half height to the current waypoint, and a wire sphere of
		/// _r.
		/// </summary>
		void OnDrawGizmos()
		{
			if (_self_actor != null)
			{
				{
					if (_path.Count > 0 && _path_idx < _path.Count)
					{
						Gizmos.color = Color.blue;
						Vector targetPos = _path[_path_idx];
						Gizmos.DrawLine(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + _self_actor.GetHeight() * 0.5f, gameObject.transform.position.z), new Vector3(targetPos._x, _self_actor.Position.y + _self_actor.GetHeight() * 0.5f, targetPos._z));
					}
				}

				{
					Gizmos.DrawWireSphere(new Vector3(_self_actor.Position.x, _self_actor.Position.y + _self_actor.GetHeight() * 0.5f, _self_actor.Position.z), _r);
				}
			}
		}

		/// <summary>
		/// Handles a blocking unit mo and returns true when a hemmed-in wait, a wait behind mo or a
		/// sidestep path was set up. The closures below all change detour_vec in place, so the
		/// order of the calls matters.
		/// </summary>
		private bool Detour(float now, MovingObject mo)
		{
			if (_detour_wait)
			{
				CatDebugger.LogError("In Detour Function But this._detour_wait : " + _detour_wait);
			}
			// Starts as the vector from this unit to the blocker.
			Vector detour_vec = Vector.MakeVector(GetPos(), mo.GetPos());

			// Turns the vector a quarter turn and keeps the side that does not point against the
			// current movement. Its length becomes the blocker's radius, and the state names the
			// chosen side.
			Func<MovingState> detour_vec_ccw = () =>
			{
				detour_vec.RotateCCW90();
				if (Vector.DotProduct(GetMovingDirection(), detour_vec) < 0)
				{
					detour_vec.Rotate180();
					detour_vec.SetLength(mo._r);
					MovingState tmp_state = MovingState.DetourCCW;
					return tmp_state;
				}
				detour_vec.SetLength(mo._r);
				return MovingState.DetourCW;
			};

			// Forces the side named by the constraint instead of choosing by the movement
			// direction.
			Func<MovingState> detour_vec_dir_constraint = () =>
			{
				if (_detour_constraint == DetourConstraint.ForceCCW)
				{
					detour_vec.RotateCW90();
					detour_vec.SetLength(mo._r);
					return MovingState.DetourCCW;
				}
				else
				{
					if(_detour_constraint != DetourConstraint.ForceCW)
					{
						CatDebugger.LogError("this._detour_constraint != DetourConstraint.ForceCW");
                    }
					detour_vec.RotateCCW90();
					detour_vec.SetLength(mo._r);
					return MovingState.DetourCW;
				}
			};

			// From an existing sidestep, turns toward the side opposite the current state; the
			// state itself is left unchanged.
			Action detour_vec_opposited = () =>
			{
				if (_moving_state == MovingState.DetourCCW)
				{
					detour_vec.RotateCW90();
				}
				else
				{
					detour_vec.RotateCCW90();
				}
				detour_vec.SetLength(mo._r);
			};

			// Flips to the other side and returns the matching state, which the caller assigns.
			Func<MovingState> detour_vec_opposited_state = () =>
			{
				detour_vec.Rotate180();
				if (_moving_state == MovingState.DetourCCW)
					return MovingState.DetourCW;
				else
					return MovingState.DetourCCW;
			};

			// The sidestep point is capped at √(r² + range²) from the blocker, e.g. _r 0.5 and r 1
			// give range 1.55 and a cap of about 1.85. Only a one-waypoint, straight-line path is
			// accepted.
			Func<bool> find_detour_path = () =>
			{
				Vector pos = GetPos();
				Vector new_pos = new Vector(pos._x + detour_vec._x, GetPos()._z + detour_vec._z);

				float r = mo._r;
				float range = _r + r + 0.05f;
				Vector p = mo.GetPos();
				Vector ppp = Vector.MakeVector(p, new_pos);
				float dist2 = ppp.LengthSquare();
				float range2 = r * r + range * range;
				if (dist2 > range2)
				{
					ppp.SetLength(Mathf.Sqrt(range2));
					new_pos._x = p._x + ppp._x;
					new_pos._z = p._z + ppp._z;
				}

				if (_pf.FindPath(GetPos(), new_pos, _r))
				{
					if (_pf._result.Count == 1)
					{
						_path.Clear();
						_path.AddRange(_pf._result);
						_path_idx = 0;
						_dir = Vector.MakeVector(GetPos(), _path[0]);
						_seg_length_left = _dir.Normalize();
						_last_update_time = now;
						_last_find_path_time = now;
						return true;
					}
				}
				return false;
			};


			// 詰まってる回避済み

			if (HemInCheck())
			{
				_moving_state = MovingState.HemInWait;
				_detour_target = null;
				_path.Clear();
				return true;
			}

			// detourが出来るかチェック１
			if (mo._moving_state != MovingState.Stop &&
				 mo._moving_state != MovingState.HemInWait &&
				 mo._detour_wait == false)
			{
				_moving_state = MovingState.DetourCCW;
				_detour_target = mo;
				_detour_wait = true;
				_path.Clear();
				_last_enter_detour_wait_time = now;
				return true;
			}

			// From plain movement: try the preferred or forced side first, then the opposite side.
			if (_moving_state == MovingState.Move)
			{
				if (_detour_constraint == DetourConstraint.None)
				{
					_moving_state = detour_vec_ccw();
				}
				else
				{
					_moving_state = detour_vec_dir_constraint();
				}

				if (find_detour_path())
				{
					_detour_target = mo;
					_detour_try_times = 1;
					return true;
				}
				else
				{
					// 挟まれている場合は考慮		
					_moving_state = detour_vec_opposited_state();
					if (find_detour_path())
					{
						// 左右制限がきつくないかチェック
						_detour_constraint = DetourConstraint.None;

						_detour_target = mo;
						_detour_try_times = 1;
						return true;
					}

					// Neither side has a path; the unit stays in Move and the caller goes on.
					_moving_state = MovingState.Move;
					// 封鎖されてる
					return false;
				}
			}
			else if (_moving_state == MovingState.DetourCW || _moving_state == MovingState.DetourCCW)
			{
				// Restored when both alternatives fail.
				MovingState old_state = _moving_state;
				detour_vec_opposited();

				if (find_detour_path())
				{
					_detour_target = mo;
					_detour_try_times++;
					return true;
				}
				else
				{
					_moving_state = detour_vec_opposited_state();
					if (find_detour_path())
					{
						_detour_target = mo;
						_detour_try_times++;
						return true;
					}

					_moving_state = old_state;
					// 封鎖されてる
					return false;
				}
			}
			else
			{
				// Reached only from Stop or HemInWait, where no sidestep is planned.
				CatDebugger.LogError("Detour : false");
				return false;
			}
		}

		/// <summary>
		/// Rebuilds the frame's obstacle list from every actor with a pathfinding component plus
		/// each breakable's MovingObject. A unit whose data has collideWithOther == 0 keeps an
		/// empty list and so is never blocked.
		/// </summary>
		private void CalcIntersectSet()
		{
			_mot.Clear();

			if (_self_actor != null && _self_actor.ActorData!=null&& _self_actor.ActorData.Refdata.collideWithOther == 0)
			{
				return;
			}


			DungeonStage _curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
			if (_curStage != null)
			{
				if (_curStage.BattleMgr != null)
				{
					_curStage.BattleMgr.GetAllActorList(m_AllActor);
					for (var i = m_AllActor.Count - 1; i >= 0; i--)
					{
						if (m_AllActor[i].Actor.PathFindingAI == null)
							continue;
						_mot.Add(m_AllActor[i].Actor.PathFindingAI);
					}
				}

				// Breakableがコリジョンに引っかかったらそこは回避する
				for (int i = 0; i < _curStage.breakableList.Count; i++)
				{
					if (_curStage.breakableList[i].mo != null)
					{
						_mot.Add(_curStage.breakableList[i].mo);
					}
				}

				// Only units already overlapping this unit's current position, after the same
				// filters as CollideWithOther, are stored here.
				_intersect_mo_set.Clear();
				for (int i = 0; i < _mot.Count; i++)
				{
					MovingObject mo = _mot[i];
					if (!ReferenceEquals(mo, this))
					{
						if (mo._self_actor == null)
							continue;

						if (mo._self_actor.ActorData != null && mo._self_actor.ActorData.IsDead())
							continue;

						//增加同类角色不碰撞
						if (_self_actor.ActorData.ActorType == EActorType.Player && mo._self_actor.ActorData.ActorType == EActorType.Player)
							continue;

						//ugc模式下同camp的也忽略碰撞,主要是地牢模式有摇绳子响铃场景不给过
						if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode &&
							  mo._self_actor.ActorData.FighterType == _self_actor.ActorData.FighterType)
							continue;

						//不熟悉流程，这边技打断召唤兽之后，人先动导致召唤兽变成空的，为规避问题 先判断下是否有effect存在
						if (_self_actor.ActorData.FighterType == mo._self_actor.ActorData.FighterType && mo._self_actor.IsSummonActor)
							continue;



						if (CollideWith(GetPos(), mo))
						{
							_intersect_mo_set.Add(mo);
						}
					}
				}


			}
		}


		//自己有碰撞体或检测到边界，先给个实体类型
		public Actor CollideWithOther(Vector3 _pos, float _offset = 0)
		{
			// Returns the actor of the first pathfinding unit, in reverse actor-list order, whose
			// radius sum plus _offset covers the point; none of the filters used while moving
			// apply here.
			checkList.Clear();
			Vector _check_v = new Vector(_pos.x, _pos.z);

			DungeonStage _curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
			if (_curStage.BattleMgr != null)
			{

				_curStage.BattleMgr.GetAllActorList(m_AllActor);

				for (var i = m_AllActor.Count - 1; i >= 0; i--)
				{
					if (m_AllActor[i].Actor.PathFindingAI != null)
						checkList.Add(m_AllActor[i].Actor.PathFindingAI);
				}
			}
			float _radius;
			foreach (MovingObject mo in checkList)
			{
				if (!ReferenceEquals(mo, this))
				{
					_radius = _r + mo._r + _offset;

					Vector _t_v = mo.GetPos();
					Vector v = Vector.MakeVector(_check_v, _t_v);
					float ll = v.LengthSquare();
					if (ll < _radius * _radius)
					{
						return mo._self_actor;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 外部调用接口，检查在_pos处自身碰撞体是否和队伍外的MovingObject重合
		/// </summary>
		/// <param name="_pos"></param>
		/// <param name="_offset"></param>
		/// <returns></returns>
		public Actor CollideWithOtherGroup(Vector3 _pos, float _offset = 0)
		{
			// Same test as CollideWithOther, but only units whose GroupID differs from this
			// actor's group are considered.
			Vector _check_v = new Vector(_pos.x, _pos.z);
			checkList.Clear();

			DungeonStage _curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
			if (_curStage.BattleMgr != null)
			{
				_curStage.BattleMgr.GetAllActorList(m_AllActor);

				for (var i = m_AllActor.Count - 1; i >= 0; i--)
				{
					if (m_AllActor[i].Actor.PathFindingAI != null && m_AllActor[i].GroupID != _self_actor.ActorData.GroupID)
						checkList.Add(m_AllActor[i].Actor.PathFindingAI);
				}
			}


			float _radius;
			foreach (MovingObject mo in checkList)
			{
				if (!ReferenceEquals(mo, this))
				{
					_radius = _r + mo._r + _offset;

					Vector _t_v = mo.GetPos();
					Vector v = Vector.MakeVector(_check_v, _t_v);
					float ll = v.LengthSquare();
					if (ll < _radius * _radius)
					{
						return mo._self_actor;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 检查在pos处是否和mo重合
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="mo"></param>
		/// <returns></returns>
		private bool CollideWith(Vector pos, MovingObject mo)
		{
			// Contact distance is the radius sum, plus the keep distance for the object target;
			// e.g. radii 0.5 and 1 with gap 1.5 make contact below 3.
			float r = _r + mo._r;
			if (_target_type == TargetType.Object && ReferenceEquals(_target_mo, mo))
			{
				r = r + _keep_dis;
			}
			float dd = Vector.MakeVector(pos, mo.GetPos()).LengthSquare();
			if (dd < r * r)
				return true;

			return false;
		}

		private bool CollideWith(Vector pos, Vector dir, MovingObject mo)
		{
			// Units not overlapping at frame start block by plain overlap at pos. Units already
			// overlapping block only when pos → unit points along dir, so moving apart is allowed.
			if (!ReferenceEquals(mo, this))
			{
				// pos, dirは移動距離に応じて膨らませているのでもう一度圧縮する
				if (_intersect_mo_set.IndexOf(mo) == -1)
				{
					float r = _r + mo._r;
					if (_target_type == TargetType.Object && ReferenceEquals(_target_mo, mo))
					{
						r = r + _keep_dis;
					}
					if (Vector.MakeVector(pos, mo._pos).LengthSquare() < r * r)
						return true;
				}
				else
				{
					// pos- mo._posとdirが一緒ならCollision
					if (Vector.DotProduct(Vector.MakeVector(pos, mo.GetPos()), dir) > 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 参加checkList碰撞检测
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="dir"></param>
		/// <returns></returns>
		private MovingObject CollideWithOther(Vector pos, Vector dir)
		{
			// First unit in _mot order that blocks moving from pos along dir; dead units, player
			// pairs, same-faction units in UGC mode and same-faction summons are skipped.
			foreach (MovingObject mo in _mot)
			{
				if (ReferenceEquals(this, mo))
					continue;

				if (mo._self_actor == null)
					continue;

				if (mo._self_actor.ActorData != null && mo._self_actor.ActorData.IsDead())
					continue;

				//增加同类角色不碰撞
				if (_self_actor.ActorData.ActorType == EActorType.Player && mo._self_actor.ActorData.ActorType == EActorType.Player)
					continue;

				//ugc模式下同camp的也忽略碰撞,主要是地牢模式有摇绳子响铃场景不给过
				if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode &&
					mo._self_actor.ActorData.FighterType == _self_actor.ActorData.FighterType)
					continue;

				//不熟悉流程，这边技打断召唤兽之后，人先动导致召唤兽变成空的，为规避问题 先判断下是否有effect存在
				if (_self_actor.ActorData.FighterType == mo._self_actor.ActorData.FighterType && mo._self_actor.IsSummonActor)
					continue;

				if (CollideWith(pos, dir, mo))
					return mo;
			}
			return null;
		}

		private void CalcDetourConstraint(Vector pos, Vector dir)
		{
			// Any other unit, not the detour target, within 2 × _r + its radius locks the current
			// side for the next sidestep.
			if (_moving_state == MovingState.DetourCCW || _moving_state == MovingState.DetourCW)
			{
				foreach (MovingObject mo in _mot)
				{
					if (ReferenceEquals(this, mo) || ReferenceEquals(_detour_target, mo))
						continue;

					float r = _r * 2 + mo._r;
					if (Vector.MakeVector(pos, mo.GetPos()).LengthSquare() < r * r)
					{
						if (_moving_state == MovingState.DetourCCW)
						{
							_detour_constraint = DetourConstraint.ForceCCW;
						}
						else
						{
							_detour_constraint = DetourConstraint.ForceCW;
						}

						return;
					}

				}
			}
		}

		public void Stop()
		{
			// Also clears the side constraint; the target type and target fields stay, so later
			// checks in ProcessMove still see them.
			StopWithoutClearConstraint();
			_detour_constraint = DetourConstraint.None;
		}
		private void StopWithoutClearConstraint()
		{
			_dir.SetZero();
			_path.Clear();
			_path_idx = 0;
			_moving_state = MovingState.Stop;
			_detour_try_times = 0;
		}

		private float _last_find_path_time;
		/// <summary>
		/// True while sidesteps are being chained at the end of a sidestep path; _old_dp holds the
		/// heading dot product of the last chained sidestep.
		/// </summary>
		private bool _continue_detour;
		private float _old_dp;

		private bool _is_path_find_finished;

		private Vector GetPos()
		{
			return _pos;
		}

		private Vector GetMovingDirection()
		{
			return _dir;
		}

		/// <summary>
		/// Falls back to the current position when there is no target.
		/// </summary>
		Vector GetDestPos()
		{
			if (_target_type == TargetType.Object)
				return _target_mo.GetPos();
			else if (_target_type == TargetType.Position)
				return _target_pos;
			else
				return GetPos();
		}

		/// <summary>
		/// Built from the current _r, so the temporary scaling in ProcessMove applies to it.
		/// </summary>
		private Circle GetCircle()
		{
			return new Circle(_pos, _r);
		}

		// 背後が囲まれているかを判定する
		private SortedDictionary<float, Circle> _circle_cache = new SortedDictionary<float, Circle>();
		/// <summary>
		/// True when at least three neighbouring circles surround this unit, wind around it
		/// consistently, and leave no gap wide enough to pass.
		/// </summary>
		private bool HemInCheck()
		{
			_circle_cache.Clear();
			// Neighbours count when their centre lies farther than _r and nearer than 1.5 × _r
			// plus their own radius, e.g. _r 1 and radius 0.5 give 1 to 2. The lower bound also
			// drops this unit itself, at distance 0.
			float range = _r * 1.5f;
			float range2 = _r * _r;
			for (int i = 0; i < _mot.Count; i++)
			{
				float r = range + _mot[i]._r;

				Vector distvec = Vector.MakeVector(_pos, _mot[i]._pos);
				float dist = distvec.LengthSquare();

				if (dist > range2 && dist < r * r)
				{
					float rot = distvec.GetUnityRotY();

					if (!_circle_cache.ContainsKey(rot))
					{
						_circle_cache.Add(rot, new Circle(_mot[i]._pos, _mot[i]._r));
					}
				}
			}

			// The winding test walks the neighbours in bearing order, so they form a consistent
			// turn around this unit.
			if (_circle_cache.Count >= 3)
			{
				SortedDictionary<float, Circle>.Enumerator e = _circle_cache.GetEnumerator();
				e.MoveNext();
				var prev = e.Current.Value;

				while (e.MoveNext())
				{
					var curr_c = e.Current.Value;
					// The unit must lie to the right of every edge between consecutive centres;
					// one edge on the wrong side means an open side.
					if (!Line.PointInLineRight(_pos, new Line(prev._center, curr_c._center)))
					{
						return false;
					}
					prev = curr_c;
				}
				e = _circle_cache.GetEnumerator();
				e.MoveNext();
				var last = e.Current.Value;
				// Closes the ring from the last neighbour back to the first.
				if (!Line.PointInLineRight(_pos, new Line(prev._center, last._center)))
				{
					return false;
				}

				e = _circle_cache.GetEnumerator();
				e.MoveNext();
				prev = e.Current.Value;
				while (e.MoveNext())
				{
					var curr_c = e.Current.Value;
					//(target)---(enemy)---(wall) の配置判定
					// (target)---(wall)---(enemy) bothside
					// T-P-W で連結してない
					Vector ee = Vector.MakeVector(prev._center, curr_c._center);
					float dist2 = ee.LengthSquare();
					//プレイヤーの半径、pointの半径、周囲の半径を足したものに移動速度マージンが有る
					float range3 = prev._r + curr_c._r + _r + _r + _self_actor.RunSpeed * 0.3f;
					if (dist2 > range3 * range3)
					{
						return false;
					}
					prev = curr_c;
				}

				e = _circle_cache.GetEnumerator();
				e.MoveNext();
				last = e.Current.Value;
				float dist3 = Vector.MakeVector(prev._center, last._center).LengthSquare();
				// The closing pair is judged without the speed margin.
				float range4 = prev._r + last._r + _r + _r;
				if (dist3 > range4 * range4)
				{
					return false;
				}
				return true;
			}
			return false;
		}
	}

}
