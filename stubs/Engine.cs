// Stand-in for the Unity engine (UnityEngine), which is not installed here: just the objects,
// components, maths and renderers that the scripts in src/ call, each computing what it stands
// for. Nothing is drawn. The player loop is in PlayerLoop.cs and the physics in Physics2D.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public record struct Vector2 (float x, float y) {
        public static Vector2 zero => default;
        public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
        public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
        public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
        public static float Dot (Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public float magnitude => MathF.Sqrt (Dot (this, this));
        public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
        public override string ToString () => $"({x:0.00}, {y:0.00})";
    }

    public record struct Vector3 (float x, float y, float z) {
        public static Vector3 zero => default;
        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public record struct Color (float r, float g, float b, float a);

    public static class Mathf {
        public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f);
    }

    public static class Debug {
        // Pauses the Editor in Unity; there is no Editor here.
        public static void Break () { }
    }

    public class RangeAttribute : Attribute {
        // Only limits the Inspector's slider in Unity.
        public RangeAttribute (float min, float max) { }
    }

    [AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public readonly Type type;
        public RequireComponent (Type type) { this.type = type; }
    }

    public class Object {
        public string name;
        internal bool destroyed;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy (Object obj) {
            PlayerLoop.destroyQueue.Add (obj);
        }

        /// <summary>False for null and for a destroyed object.</summary>
        public static implicit operator bool (Object obj) => obj is not null && !obj.destroyed;
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component> ();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform { get; }

        public GameObject (string name) {
            this.name = name;
            transform = AddComponent<Transform> ();
            PlayerLoop.objects.Add (this);
        }

        public void SetActive (bool value) {
            // This stub only records the flag: an inactive object keeps getting Start, Update and
            // physics, and its children stay active. Unity stops all of these for the object and
            // its children.
            activeSelf = value;
        }

        /// <summary>Adds the components that T requires first; a MonoBehaviour is awoken here,
        /// except while a scene loads.</summary>
        public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));

        private Component AddComponent (Type type) {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent> ()) {
                if (!components.Any (required.type.IsInstanceOfType)) AddComponent (required.type);
            }
            Component component = (Component) Activator.CreateInstance (type);
            component.gameObject = this;
            components.Add (component);
            if (component is MonoBehaviour behaviour) PlayerLoop.Add (behaviour);
            return component;
        }

        public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

        public T[] GetComponents<T> () where T : Component => components.OfType<T> ().ToArray ();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

        public T GetComponentInParent<T> () where T : Component {
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.GetComponent<T> ();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// This searches inactive objects too, unlike Unity, whose parameterless
        /// GetComponentInChildren skips components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T> () where T : Component =>
            GetComponent<T> () ?? transform.children.Select (c => c.GetComponentInChildren<T> ()).FirstOrDefault (c => c != null);
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class Transform : Component {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform> ();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3 (1f, 1f, 1f);

        /// <summary>World position: the parent's plus the local one.</summary>
        public Vector3 position {
            // The parent's scale is ignored here and there is no rotation, unlike Unity, where a
            // child's world position is scaled and rotated by its parents.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent {
            get => _parent;
            set {
                Vector3 world = position;
                _parent?.children.Remove (this);
                _parent = value;
                _parent?.children.Add (this);
                position = world;
            }
        }

        public int childCount => children.Count;
    }

    public static class Screen {
        public static int width;
        public static int height;
    }

    /// <summary>Orthographic only, looking down the z axis.</summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        /// <summary>
        /// Takes the first object with any Camera and checks no tag, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => PlayerLoop.objects.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);

        private float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint (Vector3 point) {
            Vector3 centre = transform.position;
            return new Vector3 (centre.x + (point.x * 2f / Screen.width - 1f) * halfWidth,
                centre.y + (point.y * 2f / Screen.height - 1f) * orthographicSize, centre.z + point.z);
        }

        internal bool Sees (Vector3 point) =>
            Math.Abs (point.x - transform.position.x) <= halfWidth && Math.Abs (point.y - transform.position.y) <= orthographicSize;
    }

    public static class Input {
        /// <summary>The host sets these; the button flags last one frame.</summary>
        public static Vector3 mousePosition;
        public static bool buttonDown;
        public static bool buttonUp;

        public static bool GetMouseButtonDown (int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp (int button) => button == 0 && buttonUp;
    }

    public class Renderer : Component {
        public string sortingLayerName = "Default";
        /// <summary>True while its position lies in the main camera's view.</summary>
        public bool isVisible => Camera.main.Sees (transform.position);
    }

    public record struct Bounds (Vector3 size);

    /// <summary>A blank sprite: only its size.</summary>
    public class Sprite : Object {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer {
        private Vector3[] positions = new Vector3[0];
        public Color startColor;
        public Color endColor;
        public float startWidth;
        public float endWidth;
        public Material material;
        public bool useWorldSpace = true;

        public int numPositions {
            get => positions.Length;
            set => Array.Resize (ref positions, value);
        }

        public void SetPosition (int index, Vector3 position) {
            positions[index] = position;
        }
    }

    public class Shader : Object {
        /// <summary>
        /// Always gives a new shader of that name, unlike Unity, which gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find (string name) => new Shader { name = name };
    }

    public class Material : Object {
        public Shader shader;
        public Material (Shader shader) { this.shader = shader; }
    }
}
