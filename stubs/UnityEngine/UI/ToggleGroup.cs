// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI): keeps at most one of its toggles on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [System.NonSerialized] private List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>Whether all its toggles may be off at once.</summary>
        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        private List<Toggle> Toggles
        {
            get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); }
        }

        /// <summary>Turns every toggle of the group off, each raising its event.</summary>
        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in Toggles.ToArray())
            {
                t.isOn = false;
            }
            m_AllowSwitchOff = old;
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        internal bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t.isOn);
        }

        /// <summary>One toggle went on: the others go off.</summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }
    }
}
