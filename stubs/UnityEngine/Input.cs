// Stand-in for UnityEngine.Input (Unity engine): the pointer position, set by the host; no axes move.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>The pointer position in screen pixels; the host sets it when it simulates a touch.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>No device moves an axis here, so every axis reads 0.</summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
