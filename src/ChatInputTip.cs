/*
 * Finds the child Text named Txt_InputTip once in Awake, then turns it gray whenever a pointer
 * presses on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChatInputTip : MonoBehaviour , IPointerDownHandler
{
    Text Txt_InputTip;
	// Use this for initialization
	void Awake () 
    {
        Txt_InputTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_InputTip");
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        Txt_InputTip.color = Color.gray;
    }
}
