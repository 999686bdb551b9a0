// Stand-in for UnityEngine.UI.InputField (Unity UI): holds its text; a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>The text typed or set; setting a different one raises onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_Text == next)
                {
                    return;
                }
                m_Text = next;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
