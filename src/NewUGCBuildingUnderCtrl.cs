/*
 * Tracks timed global-skill effects on one building, with at most one per skill type as its caller
 * uses it. AddControll starts a control that plays an optional buff effect on the actor, and
 * RefreshTime extends one that is running. Update, called each frame, marks controls whose time
 * has run out, removes them and recycles their effects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NewUGCBuildingUnderCtrlMgr
{
    class NewUGCBuildingUnderCtrl
    {
        GameObject __effect;
        float __start_time;
        float __duration;

        public UGCGlobalSkillType type;
        public bool isOver;

        public NewUGCBuildingUnderCtrl(ActorInfo _parent, UGCGlobalSkillType _type, string _effect_name, float _time)
        {
            type = _type;
            if (!string.IsNullOrEmpty(_effect_name))
            {
                __effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(_parent.Actor.gameObject, _effect_name, Vector3.zero, _parent.Refdata.BuffScale, true, false);
            }
            __duration = _time;
            __start_time = Time.time;
            isOver = false;
        }

        /// <summary>
        /// Extends the control only if the new duration is longer than the time already elapsed. A
        /// control started at 0 with 5 s and refreshed with 5 s at t 3 gains 2 s and ends at t 7; a
        /// 2 s refresh at t 3 changes nothing.
        /// </summary>
        public void Reset(float _duration)
        {
            if (Time.time - __start_time < _duration)
            {
                __duration += _duration - (Time.time - __start_time);
            }
        }

        public void Update()
        {
            if (Time.time - __start_time > __duration)
            {
                isOver = true;
            }
        }

        public void OnRemove()
        {
            if (__effect != null)
            {
                Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect);
                __effect = null; 
            }
        }
    }

    /// <summary>
    /// Kept parallel to __ctrl_list index by index, which RefreshTime relies on; adding and
    /// removing touch both lists, and this holds while each type appears only once.
    /// </summary>
    List<UGCGlobalSkillType> __type_list = new List<UGCGlobalSkillType>();
    List<NewUGCBuildingUnderCtrl> __ctrl_list = new List<NewUGCBuildingUnderCtrl>();

    public NewUGCBuildingUnderCtrlMgr()
    {

    }

    public void Update()
    {
        // Walking backward means Remove inside the loop does not skip entries.
        for (int i = __ctrl_list.Count - 1; i >= 0; i--)
        {
            __ctrl_list[i].Update();
            if (__ctrl_list[i].isOver)
            {
                Remove(__ctrl_list[i]);
            }
        }
    }

    public bool HasType(UGCGlobalSkillType _type)
    {
        return __type_list.Contains(_type);
    }

    public void RefreshTime(UGCGlobalSkillType _type, float _duration)
    {
        int i = __type_list.IndexOf(_type);
        if (i != -1)
        {
            __ctrl_list[i].Reset(_duration);
        }
    }

    public void AddControll(ActorInfo _parent, UGCGlobalSkillType _type, string _effect_name, float _time)
    {
        __type_list.Add(_type);
        NewUGCBuildingUnderCtrl ctrl = new NewUGCBuildingUnderCtrl(_parent, _type, _effect_name, _time);
        __ctrl_list.Add(ctrl);
    }

    void Remove(NewUGCBuildingUnderCtrl _ctrl)
    {
        _ctrl.OnRemove();
        __type_list.Remove(_ctrl.type);
        __ctrl_list.Remove(_ctrl);
    }
}
