// Stand-in for UnityEngine.UI.Button (Unity UI): a press raises onClick.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>A tap on the button: raises onClick when it is active and interactable.</summary>
        internal bool Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            m_OnClick.Invoke();
            return true;
        }
    }
}
