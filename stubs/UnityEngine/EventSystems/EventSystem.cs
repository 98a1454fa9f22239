// Stand-in for UnityEngine.EventSystems.EventSystem: the current selection; with no input device it sees no pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();
        private GameObject m_currentSelected;
        private bool m_selectionGuard;

        // The first enabled event system.
        public static EventSystem current { get { return s_systems.Count > 0 ? s_systems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A call made during a selection change returns silently here; Unity's logs an error
            // first.
            if (m_selectionGuard || selected == m_currentSelected)
                return;
            m_selectionGuard = true;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
            m_currentSelected = selected;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            m_selectionGuard = false;
        }

        /// <summary>
        /// Always false here; Unity's asks the current input module.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
