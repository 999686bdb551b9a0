// Stand-in for Unity's physics (Unity engine): colliders as boxes in world space, Physics.Raycast against
// their bounds, and a CharacterController that moves its transform without collisions or gravity.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>The world-space box around the collider.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>The world box around a local box (center, size) of this collider's transform.</summary>
        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            Vector3 h = size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBounds(center, size); }
        }
    }

    /// <summary>What a CharacterController touched while moving.</summary>
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    /// <summary>A capsule (radius, height, center) that moves its transform; it meets nothing and does not fall.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            get { return WorldBounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); }
        }

        /// <summary>Moves the transform by motion (a displacement for this frame).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }

        /// <summary>Moves the transform horizontally at speed (units per second, y ignored) for this frame.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Casts the ray against the world bounds of every enabled collider on an active object whose
        /// layer is in layerMask, and reports the nearest hit within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.bounds.IntersectRay(ray, out float distance) && distance <= maxDistance && distance < best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c };
                }
            }
            return found;
        }
    }
}
