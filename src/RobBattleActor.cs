/*
 * Drives one displayed battle character: it swaps animator controllers and clips, spawns skill
 * effects and raises callbacks from animation events. Exhibition loads the exhibition controller
 * for an actor id and stores that id, which SetAnimClip later passes when swapping clips, so
 * Exhibition has to run first. OnSkillEvent and OnSkillComplete forward to listeners with this
 * actor, and OnAnimatorMove raises AnimationEnd once after isOver is set and the base layer state
 * has played through.
 */
using System;
using UnityEngine;

public class RobBattleActor : MonoBehaviour
{
    public Action AnimationEnd;

    public Action<RobBattleActor> OnActorSkillEvent;//技能释放
    public Action<RobBattleActor> OnActorSkillComplete;//技能完成 
    private Transform ParentEffect;
    private Animator animator;
    private int actorId;//演示/展示用
    public bool isOver;
    private int prevNameHash = 0;
    private string winClip = "Victory_1";
    /// <summary>
    /// Starts as NoneShow, so the first SetAnimClip with any other name always swaps the
    /// controller.
    /// </summary>
    private string oldName = "NoneShow";

    public ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo> OnAnimationStateChange = new
    ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo>();

    public Animator GetAnimator
    {
        get
        {
            return animator;
        }
    }
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Exhibition(int actorId)
    {
        this.actorId = actorId;
        // For example, actor id 12 gives Exhibition_12_Animator_Controller.
        string ctrlPath = "Exhibition_" + actorId + "_Animator_Controller";
        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(ctrlPath);

        ShowModel(true);
    }


    private void ShowModel(bool _show)
    {
        // Instantiated objects carry a (Clone) suffix, so it is cut off to find the child model by
        // the base name: Race_3(Clone) looks up Race_3. A missing child is ignored.
        var name = this.name.IndexOf("(Clone)") != -1 ? this.name.Substring(0, this.name.IndexOf("(Clone)")) : this.name;
        var m = transform.Find(name);

        if (m != null && m.gameObject.activeSelf != _show)
        {
            m.gameObject.SetActive(_show);
        }
    }

    private void SwitchMat(int actorId)
    {
        // For actor id 5 this gives Race_5_GUI and Race_5_wep_GUI_2, applied to the children
        // Race_5 and Race_5_Weapon.
        string matName = string.Format("Race_{0}_GUI", actorId);
        string weaponMatName = string.Format("Race_{0}_wep_GUI_2", actorId);

        Renderer render = transform.Find("Race_" + actorId).GetComponent<Renderer>();
        Renderer weaponRender = transform.Find("Race_" + actorId + "_Weapon").GetComponent<Renderer>();

        render.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matName);

        if (weaponRender != null)
        {
            weaponRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(weaponMatName);
        }
    }

    public void SetAnimClip(string clipName)
    {
        // The controller is swapped only when the name differs from the last one; either way the
        // rob flag is reset and the Show state restarts on layer 0 from time 0.
        if (oldName != clipName)
        {

            animator.runtimeAnimatorController = (RuntimeAnimatorController)Singleton<LocalAssetMgr>.Instance.ChangeAnimation(actorId, animator, oldName, clipName);
        }
        oldName = clipName;
        GetAnimator.SetBool("rob", false);
        GetAnimator.Play("Show", 0, 0.0f);
    }

    public AnimatorStateInfo AnimatorStateInfo_BaseLayer
    {
        get { return animator.GetCurrentAnimatorStateInfo(0); }
    }

    protected virtual void OnAnimatorMove()
    {
        if (animator != null)
        {
            // normalizedTime reaches 1 once the current state has played through; isOver is
            // cleared before the callback so AnimationEnd fires only once each time it is set.
            if (AnimatorStateInfo_BaseLayer.normalizedTime >= 1.0f && isOver)
            {
                isOver = false;

                if (AnimationEnd != null)
                {
                    AnimationEnd();
                }
            }
        }
    }

    #region 动画帧
    /// <summary>    释放技能开始  /// </summary>   
    private void OnSkillStart(string _param)
    {
        DoSkillStart(_param);
    }
    private void DoSkillStart(string _param)
    {
        // The second ';' field is the effect id: "a;105" plays effect 105, while "a", "a;x" or
        // "a;0" play nothing and leave ParentEffect as it was.
        string[] tempcasts = _param.Split(';');
        int fxId = 0;
        if (tempcasts.Length > 1 && int.TryParse(tempcasts[1], out fxId) && fxId != 0)
        {
            //播放到身上
            ParentEffect = PlaySkillEffect(gameObject, fxId);
        }
    }


    /// <summary>
    /// 技能伤害释放
    /// </summary>
    /// <param name="eventIndex"></param>
    public void OnSkillEvent(float _eventIndex)
    {
        //播放受伤或近战点击效果
        if (OnActorSkillEvent != null)
        {
            // Passing this lets a single handler tell the hero from the enemy.
            OnActorSkillEvent(this);
        }
    }

    /// <summary>
    /// 技能结束
    /// </summary>
    /// <param name="_param"></param>
    private void OnSkillComplete(float _param)
    {
        if (OnActorSkillComplete != null)
        {
            OnActorSkillComplete(this);
        }
    }

    /// <summary>
    /// 击中播放闪烁(弃用)
    /// </summary>
    private void OnPlayEffect()
    {
    }

    private void OnPlayWalkEffect()
    {
    }
    private Transform PlaySkillEffect(GameObject _go, int _skillEffectId)
    {
        RefSkillEffect _skillData = RefSkillEffect.GetRefData(_skillEffectId);
        // Only the x component is read, so the effect scale assumes a uniform actor scale.
        float _actorScale = transform.localScale.x;
        if (_skillData != null)
        {
            //查找父物体
            if (!string.IsNullOrEmpty(_skillData.EffectPostion))
            {
                // When EffectPostion names a bone, the effect attaches to that child instead of
                // the actor root.
                _go = CommonUtility.FindChildTransform(_go.transform, _skillData.EffectPostion).gameObject;
            }
            if (_go == null)
            {
                CatDebugger.LogError("PlaySkillEffect, 找不到骨骼: " + _skillData.EffectPostion);
                return null;
            }

            //播放并设置父物体
            GameObject _effect = PlayEffect(_go, _skillData.EffectName, _skillData.EffectOffset, _actorScale, _skillData.SetParent);
            if (_effect != null)
            {
                // The effect object is activated before its transform is returned; a missing
                // record or a failed play returns null.
                _effect.SetActive(true);
                return _effect.transform;
            }
        }
        return null;
    }
    private GameObject PlayEffect(GameObject _go, string _effectName, Vector3 _offset, float _scale = 1.0f, bool _modifyParent = true)
    {
        GameObject _effect = Singleton<SFXPlay>.Instance.Play(_go, _effectName, _offset, _scale, _modifyParent, false);
        return _effect;
    } 
    #endregion
}
