using UnityEngine;

/// <summary>
/// 玩法关卡建筑模型上的材质控制，关卡建筑通过它切换模型的显示
/// </summary>
public class GamePlayChanllengeMaterialController : MonoBehaviour
{
}
