/*
 * Movement input: a direction with a speed factor, a stop, and a run to a destination point.
 */
using UnityEngine;

/// <summary>
/// 著巨人专用！月见的技能移动处理
/// 接口也月见专用！这样在MainActorController里，如果catActor为null则不用判断源头输入类别了！省逻辑分支！
/// </summary>
public interface ICatMoveHandler : ICatGameInputHandler
{
    void OnMoveInput(Vector3 _dir, float _speedFactor);
    void OnStopMoveInput();
    void Run(Vector3 _dest);
}
