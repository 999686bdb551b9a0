// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity UI).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData()
        {
        }

        /// <summary>The pointer's screen position.</summary>
        public Vector2 position { get; set; }

        /// <summary>The camera of the canvas the press landed on; null for an overlay canvas.</summary>
        public Camera pressEventCamera { get; set; }

        /// <summary>The object being dragged.</summary>
        public GameObject pointerDrag { get; set; }
    }
}
