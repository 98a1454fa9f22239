using UnityEngine;

/// <summary>
/// 世界地图普通/精英难度的场景表现切换
/// </summary>
public class EliteSwitch : MonoBehaviour
{
    public GameObject goNormal;
    public GameObject goElite;

    public void SetNormal()
    {
        goNormal.SetActive(true);
        goElite.SetActive(false);
    }

    public void SetElite()
    {
        goNormal.SetActive(false);
        goElite.SetActive(true);
    }
}
