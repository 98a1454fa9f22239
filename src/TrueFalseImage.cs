/*
 * Shows exactly one of the two marks for the given flag, and skips any mark left unassigned.
 */
using UnityEngine;

/// <summary>
/// 对错标记：满足时显示对勾，不满足时显示叉
/// </summary>
public class TrueFalseImage : MonoBehaviour
{
    public GameObject goTrue;
    public GameObject goFalse;

    public void Switch(bool _isTrue)
    {
        if (goTrue != null)
        {
            goTrue.SetActive(_isTrue);
        }
        if (goFalse != null)
        {
            goFalse.SetActive(!_isTrue);
        }
    }
}
