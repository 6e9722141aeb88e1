// Stand-in for the Unity engine: objects, components and transforms, written from what src/ calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Engine.now + t));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            Copy(original.transform, map);
            // Fields that point inside the prefab are pointed at the copy's counterpart.
            foreach (var o in map.Values)
                for (var t = o.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var n)) f.SetValue(o, n);
            foreach (var t in map.Values.OfType<Transform>()) t.parent?.children.Add(t);
            var copy = (GameObject)map[original];
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        static void Copy(Transform t, Dictionary<Object, Object> map) {
            var g = (GameObject)t.gameObject.Clone();
            map[t.gameObject] = g;
            g.components = t.gameObject.components.Select(c => (Component)(map[c] = c.Clone())).ToList();
            Engine.objects.Add(g);
            foreach (var c in t.children) Copy(c, map);
        }

        internal virtual Object Clone() => (Object)MemberwiseClone();
        internal virtual void Kill() => destroyed = true;
    }

    public class GameObject : Object {
        public string name, tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new();
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal override void Kill() {
            destroyed = true;
            Engine.objects.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (var c in components) c.destroyed = true;
            foreach (var t in transform.children.ToList()) t.gameObject.Kill();
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Includes inactive children, which Unity's GetComponentsInChildren skips by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        internal override void Kill() {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    // Parents' rotation and scale are not applied: world position is the parent's plus the local one.
    public class Transform : Component {
        internal Transform parent;
        internal List<Transform> children = new();
        internal float angle;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public Quaternion localRotation { get => Quaternion.Z(angle); set => angle = value.angle; }
        public Quaternion rotation => localRotation;
        // Turning about z alone leaves the forward axis as it is.
        public Vector3 forward => new Vector3(0, 0, 1);

        public void SetParent(Transform p) {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);

        internal override Object Clone() {
            var t = (Transform)base.Clone();
            t.children = new();
            return t;
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, it = routine });
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }
}
