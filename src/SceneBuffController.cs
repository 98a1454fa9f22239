/*
 * Places a pickup that applies its buffs, shields and healing once the main hero comes within the
 * cast radius, but not during the first second. Initialize loads the reference data and starts the
 * looping visuals. Update checks range every frame; when triggered, it stops those visuals, plays
 * the end effect, announces the pickup and destroys the object. Because destruction happens in the
 * same frame, each pickup fires once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneBuffController : MonoBehaviour
{
    private RefSceneBuff __ref_data;
    private RefBuffEffect __buff_effect;
    private float __wait_for_start_time;
    private float __cast_radius;
    private float __effect_radius;

    private GameObject __start_effect;
    private GameObject __last_effect;

    void Start()
    {

    }

    public void Initialize(RefSceneBuff _scene_buff_rd)
    {
        __ref_data = _scene_buff_rd;
        // Counts down in Update; pickup is impossible until it goes negative, and it only counts
        // down while a main hero exists.
        __wait_for_start_time = 1.0f;

        if (__ref_data != null)
        {
            // Radii are stored in ten-thousandths and squared, so Update can compare them with a
            // squared distance; castRadius 30000 gives 3 units, stored as 9.
            __cast_radius = __ref_data.castRadius * 0.0001f;
            __effect_radius = __ref_data.effectRadius * 0.0001f;
            __cast_radius *= __cast_radius;
            __effect_radius *= __effect_radius;
            __buff_effect = RefBuffEffect.GetRefData(__ref_data.effectId);
            if (__buff_effect != null)
            {
                if (!string.IsNullOrEmpty(__buff_effect.StartEffect))
                {
                    __start_effect = SFXPlay.Instance.Play(gameObject, __buff_effect.StartEffect, Vector3.zero, 1.0f, true, false);
                }

                if (!string.IsNullOrEmpty(__buff_effect.EffectName))
                {
                    __last_effect = SFXPlay.Instance.Play(gameObject, __buff_effect.EffectName, Vector3.zero, 1.0f, true, false);
                }
            }
        }
    }

    void Update()
    {
        if (__ref_data == null)
        {
            return;
        }

        Actor actor = PlayerMgr.Instance.GetMainHero();

        if (actor == null)
        {
            return;
        }

        __wait_for_start_time -= Time.deltaTime;

        if (__wait_for_start_time < 0.0f)
        {
            // Squared 3D distance, so a height difference counts too.
            float distance = Vector3.SqrMagnitude(actor.Position - transform.position);

            if (distance < __cast_radius)
            {
                List<ActorInfo> aim_list = new List<ActorInfo>();
                // A target of self affects only the main hero; any other value affects every actor
                // in the main hero's group.
                if (__ref_data.target == SceneBuffEffectTarget.self)
                {
                    aim_list.Add(actor.ActorData);
                }
                else
                {
                    aim_list.AddRange(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList(actor.ActorData.GroupID));
                }

                foreach (ActorInfo info in aim_list)
                {
                    int j;
                    for (j = 0; j < __ref_data.buffId.Count; j++)
                    {
                        info.BuffMgr.AddBuff(__ref_data.buffId[j]);
                    }
                    for (j = 0; j < __ref_data.shieldId.Count; j++)
                    {
                        info.ShieldMgr.Add(__ref_data.shieldId[j]);
                    }

                    // healPer is in ten-thousandths of max HP, so healPer 2000 on 5000 max HP
                    // heals 1000.
                    int heal_value = (int)(__ref_data.healPer * 0.0001f * info.Properties.Get(ActorPropertyType.MaxHp).Value);
                    info.Properties.Hp.Value += heal_value;
                    info.OnHeal(heal_value);
                }

                if (__start_effect != null)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(__start_effect);
                }

                if (__last_effect != null)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(__last_effect);
                }

                if (__buff_effect != null)
                {
                    if (!string.IsNullOrEmpty(__buff_effect.EndEffect))
                    {
                        Singleton<SFXPlay>.Instance.PlayInPos(transform.position, __buff_effect.EndEffect);
                    }
                }

                // StarRatingController_GetSceneBuff counts this message.
                MsgSender.SendMsg(SendType.GetSceneBuff);
                Destroy(gameObject);
            }
        }
    }
}
