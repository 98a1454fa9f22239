/*
 * Runs an area skill at a fixed point as a per-frame phase machine. It plays the flare effect and
 * spawns actor asset 9000, waits WaitForFlareTime, plays the attack effect, and waits
 * WaitForAttack before starting the hit effect. From then on, every frame, it gives the skill's
 * buff list to each live actor on the player layer inside the radius. Once Duration has passed it
 * stops the hit effect, sets isCastOver and clears UGCGlobalSkillMgr's casting flag. An actor is
 * buffed at most once per cast, tracked by instance id.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyAreasController
{
    private int __phase = 0;
    private float __time_escape = 0;
    private Vector3 __attack_pos;
    public bool isCastOver = false;
    private RefUGCGlobalSkill __ref_data;
    /// <summary>
    /// The hit effect started in phase 2, stopped when the duration ends.
    /// </summary>
    private GameObject __last_effect;
    /// <summary>
    /// Instance ids already buffed in this cast. Initialize clears the list, so a reused controller
    /// buffs everyone again.
    /// </summary>
    private List<int> __already_effect_list = new List<int>();
   
    public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _refData)
    {
        __attack_pos = _cast_pos;
        __ref_data = _refData;
        __phase = 0;
        isCastOver = false;
        __already_effect_list.Clear();
    }

    public void Update()
    {
        switch (__phase)
        {
            case 0:
                //播放技能开始引导效果
                Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.FlareEffect, 1);
                //生成临时碰撞体
                Object original = Singleton<LocalAssetMgr>.Instance.Load_Actor(9000, false);
                GameObject _actorGame = Object.Instantiate(original) as GameObject;
                _actorGame.SetActive(true);
                __time_escape = Time.time;
                __phase = 1;
                break;
            case 1:
                if (Time.time - __time_escape > __ref_data.WaitForFlareTime)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.AttackEffect, 1);
                    __time_escape = Time.time;
                    __phase = 2;
                }
                break;
            case 2:
                if (Time.time - __time_escape > __ref_data.WaitForAttack)
                {
                    //开启减速区域
                    __last_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.HitEffectName, 1);
                   
                    __phase = 3;
                    // Resets the timer here, so Duration counts from when the hit effect starts,
                    // not from the cast.
                    __time_escape = Time.time;
                }
                break;
            case 3:
                // This 3D sphere query runs every frame of phase 3, so actors that walk in later
                // are still caught.
                Collider[] _colliders = Physics.OverlapSphere(__attack_pos, __ref_data.Radius, Layer.PlayerLayerMask);
                for (int i = 0; i < _colliders.Length; i++)
                {
                    Actor target = _colliders[i].gameObject.GetComponent<Actor>();
                    if (target == null)
                    {
                        continue;
                    }
                    else if (target.ActorData == null || target.ActorData.IsDead())
                    {
                        continue;
                    }
                    // An actor that stays in the area or comes back in is not buffed a second
                    // time.
                    if (__already_effect_list.Contains(target.InstId))
                    {
                        continue ;
                    }
                    for (int j = 0; j < __ref_data.BuffList.Count; j++)
                    {
                        target.ActorData.BuffMgr.AddBuff(__ref_data.BuffList[j], null);
                    }
                    __already_effect_list.Add(target.InstId);
                }
                // The area is checked before the time test, so the last frame still applies buffs.
                if (Time.time - __time_escape > __ref_data.Duration)
                {
                    isCastOver = true;
                    __phase = 4;
                    Singleton<SFXPlay>.Instance.StopSfx(__last_effect);
                    Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
                }
                break;
        }
    }
}
