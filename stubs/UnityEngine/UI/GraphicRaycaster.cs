// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): holds nothing; touches come through PointerInput.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
