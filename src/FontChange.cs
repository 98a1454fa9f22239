/*
 * Loads one of two font resources when the object wakes, choosing by the useAnotherFontStyle flag,
 * and assigns it to this GameObject's Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontChange : MonoBehaviour {

    private Text text;
    public bool useAnotherFontStyle;

	void Awake () {
        Font font = null;
        text = this.GetComponent<Text>();
        if (!useAnotherFontStyle)
        {
            font = Resources.Load("ReplacementResources/Font/CommonStyle") as Font;
        }
        else
        {
            font = Resources.Load("ReplacementResources/Font/CustomStyle") as Font;
        }
        text.font = font;
    }
}
