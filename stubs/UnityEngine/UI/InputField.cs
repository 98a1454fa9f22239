// Stand-in for UnityEngine.UI.InputField: an editable string kept within characterLimit and shown in its text component; no keyboard.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public int characterLimit { get; set; }

        // The text shown in the field: it shows what is typed.
        public Text textComponent { get; set; }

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
                if (textComponent != null)
                    textComponent.text = m_Text;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
