/*
 * Tints an Image along a colour ramp by a fill value that is normally 0 to 1, and runs in edit
 * mode too. The value comes from a Slider on this object if there is one, else from the Image's
 * fill amount, else from this RectTransform's current width or height relative to its size at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SliderColor : MonoBehaviour
{
    public Image image;
    public ReduceType reduceType = ReduceType.HORIZONTAL;
    public Color[] colors = new Color[]
    { Color.red, Color.yellow, Color.green };

    private Slider m_Slider;
    private RectTransform m_RectT;
    private float originalX, originalY;
    private float tempVal = 0, lerp;
    private Color c;
    private int startIndex;

    void Start()
    {
        m_Slider = GetComponent<Slider>();
        m_RectT = transform as RectTransform;
        originalX = m_RectT.sizeDelta.x;
        originalY = m_RectT.sizeDelta.y;
        // Calling Update here applies the colour before the first frame is drawn.
        Update();
    }

    void Update()
    {
        if (image == null || colors.Length == 0)
        {
            return;
        }
        tempVal = 0;
        if (m_Slider != null)
        {
            tempVal = m_Slider.value;
        }
        else if (image.type == Image.Type.Filled)
        {
            tempVal = image.fillAmount;
        }
        else if (reduceType == ReduceType.HORIZONTAL)
        {
            tempVal = m_RectT.sizeDelta.x / originalX;
        }
        else if (reduceType == ReduceType.VERTICAL)
        {
            tempVal = m_RectT.sizeDelta.y / originalY;
        }
        // Example: with three colours and a value of 0.75, tempVal becomes 1.5, startIndex 1 and
        // lerp 0.5, which gives the midpoint between yellow and green.
        tempVal *= (colors.Length - 1);
        startIndex = Mathf.FloorToInt(tempVal);
        c = colors[0];
        // A negative value keeps colors[0]. A value of exactly 1 lands on the last colour, and a
        // value above 1 is clamped to the last colour.
        if (startIndex >= 0)
        {
            if (startIndex + 1 < colors.Length)
            {
                lerp = tempVal - startIndex;
                c = Color.Lerp(colors[startIndex], colors[startIndex + 1], lerp);
            }
            else if (startIndex < colors.Length)
            {
                c = colors[startIndex];
            }
            else
            {
                c = colors[colors.Length - 1];
            }
        }
        // The Image's current alpha is kept, so only the RGB channels follow the ramp.
        c.a = image.color.a;
        image.color = c;
    }

    public enum ReduceType
    {
        HORIZONTAL,
        VERTICAL
    }
}
