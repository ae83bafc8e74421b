// Stand-in for Unity's player loop: what the engine does to a scene and in each frame. The host
// (example/) calls Load with the code that builds the scene, then Frame or Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Time {
        internal static double clock;
        internal static double realtime;
        public static float timeScale = 1f;
        /// <summary>
        /// A constant here, unlike Unity, where Time.fixedDeltaTime can be set.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        /// <summary>Scaled, as deltaTime.</summary>
        public static float time => (float) clock;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Scaled time.</summary>
    public class WaitForSeconds {
        internal readonly float end;
        public WaitForSeconds (float seconds) { end = Time.time + seconds; }
    }

    public class WaitForSecondsRealtime {
        internal readonly double end;
        public WaitForSecondsRealtime (float seconds) { end = Time.realtime + seconds; }
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine (IEnumerator routine) {
            PlayerLoop.Resume (new PlayerLoop.Routine { owner = this, body = routine });
        }

        public void StartCoroutine (string methodName) {
            StartCoroutine ((IEnumerator) GetType ().GetMethod (methodName, PlayerLoop.anyInstance).Invoke (this, null));
        }
    }

    public static class PlayerLoop {
        public const float frameTime = Time.fixedDeltaTime;
        internal const BindingFlags anyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject> ();
        internal static readonly List<Object> destroyQueue = new List<Object> ();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
        private static readonly List<Routine> routines = new List<Routine> ();
        private static bool loading;
        private static int frame;
        private static double fixedTime;

        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        /// <summary>Creates every object and component, then awakes each in the order added.</summary>
        public static void Load (Action build) {
            objects.Clear ();
            destroyQueue.Clear ();
            behaviours.Clear ();
            routines.Clear ();
            Time.clock = Time.realtime = fixedTime = 0;
            Time.timeScale = 1f;
            Input.buttonDown = Input.buttonUp = false;
            loading = true;
            build ();
            loading = false;
            foreach (MonoBehaviour behaviour in behaviours.ToArray ()) Send (behaviour, "Awake");
        }

        internal static void Add (MonoBehaviour behaviour) {
            behaviours.Add (behaviour);
            if (!loading) Send (behaviour, "Awake");
        }

        public static void Run (float seconds) {
            for (int i = (int) Math.Round (seconds / frameTime); i > 0; i--) Frame ();
        }

        /// <summary>Start for the new behaviours, FixedUpdate and a physics step for each fixed
        /// step of scaled time passed, Update, coroutines, then what Destroy marked.</summary>
        public static void Frame () {
            frame++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.clock += Time.deltaTime;
            Time.realtime += frameTime;
            foreach (MonoBehaviour behaviour in Live ().Where (b => !b.started)) {
                behaviour.started = true;
                Send (behaviour, "Start");
            }
            for (; fixedTime + Time.fixedDeltaTime <= Time.clock + 1e-6; fixedTime += Time.fixedDeltaTime) {
                foreach (MonoBehaviour behaviour in Live ()) Send (behaviour, "FixedUpdate");
                Physics2D.Step (Time.fixedDeltaTime);
            }
            foreach (MonoBehaviour behaviour in Live ()) Send (behaviour, "Update");
            foreach (Routine routine in routines.ToArray ()) {
                if (routine.frame < frame && Done (routine.body.Current)) {
                    routines.Remove (routine);
                    Resume (routine);
                }
            }
            foreach (Object obj in destroyQueue) Remove (obj);
            destroyQueue.Clear ();
            behaviours.RemoveAll (b => !b);
            routines.RemoveAll (r => !r.owner);
            Input.buttonDown = Input.buttonUp = false;
        }

        private static MonoBehaviour[] Live () => behaviours.Where (b => b.enabled).ToArray ();

        /// <summary>
        /// Any other yielded value, a nested IEnumerator or WaitForEndOfFrame included, counts as
        /// done, so the routine just goes on next frame. Unity waits on such values.
        /// </summary>
        private static bool Done (object wait) => wait switch {
            WaitForSeconds w => Time.time >= w.end,
            WaitForSecondsRealtime w => Time.realtime >= w.end,
            _ => true
        };

        internal static void Resume (Routine routine) {
            if (!routine.owner || !routine.body.MoveNext ()) return;
            routine.frame = frame;
            routines.Add (routine);
        }

        private static void Remove (Object obj) {
            // No OnDisable or OnDestroy is sent here, unlike Unity, which calls OnDestroy on each
            // behaviour of a destroyed object.
            obj.destroyed = true;
            if (obj is not GameObject go) return;
            objects.Remove (go);
            go.transform.parent = null;
            foreach (Component component in go.components) component.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray ()) Remove (child.gameObject);
        }

        internal static void Send (MonoBehaviour behaviour, string message, params object[] args) {
            // An exception from the called method escapes and stops the frame here, unlike Unity,
            // which logs it and goes on with the next behaviour.
            behaviour.GetType ().GetMethod (message, anyInstance)?.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
