// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the base of the UI components.
namespace UnityEngine.EventSystems
{
    /// <summary>A MonoBehaviour whose lifecycle messages are virtual, so UI classes can override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Whether the component is enabled on an active object, as Unity UI asks.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
