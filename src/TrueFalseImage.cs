using UnityEngine;

/// <summary>
/// 条件达成标识：达成显示 Img_True，未达成显示 Img_False
/// </summary>
public class TrueFalseImage : MonoBehaviour
{
    private GameObject goTrue;
    private GameObject goFalse;

    void Awake()
    {
        goTrue = transform.Find("Img_True").gameObject;
        goFalse = transform.Find("Img_False").gameObject;
    }

    public void Switch(bool _isTrue)
    {
        goTrue.SetActive(_isTrue);
        goFalse.SetActive(!_isTrue);
    }
}
