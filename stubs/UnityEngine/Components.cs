// Stand-in for Unity's built-in components that only hold state here (no rendering, no sound, no physics simulation):
// Animator parameters, renderers, AudioSource, an orthographic Camera, 2D colliders and Physics2D.Raycast as a point query;
// trigger contacts (OnTriggerEnter2D/OnTriggerExit2D) are found by overlap each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Parameters = new Dictionary<string, bool>();
        public float speed = 1f;

        /// <summary>
        /// Any parameter name is stored here, whereas Unity sets only parameters that the
        /// controller defines and warns about the others.
        /// </summary>
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { return m_Parameters.TryGetValue(name, out bool b) && b; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public new Bounds bounds
        {
            get
            {
                // This box is centred on the position and ignores rotation and the sprite's pivot,
                // whereas Unity's bounds enclose the sprite as drawn.
                Vector3 size = sprite != null ? sprite.bounds.size : Vector3.zero;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub isPlaying stays true from here on, whereas in Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // the first enabled camera tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveComponents<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Every conversion here treats the camera as orthographic and unrotated, whereas Unity's
        /// also handle perspective and rotation.
        /// </summary>
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * HalfWidth, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / HalfWidth / 2f + 0.5f, (p.y - c.y) / orthographicSize / 2f + 0.5f, p.z - c.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract bool Contains(Vector2 local);

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return Contains(new Vector2(local.x, local.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 p) { return System.Math.Abs(p.x) <= size.x / 2f && System.Math.Abs(p.y) <= size.y / 2f; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // with a zero direction, Unity's Raycast finds the collider that contains the origin; so does this one
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored here, whereas Unity also hits colliders further along a
            // nonzero direction.
            foreach (Collider2D c in Engine.LiveComponents<Collider2D>())
                if (c.enabled && c.OverlapPoint(origin)) return new RaycastHit2D { collider = c };
            return new RaycastHit2D();
        }

        // Unity's rule for triggers: a trigger collider overlapping another collider gets OnTriggerEnter2D once when the
        // contact starts and OnTriggerExit2D when it ends, on the scripts of both objects; checked before each frame's Update
        static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { s_Contacts.Clear(); }

        internal static void SendTriggers()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in Engine.LiveComponents<Collider2D>()) if (c.enabled) live.Add(c);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            // This stub needs no Rigidbody2D on either collider, whereas Unity sends trigger
            // messages only when one of the pair has one.
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j]))
                        now.Add((live[i], live[j]));
            foreach ((Collider2D a, Collider2D b) in now)
                if (s_Contacts.Add((a, b))) Send("OnTriggerEnter2D", a, b);
            s_Contacts.RemoveWhere(p => { if (now.Contains(p)) return false; Send("OnTriggerExit2D", p.Item1, p.Item2); return true; });
        }

        static void Send(string message, Collider2D a, Collider2D b)
        {
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Engine.Call(mb, message, b);
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Engine.Call(mb, message, a);
        }

        // circles by centre and radius, boxes and polygons by their corners in the world
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (Centre(ca) - Centre(cb)).magnitude <= Radius(ca) + Radius(cb);
            if (b is CircleCollider2D) { Collider2D t = a; a = b; b = t; }
            Vector2[] pb = Corners(b);
            if (a is CircleCollider2D c)
            {
                Vector2 o = Centre(c);
                if (b.OverlapPoint(o)) return true;
                for (int i = 0, j = pb.Length - 1; i < pb.Length; j = i++)
                    if (SegmentDistance(o, pb[j], pb[i]) <= Radius(c)) return true;
                return false;
            }
            // Here two boxes or polygons touch only when a corner of one lies inside the other,
            // whereas Unity's test also catches shapes that cross with no corner inside.
            Vector2[] pa = Corners(a);
            foreach (Vector2 p in pa) if (b.OverlapPoint(p)) return true;
            foreach (Vector2 p in pb) if (a.OverlapPoint(p)) return true;
            return false;
        }

        static Vector2 Centre(CircleCollider2D c) { return c.transform.position; }
        static float Radius(CircleCollider2D c) { Vector3 s = c.transform.lossyScale; return c.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }

        static Vector2[] Corners(Collider2D c)
        {
            Vector2[] local = c is BoxCollider2D box
                ? new[] { new Vector2(-box.size.x, -box.size.y) / 2f, new Vector2(box.size.x, -box.size.y) / 2f, box.size / 2f, new Vector2(-box.size.x, box.size.y) / 2f }
                : ((PolygonCollider2D)c).points;
            Vector2[] world = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++) world[i] = c.transform.TransformPoint(local[i]);
            return world;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return (p - (a + ab * t)).magnitude;
        }
    }
}
