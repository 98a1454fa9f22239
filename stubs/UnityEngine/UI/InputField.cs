// Stand-in for UnityEngine.UI.InputField: an editable string kept within characterLimit; no keyboard.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public int characterLimit { get; set; }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (characterLimit > 0 && next.Length > characterLimit)
                    next = next.Substring(0, characterLimit);
                if (m_Text == next)
                    return;
                m_Text = next;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
