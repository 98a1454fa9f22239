/*
 * Forwards pointer clicks on a 3D object to registered handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A physics raycaster needs a collider to deliver clicks.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Button3D : MonoBehaviour, IPointerClickHandler
{
    private Action buttonClick;

    /// <summary>
    /// Handlers accumulate; RemoveButtonClickEvent clears them all.
    /// </summary>
    public void SetButtonClikEvent(Action _onClick) {
        buttonClick += _onClick;
    }

    public void RemoveButtonClickEvent() {
        buttonClick = null;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if(buttonClick != null) {
            buttonClick();
        }
    }
}
