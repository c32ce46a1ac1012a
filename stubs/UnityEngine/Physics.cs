// Stand-in for the Unity engine's physics, the least that lets ships meet walls and towers see ships:
// a collider is the world box of its BoxCollider; raycasts and overlaps test those boxes; each fixed
// step sends OnTriggerEnter, Stay and Exit to both sides of each pair where one is a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// In this stub any collider other than a BoxCollider is a single point at its transform's
        /// position, whereas Unity gives each collider shape its own volume.
        /// </summary>
        internal virtual (Vector3 min, Vector3 max) Box() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The axis-aligned world box around the collider's corners.</summary>
        internal override (Vector3 min, Vector3 max) Box()
        {
            // The box is axis-aligned around the eight rotated corners, so a rotated collider is
            // larger here than in Unity, which tests a BoxCollider as an oriented box.
            var corners = Enumerable.Range(0, 8).Select(i => transform.TransformPoint(center + Vector3.Scale(size / 2,
                new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)))).ToList();
            return (new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
                    new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z)));
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask) =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static float? Hit(Collider c, Vector3 origin, Vector3 direction, float maxDistance)
        {
            var (min, max) = c.Box();
            // Here a ray that starts inside a box hits it at distance 0, unlike Unity, where a
            // raycast does not detect a collider whose volume holds its origin.
            float near = 0, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return null; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return null;
            }
            return near;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            direction = direction.normalized;
            return Colliders(layerMask).Select(c => (c, t: Hit(c, origin, direction, maxDistance))).Where(h => h.t != null)
                .Select(h => new RaycastHit { collider = h.c, distance = h.t.Value }).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders(-1).Where(c =>
            {
                var (min, max) = c.Box();
                var nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (nearest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        /// <summary>One fixed step of trigger messages. A pair that ends because a side is gone or inactive sends nothing.</summary>
        internal static void Step()
        {
            var colliders = Colliders(-1);
            var boxes = colliders.Select(c => c.Box()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Unity sends trigger messages only when one side of the pair has a Rigidbody; this
            // stub needs none.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].gameObject != colliders[j].gameObject && Overlap(boxes[i], boxes[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
                Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (self && self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (behaviour.awoken) Engine.Call(behaviour, message, other);
        }
    }
}
