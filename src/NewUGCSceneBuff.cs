/*
 * Places a one-shot scene buff at a point and applies it when the main hero comes close. The
 * constructor reads the scene buff and its effect data, converts the radii to squared world units
 * and starts the visual effects. Each Update waits until the hero is alive and a one-second delay
 * has passed. Then, if the hero is within the cast radius, it applies buffs, shields and a heal to
 * the hero or the hero's whole group. After that the effects stop and isCastFinished ends all
 * further work.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 造物场景Buff
/// </summary>
public class NewUGCSceneBuff {
	private RefSceneBuff __ref_data_scene_buff;
	private RefBuffEffect __ref_data_buff_effect;
	private float __wait_for_start_time;
	private float __cast_radius_square;
	private float __effect_radius_square;

	private Vector3 __pos;

	private List<ActorInfo> __calu_actor_list = new List<ActorInfo>();

	private GameObject __start_effect;
	private GameObject __last_effect;

	public NewUGCSceneBuff(Vector3 _pos, int _scene_buff_id) {
		__pos = _pos;
		__ref_data_scene_buff = RefSceneBuff.GetRefData(_scene_buff_id);
		__ref_data_buff_effect = RefBuffEffect.GetRefData(__ref_data_scene_buff.effectId);
		// 施法距离平方
		__cast_radius_square = __ref_data_scene_buff.castRadius * 0.0001f;
		__cast_radius_square *= __cast_radius_square;
		// 增益效果距离平方
		__effect_radius_square = __ref_data_scene_buff.effectRadius * 0.0001f;
		__effect_radius_square *= __effect_radius_square;
		// 创建表现
		CreateEffect();
		// 创建后过1秒执行第一次效果
		__wait_for_start_time = 1f;
		isCastFinished = false;
	}

	public bool isCastFinished { get; set; }

	public void Update() {
		CastLogic();
	}

	private void CreateEffect() {
		if (!string.IsNullOrEmpty(__ref_data_buff_effect.StartEffect)) {
			__start_effect = Singleton<SFXPlay>.Instance.PlayInPos(__pos, __ref_data_buff_effect.StartEffect);
		}
		if (!string.IsNullOrEmpty (__ref_data_buff_effect.EffectName)) {
			__last_effect = Singleton<SFXPlay>.Instance.PlayInPos (__pos, __ref_data_buff_effect.EffectName);
		}
	}

	private void CastLogic() {
		if (__ref_data_scene_buff == null) {
			return;
		}
		if (isCastFinished) {
			return;
		}
		var _hero = Singleton<PlayerMgr>.Instance.GetMainHero ();
		if (_hero == null || (_hero.ActorData == null || _hero.ActorData.IsDead())) {
			return;
		}
		// The delay counts down only while the hero is alive, because the check above returns
		// first.
		__wait_for_start_time -= Time.deltaTime;
		if (__wait_for_start_time <= 0f) {
			var _dis = Vector3.SqrMagnitude (_hero.Position - __pos);
			if (_dis <= __cast_radius_square) {
				__calu_actor_list.Clear();
				// 监测英雄
				if (__ref_data_scene_buff.target == SceneBuffEffectTarget.self) {
					__calu_actor_list.Add (_hero.ActorData);
				} else {
					// Any target setting other than self takes every actor in the hero's group.
					__calu_actor_list.AddRange (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList (_hero.ActorData.GroupID));
				}
				for (int i = 0; i < __calu_actor_list.Count; ++i) {
					var _ai = __calu_actor_list [i];
					// 上Buff
					for (int j = 0; j < __ref_data_scene_buff.buffId.Count; ++j) {
						_ai.BuffMgr.AddBuff (__ref_data_scene_buff.buffId[j]);
					}
					// 上Shield
					for (int j = 0; j < __ref_data_scene_buff.shieldId.Count; ++j) {
						_ai.ShieldMgr.Add (__ref_data_scene_buff.shieldId[j]);
					}
					// 恢复血量
					int _heal = (int)(__ref_data_scene_buff.healPer * 0.0001f * _ai.Properties.Get (ActorPropertyType.MaxHp).Value);
					_ai.Properties.Hp.Value += _heal;
					_ai.OnHeal (_heal);

					if (__ref_data_buff_effect != null && !string.IsNullOrEmpty (__ref_data_buff_effect.EndEffect)) {
						Singleton<SFXPlay>.Instance.PlayInPos (__pos, __ref_data_buff_effect.EndEffect);
					}
					if( __start_effect != null )
						Singleton<SFXPlay>.Instance.StopSfx(__start_effect);
					if( __last_effect != null )
						Singleton<SFXPlay>.Instance.StopSfx(__last_effect);

					// Once this is set, every later CastLogic call returns at once, so the buff is
					// applied in a single pass.
					isCastFinished = true;
				}
			}
		}
	}
}
