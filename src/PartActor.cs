/*
 * An actor part with only animation, effect and action components. Its empty OnEnable and
 * LateUpdate overrides keep the base actor's versions from running.
 */
using UnityEngine;

public class PartActor : Actor
{
    override protected void AddComponects()
    {
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        UGUITool.AddMissingComponent<MobActCtrl>(transform);

    }

    protected override void OnEnable()
    {
        //防止OnEnable被其他函数调用, 会执行父类的OnEnable函数
    }

    protected override void LateUpdate()
    {
        //防止父类的LateUpdate函数执行
    }
}
