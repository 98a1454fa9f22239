using UnityEngine;

/// <summary>
/// 建筑摆放时的确认/取消框。
/// </summary>
public class UGCBuildingOptionCtrl : MonoBehaviour
{
}
