// Stand-in for the Unity engine, so that DungeonDLL builds and runs without it: vectors, an
// orthographic camera, box colliders, raycasts and touches, as DungeonDLL calls them.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude { get { return x * x + y * y; } }

        /// <summary>
        /// A zero vector divides by zero here and gives NaN components, unlike Unity, which returns
        /// a zero vector when the magnitude is too small.
        /// </summary>
        public Vector2 normalized
        {
            get
            {
                float magnitude = (float)Math.Sqrt(sqrMagnitude);
                return new Vector2(x / magnitude, y / magnitude);
            }
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2);
            max = new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2);
        }
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    /// <summary>
    /// An orthographic camera at its transform's position, looking along +z, with screen pixel
    /// (0, 0) at the bottom left.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// This camera is always orthographic with a fixed 800 x 600 pixel size, unlike Unity,
        /// whose cameras default to perspective and whose pixel size follows the screen.
        /// </summary>
        public int cullingMask = -1;
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        private float unitsPerPixel { get { return 2 * orthographicSize / pixelHeight; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / unitsPerPixel + pixelWidth / 2f,
                (position.y - eye.y) / unitsPerPixel + pixelHeight / 2f, position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Ray(new Vector3(eye.x + (position.x - pixelWidth / 2f) * unitsPerPixel,
                eye.y + (position.y - pixelHeight / 2f) * unitsPerPixel, eye.z), new Vector3(0, 0, 1));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>
    /// This raycast tests only bounds and counts a collider containing the ray's origin as a hit at
    /// distance 0, unlike Unity, which tests the collider's shape and skips colliders the ray
    /// starts inside.
    /// </summary>
    public static class Physics
    {
        // The nearest live collider on a layer in the mask whose bounds the ray enters within
        // maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)))
            {
                float distance;
                if ((layerMask & (1 << collider.gameObject.layer)) != 0
                    && Enters(ray, collider.bounds, out distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Enters(Ray ray, Bounds bounds, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { bounds.min.x, bounds.min.y, bounds.min.z };
            float[] max = { bounds.max.x, bounds.max.y, bounds.max.z };
            float exit = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                distance = Math.Max(distance, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return distance <= exit;
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
