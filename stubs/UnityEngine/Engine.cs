// Stand-in for the Unity engine: the frame loop, plain 2D physics and input from held keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    // The host's part that the scripts have no API for: the start program and the tests drive it.
    public static class Engine {
        public static readonly HashSet<KeyCode> held = new();
        public static readonly Dictionary<string, Action> scenes = new();
        public static bool quit;
        internal static HashSet<KeyCode> before = new();
        internal static List<GameObject> objects = new();
        internal static List<(Object obj, double due)> destroys = new();
        internal static List<Routine> routines = new();
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();
        internal static double now;
        internal static string scene = "", loading;

        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator it;
            public double due;
        }

        // Keeps a built object out of the scene, to be copied by Instantiate.
        public static GameObject Prefab(GameObject g) {
            foreach (var t in g.transform.Tree()) objects.Remove(t.gameObject);
            return g;
        }

        public static void Frame() {
            now += Time.deltaTime;
            // Only Start and Update are called; Unity also calls Awake and OnEnable, which never
            // run here.
            Each(b => !b.started, b => { b.started = true; Call(b, "Start"); });
            Physics();
            Each(b => b.started, b => Call(b, "Update"));
            foreach (var r in routines.ToList()) {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (now >= r.due - 1e-6 && routines.Remove(r)) Run(r);
            }
            foreach (var d in destroys.Where(d => now >= d.due - 1e-6).ToList()) {
                destroys.Remove(d);
                d.obj.Kill();
            }
            if (loading != null) {
                foreach (var o in objects.ToList()) o.Kill();
                scene = loading;
                loading = null;
                touching.Clear();
                scenes[scene]();
            }
            before = new(held);
        }

        internal static void Run(Routine r) {
            if (r.it.MoveNext()) {
                r.due = now + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
                routines.Add(r);
            }
        }

        static void Each(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act) {
            foreach (var b in objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy && when(b)) act(b);
        }

        static void Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, args);

        static void Physics() {
            var active = objects.Where(o => o.activeInHierarchy).ToList();
            var boxes = active.SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
            var body = boxes.ToDictionary(b => b, b => b.body);
            var ground = boxes.Where(b => !b.isTrigger && body[b] == null).ToList();
            foreach (var rb in active.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
                rb.Step(boxes.Where(b => !b.isTrigger && body[b] == rb), ground);

            var overlapping = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (var i = 0; i < boxes.Count; i++)
                for (var j = i + 1; j < boxes.Count; j++) {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.isTrigger != b.isTrigger && a.Overlaps(b) && (body[a] != null || body[b] != null) && body[a] != body[b]) overlapping.Add((a, b));
                }
            foreach (var p in overlapping) Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            // A pair whose collider was deactivated or destroyed is dropped without a message.
            foreach (var p in touching)
                if (!overlapping.Contains(p) && Alive(p.Item1) && Alive(p.Item2)) Send(p, "OnTriggerExit2D");
            touching = overlapping;
        }

        static bool Alive(Collider2D c) => !c.destroyed && c.gameObject.activeInHierarchy;

        static void Send((BoxCollider2D a, BoxCollider2D b) p, string message) {
            foreach (var s in p.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, message, p.b);
            foreach (var s in p.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, message, p.a);
        }
    }

    public static class Time {
        /// <summary>
        /// Fixed at 0.02 s for every frame, where Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { None, LeftArrow, RightArrow, UpArrow, DownArrow, Space, LeftControl, Q, E, Escape }

    public static class Input {
        static readonly Dictionary<string, (KeyCode minus, KeyCode plus)> axes = new() {
            ["Horizontal"] = (KeyCode.LeftArrow, KeyCode.RightArrow),
            ["Vertical"] = (KeyCode.DownArrow, KeyCode.UpArrow),
            ["Jump"] = (KeyCode.None, KeyCode.Space),
            ["Fire1"] = (KeyCode.None, KeyCode.LeftControl),
        };

        /// <summary>
        /// Returns the raw -1, 0 or 1 at once, without the smoothing that Unity's GetAxis applies
        /// to keys.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName) => (GetKey(axes[axisName].plus) ? 1 : 0) - (GetKey(axes[axisName].minus) ? 1 : 0);
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.before.Contains(key) && !GetKey(key);
        public static bool GetButtonDown(string buttonName) => GetKey(axes[buttonName].plus) && !Engine.before.Contains(axes[buttonName].plus);
    }

    public class Rigidbody2D : Component {
        public float mass = 1, gravityScale = 1, angularVelocity;
        public Vector2 velocity;
        Vector2 force;
        float torque;
        bool asleep;

        public float rotation { get => transform.angle; set => transform.angle = value; }

        public void AddForce(Vector2 f) => force = new Vector2(force.x + f.x, force.y + f.y);

        public void AddRelativeForce(Vector2 f) {
            var r = rotation / Mathf.Rad2Deg;
            AddForce(new Vector2(f.x * MathF.Cos(r) - f.y * MathF.Sin(r), f.x * MathF.Sin(r) + f.y * MathF.Cos(r)));
        }

        public void AddForceAtPosition(Vector2 f, Vector2 point) {
            AddForce(f);
            torque += (point.x - transform.position.x) * f.y - (point.y - transform.position.y) * f.x;
        }

        public void Sleep() => asleep = true;
        public bool IsSleeping() => asleep;
        public void WakeUp() => asleep = false;

        /// <summary>
        /// Only solid boxes without a body block a body, and they do it by undoing its whole step.
        /// Unity resolves contacts between bodies too and sends collision messages, which never
        /// happen here.
        /// </summary>
        internal void Step(IEnumerable<BoxCollider2D> own, List<BoxCollider2D> ground) {
            var dt = Time.deltaTime;
            if (!asleep) {
                velocity = new Vector2(velocity.x + force.x / mass * dt, velocity.y + (force.y / mass - 9.81f * gravityScale) * dt);
                // Torque is divided by mass, not by the moment of inertia as in Unity.
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
                var start = transform.position;
                transform.position = start + new Vector3(velocity.x, velocity.y, 0) * dt;
                rotation += angularVelocity * dt;
                // A move that ends inside solid ground is undone.
                if (own.Any(o => ground.Any(o.Overlaps))) {
                    transform.position = start;
                    velocity = new Vector2(0, 0);
                }
            }
            force = new Vector2(0, 0);
            torque = 0;
        }
    }

    public class Collider2D : Component {
        public Vector2 offset;
        public bool isTrigger;

        // The nearest body on this object or a parent.
        internal Rigidbody2D body {
            get {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
                return null;
            }
        }
    }

    // An axis-aligned box.
    public class BoxCollider2D : Collider2D {
        public Vector2 size;

        internal bool Overlaps(BoxCollider2D o) {
            Vector3 a = transform.position, b = o.transform.position;
            // Rotation and scale are ignored, where Unity turns and scales the box with its
            // transform.
            return MathF.Abs(a.x + offset.x - b.x - o.offset.x) < (size.x + o.size.x) / 2
                && MathF.Abs(a.y + offset.y - b.y - o.offset.y) < (size.y + o.size.y) / 2;
        }
    }
}
