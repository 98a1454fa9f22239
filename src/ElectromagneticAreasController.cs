/*
 * Drives a cast of an area skill at one point, one step per Update call. Phase 0 plays the flare
 * effect, spawns actor asset 9000 and a warning effect sized from the skill radius. Phase 1 waits
 * WaitForFlareTime and then plays the attack effect. Phase 2 waits WaitForAttack, stops the
 * warning effect, puts nearby live defending turrets under the skill's control and stuns actors in
 * range. It then sets isCastOver and clears the casting flag on UGCGlobalSkillMgr. Initialize must
 * run before Update, and once phase 3 is reached Update does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElectromagneticAreasController
{
    /// <summary>
    /// 0 is the start, 1 waits for the flare, 2 waits for the attack and 3 means finished; phase 3
    /// has no case, so the switch falls through.
    /// </summary>
    private int __phase = 0;
    /// <summary>
    /// Time.time at the last phase change; the waits measure elapsed seconds from it.
    /// </summary>
    private float __time_escape = 0;
    private Vector3 __attack_pos;
    public bool isCastOver = false;
    private RefUGCGlobalSkill __ref_data;
    private float __scale;
    private GameObject __warnning_effect;

    public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _refData)
    {
        __attack_pos = _cast_pos;
        __ref_data = _refData;
        __phase = 0;
        isCastOver = false;
        // Sets the warning effect's scale to an eighth of the radius, so a radius of 16 plays it
        // at scale 2.
        __scale = _refData.Radius/8;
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
                // Kept so that phase 2 can stop this effect once the attack lands.
                __warnning_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, "E_UGC_Lyj_1", __scale);
                __time_escape = Time.time;
                __phase = 1;
                break;
            case 1:
                // The comparison is strict, so the phase moves on only on the first frame after
                // the wait has fully passed.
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
                    Singleton<SFXPlay>.Instance.StopSfx(__warnning_effect);

                    float _sqrDis = 0;
                    NewUGCDungeonStage _stage = (NewUGCDungeonStage)Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
                    NewUGCBattleManager _battleMgr = (NewUGCBattleManager)_stage.BattleMgr;
                    float _actorRadius;
                    List<NewUGCBuilding> _turrentsList;
                    // If the defending headquarters has barracks, only the turrets of the barrack
                    // returned by Peek are tested; otherwise the headquarters' own turrets are
                    // tested.
                    if (_battleMgr.defendHq.Barracks.Count > 0)
                    {
                        _turrentsList = (_battleMgr.defendHq.Barracks.Peek() as NewUGCBarrack).Turrents;
                    }
                    else
                    {
                        _turrentsList = _battleMgr.defendHq.Turrents;
                    }
                    for (int i = 0; i < _turrentsList.Count; i++)
                    {
                        if (_turrentsList[i].IsDead())
                        {
                            continue;
                        }
                        // A turret counts as hit when its centre is within the skill radius plus
                        // its own radius. Both sides are squared so no square root is needed. With
                        // Radius 8 and turret radius 2 the threshold is 100, so a turret 6 along x
                        // and 8 along z from the cast point (100) is hit.
                        _actorRadius = __ref_data.Radius + _turrentsList[i].Radius;
                        _actorRadius *= _actorRadius;
                        // Only x and z are compared, so height differences are ignored.
                        _sqrDis = Vector2.SqrMagnitude(new Vector2(_turrentsList[i].Position.x, _turrentsList[i].Position.z) - new Vector2(__attack_pos.x, __attack_pos.z));
                        if (_sqrDis <= _actorRadius)
                        {
                            _turrentsList[i].AddUnderController(__ref_data.Id);
                        }
                    }
                    // The actors are stunned for EffectTime multiplied by 1000, so an EffectTime
                    // of 1.5 is passed as 1500.
                    List<ActorInfo> _ret_list = _battleMgr.GetRangeActorInfo(2, __attack_pos, __ref_data.Radius);
                    for (int i = _ret_list.Count - 1; i >= 0 ; i--)
                    {
                        _ret_list[i].Actor.UnderControlMgr.AddUnderControl(UnderControl.Stun, __ref_data.EffectTime*1000, null, 304);
                    }
                    
                    

                    // Finishing sets all three flags together: the local done flag, phase 3 so
                    // Update idles, and the manager-wide casting flag.
                    isCastOver = true;
                    __phase = 3;
                    Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
                }
                break;
        }
    }
}
