/*
 * Creates and reuses floating combat numbers above actors. Every label comes from
 * GetHeadUpNumController, which reuses a hidden label or instantiates the "BloodLabel" prefab,
 * tracks it in usedList and parents it to a head-up canvas. The Show methods pick a label type
 * from the actor's layer. RequireHeadUpNum places the label at a point chosen by the dungeon's
 * blood-position type. Recycle moves a label from usedList to hideList and parks it off screen, or
 * destroys it once hideList holds maxCount labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadUpNumMgr
{
    private static GameObject prefab;

    /// <summary>
    /// Hidden labels ready for reuse; recycled labels are appended and reuse takes index 0, so the
    /// oldest hidden label is reused first.
    /// </summary>
    private static List<HeadUpNum> hideList = new List<HeadUpNum>();
    /// <summary>
    /// Labels currently shown, oldest first; its size is capped against GeneralDefine's
    /// HeadUpNumMaxCount.
    /// </summary>
    private static List<HeadUpNum> usedList = new List<HeadUpNum>();

    /// <summary>
    /// Cap on hidden labels; a label recycled while hideList already holds 50 is destroyed instead.
    /// </summary>
    static int maxCount = 50;

    /// <summary>
    /// 预存入指定量的HeadUpNum
    /// </summary>
    public static void InitPool(int _count)
    {
        List<HeadUpNum> preObj = new List<HeadUpNum>();
        for (int i = 0; i < _count; i++)
        {
            preObj.Add(GetHeadUpNumController());
        }
        for (int i = 0; i < _count; i++)
        {
            Recycle(preObj[i]);
        }
    }
    //属性变化（加血，加蓝等）
    public static HeadUpNum PropChange(Actor _actor, ActorPropertyType _type, int _value)
    {
        if (_actor == null)
        {
            return null;
        }

        HeadUpNum ctrl = GetHeadUpNumController();
        if (ctrl == null)
        {
            CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
            return null;
        }
        ctrl.Init(_value, _actor.transform.position + new Vector3(0, _actor.GetHeight(), 0), LabelType.Prop);

        return ctrl;
    }

    //显示普通伤害
    public static HeadUpNum ShowDamageNum(Actor _actor, int _value)
    {
        if (_actor == null)
        {
            return null;
        }

        // Here PlayerLayer picks the friend type and every other layer the enemy type. The crit,
        // resist and amplify methods test MobLayer instead, so an actor on neither layer gets
        // enemy plain-damage labels but friend labels for those.
        if (_actor.ActorLayer == Layer.PlayerLayer)
        {
            return RequireHeadUpNum(_actor, _value, LabelType.FriendHurt);
        }
        else
        {
            return RequireHeadUpNum(_actor, _value, LabelType.EnemyHurt);
        }
    }

    //显示被暴击后的伤害
    public static HeadUpNum ShowCritDamageNum(Actor _actor, int _value)
    {
        if (_actor == null)
        {
            return null;
        }

        if (_actor.ActorLayer == Layer.MobLayer)
        {
            return RequireHeadUpNum(_actor, _value, LabelType.EnemyCrit);
        }
        else
        {
            return RequireHeadUpNum(_actor, _value, LabelType.FriendCrit);
        }
    }

    //显示被反抗后的伤害
    public static HeadUpNum ShowResistDamageNum(Actor _actor, int _value)
    {
        if (_actor == null)
        {
            return null;
        }

        if (_actor.ActorLayer == Layer.MobLayer)
        {
            return RequireHeadUpNum(_actor, _value, LabelType.EnemyResist);
        }
        else
        {
            return RequireHeadUpNum(_actor, _value, LabelType.FriendResist);
        }
    }

    //显示被增幅后的伤害
    public static HeadUpNum ShowAmplifyDamageNum(Actor _actor, int _value, int _buffId)
    {
        if (_actor == null)
        {
            return null;
        }

        if (_actor.ActorLayer == Layer.MobLayer)
        {
            return RequireHeadUpNum(_actor, _value, _buffId, LabelType.EnemyAmplify);
        }
        else
        {
            return RequireHeadUpNum(_actor, _value, _buffId, LabelType.FriendAmplify);
        }
    }

    //显示治疗
    public static HeadUpNum ShowHealNum(Actor _actor, int _value)
    {
        if (_actor == null)
        {
            return null;
        }

        if (_actor.ActorLayer == Layer.PlayerLayer)
        {
            return RequireHeadUpNum(_actor, _value, LabelType.FriendHeal);
        }
        else
        {
            return RequireHeadUpNum(_actor, _value, LabelType.EnemyHeal);
        }
    }

    /// <summary>
    /// Removal from usedList happens before the null check so destroyed labels still leave the
    /// list.
    /// </summary>
    public static void Recycle(HeadUpNum _h)
    {
        bool shoudDestroy = false;

        usedList.Remove(_h);
        if (_h == null || _h.gameObject == null)
        {
            return;
        }
        if (hideList.Count >= maxCount)
        {
            shoudDestroy = true;
        }
        // When the cap is reached, the label is dropped from hideList (if present) and destroyed
        // rather than kept.
        if (shoudDestroy)
        {
            hideList.Remove(_h);
            Object.Destroy(_h.gameObject);
        }
        else
        {
            // Guards against a second Recycle adding the same label twice.
            if (hideList.Contains(_h))
            {
                return;
            }
            hideList.Add(_h);
            // Labels are detached and parked at a fixed hide position rather than deactivated.
            _h.transform.SetParent(null, false);
            _h.transform.localPosition = Constant.SPECIAL_POSITION_FOR_HIDE;
        }
    }
    #region PRIVATE_METHOD

    static HeadUpNum RequireHeadUpNum(Actor _actor, int _value, int _buffId, LabelType _lableType)
    {
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return null;
        }
        HeadUpNum BloodLabelController = GetHeadUpNumController();
        if (BloodLabelController == null)
        {
            CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
            return null;
        }

        Vector3 offset = _actor.transform.position;

        // 0 keeps the actor root, 1 uses the mount point if any, 2 lifts by half the height
        // (height 2 gives +1 on y), and 3 uses the hit position if AttackedDeal exists. Any other
        // value keeps the root.
        switch (DungeonDefine.Instance.BloodPositionType)
        {
            case 0:
                break;
            case 1:
                if (_actor.MountPoint != null)
                {
                    offset = _actor.MountPoint.position;
                }
                break;
            case 2:
                offset = offset + new Vector3(0, _actor.GetHeight() * 0.5f, 0);
                break;
            case 3:
                if (_actor != null && _actor.AttackedDeal != null)
                {
                    offset = _actor.AttackedDeal.hitPos.position;
                }
                break;
        }

        BloodLabelController.Init(_value, offset, _buffId, _lableType);

        return BloodLabelController;
    }


    /// <summary>
    /// Same placement as the buff overload; only the Init call differs, taking no buff id.
    /// </summary>
    static HeadUpNum RequireHeadUpNum(Actor _actor, int _value, LabelType _lableType)
    {
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return null;
        }
        HeadUpNum BloodLabelController = GetHeadUpNumController();
        if (BloodLabelController == null)
        {
            CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
            return null;
        }

        Vector3 offset = _actor.transform.position;

        switch (DungeonDefine.Instance.BloodPositionType)
        {
            case 0:
                break;
            case 1:
                if (_actor.MountPoint != null)
                {
                    offset = _actor.MountPoint.position;
                }
                break;
            case 2:
                offset = offset + new Vector3(0, _actor.GetHeight() * 0.5f, 0);
                break;
            case 3:
                if (_actor != null && _actor.AttackedDeal != null)
                {
                    offset = _actor.AttackedDeal.hitPos.position;
                }
                break;
        }

        BloodLabelController.Init(_value,offset, _lableType);

        return BloodLabelController;
    }

    /// <summary>
    /// Entries destroyed elsewhere are purged first. When usedList exceeds HeadUpNumMaxCount, its
    /// oldest label is recycled before a new one is taken.
    /// </summary>
    static HeadUpNum GetHeadUpNumController()
    {
        HeadUpNum ctrl = null;
        hideList.RemoveAll(Predicate);
        if (usedList.Count > Singleton<GeneralDefine>.Instance.HeadUpNumMaxCount)
        {
            Recycle(usedList[0]);
        }
        if (hideList.Count > 0)
        {
            ctrl = hideList[0];
            hideList.RemoveAt(0);
            usedList.Add(ctrl);
        }
        else
        {
            if (prefab == null)
            {
                prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BloodLabel", false, true);
            }
            GameObject gameObject = null;
            gameObject = Object.Instantiate(prefab) as GameObject;
            ctrl = gameObject.GetComponent<HeadUpNum>();
            usedList.Add(ctrl);
        }

        // For example, 9 children on the first canvas puts the label there, while 10 sends it to
        // the second.
        if (SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform.childCount < 10)
        {
            ctrl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform);
        }
        else
        {
            ctrl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas2.transform);
        }

        return ctrl;
    }
    /// <summary>
    /// Unity's == treats destroyed objects as null, so destroyed labels are removed as well.
    /// </summary>
    public static bool Predicate(HeadUpNum _h)
    {
        if (_h == null)
        {
            return true;
        }
        return false;
    }

    #endregion

}
