// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of the controls a touch can press.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Whether a touch can use it now.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}
