// Stand-in for Unity's 2D physics, plain: a dynamic, awake body with a CircleCollider2D falls under
// gravity and stops at enabled EdgeCollider2D segments; both objects' behaviours are told of the
// touch. Nothing else is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour {
        public PhysicsMaterial2D sharedMaterial;
        internal virtual bool OverlapPoint (Vector2 point) => false;
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        /// <summary>
        /// The radius is used as set, unlike Unity, which scales a circle collider's radius with
        /// its transform and applies its offset.
        /// </summary>
        internal override bool OverlapPoint (Vector2 point) => ((Vector2) transform.position - point).magnitude <= radius;
    }

    /// <summary>The points are local to its transform.</summary>
    public class EdgeCollider2D : Collider2D {
        public Vector2[] points = new Vector2[0];
    }

    public class Rigidbody2D : Component {
        internal bool awake = true;
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity;

        public void Sleep () {
            awake = false;
            velocity = Vector2.zero;
            angularVelocity = 0f;
        }

        public void WakeUp () {
            awake = true;
        }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public class Collision2D {
        /// <summary>The other object.</summary>
        public GameObject gameObject;
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2 (0f, -9.81f);
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)> ();

        /// <summary>Only as the scripts call it, with a zero direction: the collider under origin.</summary>
        public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders<Collider2D> ().FirstOrDefault (c => c.OverlapPoint (origin)) };

        private static IEnumerable<T> Colliders<T> () where T : Collider2D =>
            PlayerLoop.objects.SelectMany (o => o.components).OfType<T> ().Where (c => c.enabled).ToArray ();

        internal static void Step (float dt) {
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
            IEnumerable<EdgeCollider2D> edges = Colliders<EdgeCollider2D> ();
            foreach (CircleCollider2D circle in Colliders<CircleCollider2D> ()) {
                Rigidbody2D body = circle.GetComponent<Rigidbody2D> ();
                if (body == null || body.isKinematic || !body.awake) continue;
                body.velocity += gravity * dt;
                Vector2 centre = (Vector2) circle.transform.position + body.velocity * dt;
                foreach (EdgeCollider2D edge in edges) {
                    Vector2 origin = edge.transform.position;
                    for (int i = 1; i < edge.points.Length; i++) {
                        Vector2 a = origin + edge.points[i - 1];
                        Vector2 ab = edge.points[i] - edge.points[i - 1];
                        float t = Math.Clamp (Vector2.Dot (centre - a, ab) / Vector2.Dot (ab, ab), 0f, 1f);
                        Vector2 away = centre - (a + ab * t);
                        float distance = away.magnitude;
                        if (!(distance > 0f && distance < circle.radius)) continue;
                        // Pushed out of the segment, and the velocity into it removed.
                        Vector2 normal = away * (1f / distance);
                        centre += normal * (circle.radius - distance);
                        float into = Vector2.Dot (body.velocity, normal);
                        if (into < 0f) body.velocity -= normal * into;
                        touching.Add ((circle, edge));
                    }
                }
                circle.transform.position = new Vector3 (centre.x, centre.y, circle.transform.position.z);
            }
            foreach ((Collider2D body, Collider2D edge) in touching) {
                string message = contacts.Contains ((body, edge)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Tell (body.gameObject, message, edge.gameObject);
                Tell (edge.gameObject, message, body.gameObject);
            }
            // Pairs that stop touching are dropped without a message, unlike Unity, which sends
            // OnCollisionExit2D for them.
            contacts = touching;
        }

        private static void Tell (GameObject go, string message, GameObject other) {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour> ()) {
                PlayerLoop.Send (behaviour, message, new Collision2D { gameObject = other });
            }
        }
    }
}
