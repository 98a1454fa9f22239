// Stand-in for UnityEngine.UI.Selectable and Button: controls that take pointer presses; a click is a call.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private bool m_Interactable = true;
        private bool m_PointerDown;
        private bool m_PointerInside;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Unity's IsInteractable also returns false when a parent CanvasGroup disallows
        /// interaction; this stub reads only the flag.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        // Held down by the left button with the pointer over it.
        protected bool IsPressed() { return IsActive() && m_PointerDown && m_PointerInside; }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                m_PointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                m_PointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; }

        protected override void OnDisable()
        {
            m_PointerDown = false;
            m_PointerInside = false;
            base.OnDisable();
        }
    }

    /// <summary>
    /// Unlike Unity's Button, this stub has no OnSubmit, so a submit event never runs onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // A left click on an active, interactable button runs onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }
    }
}
