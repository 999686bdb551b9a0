// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen points to UI rectangles. The
// stand-in lays UI out in screen pixels on the world XY plane whatever the canvas' render mode, so a
// screen point is taken as that world point on the rectangle's plane, as Unity does with no camera;
// the camera argument is not used.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The world point on the rectangle's plane under the screen point; always true.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        /// <summary>The screen point in the rectangle's local space; always true.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
