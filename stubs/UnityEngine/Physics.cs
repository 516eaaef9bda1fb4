/*
 * Stands in for the Unity engine: 2D and 3D bodies and colliders. Bodies keep their velocity and
 * do not move by themselves; Linecast tests the segment against box colliders; contacts come from
 * the host (Engine.Touch and Engine.Part).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum ForceMode
    {
        Acceleration = 5
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layers are named here, so in this stub a layer name added in a
        /// project's settings gives -1, where Unity would find its number.
        /// </summary>
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> entry in names)
            {
                if (entry.Value == layerName)
                    return entry.Key;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
                mask |= 1 << NameToLayer(layerName);
            return mask;
        }
    }

    // mass 1: a force acts over one fixed step of 0.02 s, an impulse at once
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * 0.02f;
        }

        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public bool enabled
        {
            get { return true; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // the first enabled box collider in the mask's layers that the segment crosses
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                Vector2 center = (Vector2)go.transform.position + box.offset;
                float enter = Crossing(start, end, center - box.size * 0.5f, center + box.size * 0.5f);
                if (enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        // where along the segment (0 to 1) it enters the box, or MaxValue when it misses
        static float Crossing(Vector2 start, Vector2 end, Vector2 min, Vector2 max)
        {
            float enter = 0f, leave = 1f;
            float[] from = { start.x, start.y }, delta = { end.x - start.x, end.y - start.y };
            float[] low = { min.x, min.y }, high = { max.x, max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (delta[axis] == 0f)
                {
                    if (from[axis] < low[axis] || from[axis] > high[axis])
                        return float.MaxValue;
                    continue;
                }
                float t1 = (low[axis] - from[axis]) / delta[axis], t2 = (high[axis] - from[axis]) / delta[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter <= leave ? enter : float.MaxValue;
        }
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; set; }

        // no rotation is kept, so local axes are the world's
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            // The mode argument is ignored, and the torque is added at once as an acceleration
            // over one 0.02 s step; Unity applies torque at the next physics step.
            Vector3 spin = angularVelocity + new Vector3(x, y, z) * 0.02f;
            float length = (float)Math.Sqrt(spin.x * spin.x + spin.y * spin.y + spin.z * spin.z);
            angularVelocity = length > maxAngularVelocity ? spin * (maxAngularVelocity / length) : spin;
        }
    }
}
