/*
 * Shows either the normal group or the elite group of scene objects and hides the other. SetNormal
 * and SetElite both go through Show, which always sets the two arrays to opposite states.
 */
using UnityEngine;

/// <summary>
/// 主城场景的普通/精英外观切换：两组节点各自只在对应难度下显示
/// </summary>
public class EliteSwitch : MonoBehaviour
{
    public GameObject[] normalObjects;
    public GameObject[] eliteObjects;

    public void SetNormal()
    {
        Show(false);
    }

    public void SetElite()
    {
        Show(true);
    }

    private void Show(bool _elite)
    {
        SetActive(normalObjects, !_elite);
        SetActive(eliteObjects, _elite);
    }

    private static void SetActive(GameObject[] _objects, bool _active)
    {
        // An array left unset, or an empty element in it, is skipped rather than throwing.
        if (_objects == null)
        {
            return;
        }
        for (int i = 0; i < _objects.Length; i++)
        {
            if (_objects[i] != null)
            {
                _objects[i].SetActive(_active);
            }
        }
    }
}
