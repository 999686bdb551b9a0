// Stand-in for UnityEngine.Camera (Unity engine): a fixed top-down projection, so screen and world
// points convert both ways. The camera looks straight down (-Y) from its transform position, whatever
// its rotation; the screen is Screen.width x Screen.height pixels, its centre right below the camera,
// screen x along world +X and screen y along world +Z.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>World units per half screen height (as an orthographic camera's size).</summary>
        public float orthographicSize = 10f;

        private static Camera _main;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                if (IsMain(_main))
                {
                    return _main;
                }
                _main = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (IsMain(c))
                    {
                        _main = c;
                        break;
                    }
                }
                return _main;
            }
        }

        private static bool IsMain(Camera c)
        {
            return c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera");
        }

        /// <summary>World units per screen pixel.</summary>
        private float UnitsPerPixel
        {
            get { return orthographicSize / (Screen.height / 2f); }
        }

        /// <summary>The world point under the screen point (x, y), position.z world units below the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(
                eye.x + (position.x - Screen.width / 2f) * u,
                eye.y - position.z,
                eye.z + (position.y - Screen.height / 2f) * u);
        }

        /// <summary>The screen point (pixels) over the world point; z is its distance below the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(
                Screen.width / 2f + (position.x - eye.x) / u,
                Screen.height / 2f + (position.z - eye.z) / u,
                eye.y - position.y);
        }

        /// <summary>A ray from the camera's height straight down through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), Vector3.down);
        }
    }
}
