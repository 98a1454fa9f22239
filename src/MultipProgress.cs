using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that shows a ratio at once on its front image, while its back image follows at
/// followSpeed per second, so a drop leaves a trail that shrinks away.
/// </summary>
public class MultipProgress : MonoBehaviour
{
    public Image imgFore;
    public Image imgBack;
    public float followSpeed = 0.5f;

    private float value = 1f;

    public void Init(float _value)
    {
        value = Mathf.Clamp01(_value);
        if (imgFore != null)
        {
            imgFore.fillAmount = value;
        }
        if (imgBack != null)
        {
            imgBack.fillAmount = value;
        }
    }

    public void SetValue(float _value)
    {
        value = Mathf.Clamp01(_value);
        if (imgFore != null)
        {
            imgFore.fillAmount = value;
        }
        if (imgBack != null && imgBack.fillAmount < value)
        {
            imgBack.fillAmount = value;
        }
    }

    void Update()
    {
        if (imgBack != null && imgBack.fillAmount > value)
        {
            imgBack.fillAmount = Mathf.Max(value, imgBack.fillAmount - followSpeed * Time.deltaTime);
        }
    }
}
