// Stand-in for the game engine's 2D physics: a plain step with gravity, moving bodies and
// axis-aligned box overlaps that raise trigger and collision messages and reflect solid hits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool simulated = true;
        public bool isKinematic;
        public float gravityScale = 1;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Degrees about z.</summary>
        public float rotation
        {
            get => transform.rotation.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        internal bool TakesPart => simulated && !destroyed && gameObject.activeInHierarchy;
        internal static bool Dynamic(Rigidbody2D body) => body != null && !body.isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        // The box's world centre and half extents, grown to hold it when turned.
        internal (Vector2 center, Vector2 half) Box()
        {
            float angle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
            float c = Math.Abs((float)Math.Cos(angle)), s = Math.Abs((float)Math.Sin(angle));
            return ((Vector2)transform.position + (Vector2)(transform.rotation * offset),
                new Vector2(c * size.x + s * size.y, s * size.x + c * size.y) / 2);
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; }

        internal Collision2D(Collider2D other, Vector2 point, Vector2 normal)
        {
            collider = other;
            contacts = new[] { new ContactPoint2D { point = point, normal = normal } };
        }
    }

    public static class Physics2D
    {
        public static bool autoSimulation = true;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static bool Simulate(float step)
        {
            var components = Runtime.Live().SelectMany(g => g.components).ToList();
            foreach (var body in components.OfType<Rigidbody2D>().Where(b => b.TakesPart && !b.isKinematic))
            {
                body.velocity += gravity * body.gravityScale * step;
                body.position += body.velocity * step;
                if (body.angularVelocity != 0) body.rotation += body.angularVelocity * step;
            }
            var colliders = components.OfType<BoxCollider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy)
                .Select(c => (collider: c, body: c.attachedRigidbody)).Where(c => c.body == null || c.body.TakesPart).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, bodyA) = colliders[i];
                    var (b, bodyB) = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (bodyA == bodyB || !(trigger || Rigidbody2D.Dynamic(bodyA) || Rigidbody2D.Dynamic(bodyB))) continue;
                    if (!a.enabled || !b.enabled || !Overlap(a, b, out var normal, out var depth, out var point)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (trigger)
                    {
                        Runtime.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                        Runtime.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                        continue;
                    }
                    Resolve(bodyA, normal, depth, Rigidbody2D.Dynamic(bodyB));
                    Resolve(bodyB, -normal, depth, Rigidbody2D.Dynamic(bodyA));
                    Runtime.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D(b, point, normal));
                    Runtime.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D(a, point, -normal));
                }
            // Only pairs with a trigger raise an exit message here; Unity also sends
            // OnCollisionExit2D when solid contact ends, and Stay messages while contact lasts,
            // which this stub never sends.
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger) && p.Item1 && p.Item2).ToList())
            {
                Runtime.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                Runtime.SendToObject(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
            return true;
        }

        // normal points from b to a, along the axis of least overlap.
        static bool Overlap(BoxCollider2D a, BoxCollider2D b, out Vector2 normal, out float depth, out Vector2 point)
        {
            var (ca, ha) = a.Box();
            var (cb, hb) = b.Box();
            Vector2 d = cb - ca;
            float px = ha.x + hb.x - Math.Abs(d.x), py = ha.y + hb.y - Math.Abs(d.y);
            normal = px < py ? new Vector2(d.x > 0 ? -1 : 1, 0) : new Vector2(0, d.y > 0 ? -1 : 1);
            depth = Math.Min(px, py);
            point = new Vector2(Math.Max(ca.x - ha.x, cb.x - hb.x) + Math.Min(ca.x + ha.x, cb.x + hb.x),
                Math.Max(ca.y - ha.y, cb.y - hb.y) + Math.Min(ca.y + ha.y, cb.y + hb.y)) / 2;
            return px > 0 && py > 0;
        }

        static void Resolve(Rigidbody2D body, Vector2 normal, float depth, bool otherMoves)
        {
            if (!Rigidbody2D.Dynamic(body)) return;
            body.position += normal * depth * (otherMoves ? 0.5f : 1f);
            float into = Vector2.Dot(body.velocity, normal);
            // Reflects the inward velocity in full, a perfect bounce, where Unity with no physics
            // material applies zero bounciness.
            if (into < 0) body.velocity -= normal * (2 * into);
        }
    }

    public static class LayerMask
    {
        static Dictionary<string, int> layers;

        /// <summary>Reads the project's layer names from ProjectSettings/Layers.txt ("index name" a line); -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            // A missing file or a line whose index is not a number throws here; Unity looks layer
            // names up in the project settings and gives -1 for an unknown name.
            layers ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt"))
                .Select(l => l.Trim().Split(' ', 2)).Where(p => p.Length == 2).ToDictionary(p => p[1], p => int.Parse(p[0]));
            return layers.TryGetValue(layerName, out var layer) ? layer : -1;
        }
    }
}
