/*
 * Greys the child Placeholder text when the input is pressed; CharacterInfoWin's click handler
 * turns it back to white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterInputCtr : MonoBehaviour, IPointerDownHandler
{

    private Text Placeholder;

    // Use this for initialization
    void Awake()
    {
        Placeholder = UGUITool.GetChildControl<Text>(gameObject, "Placeholder");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Placeholder.color = Color.gray;
    }
}
