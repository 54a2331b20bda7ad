// Stands in for the game engine's objects: GameObject, components, the transform hierarchy and the
// script base classes, with copying (Instantiate) and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be copied here: any other Object fails the cast with an
        /// InvalidCastException, whereas Unity also clones a component, with its whole object, and
        /// returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T) (Object) Engine.Copy((GameObject) (Object) original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var go = Engine.Copy((GameObject) (Object) original, position, rotation);
            return (T) (Object) go;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.Destroy((GameObject) o);

        public static T FindObjectOfType<T>() where T : Object {
            foreach (var go in Engine.Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.Components)
                        if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
            return null;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Self = true;
        /// <summary>
        /// Any string is accepted, unlike Unity, where setting a tag that is not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        /// <summary>Listing RectTransform among the types makes this a UI object.</summary>
        public GameObject(string name, params Type[] types) {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Components.Add(transform);
            Engine.Objects.Add(this);
            foreach (var t in types)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf => Self;
        public bool activeInHierarchy => Self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (Self == value) return;
            bool was = activeInHierarchy;
            Self = value;
            if (was) Engine.Disable(this);
            else Engine.Wake(this);
        }

        public Component AddComponent(Type t) {
            var c = (Component) Activator.CreateInstance(t, true);
            c.gameObject = this;
            Components.Add(c);
            if (activeInHierarchy) Engine.WakeComponent(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public T GetComponent<T>() {
            foreach (var c in Components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>() {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() {
            var list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list) {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.Components)
                if (c is T x) list.Add(x);
            foreach (var ch in t.Children) Collect(ch, list);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component, IEnumerable {
        Transform above;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => above; set => SetParent(value); }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p) {
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            above?.Children.Remove(this);
            above = p;
            p?.Children.Add(this);
            position = pos;
            rotation = rot;
            localScale = p == null ? sc : Div(sc, p.lossyScale);
        }

        public Vector3 position {
            get => above == null ? localPosition : above.TransformPoint(localPosition);
            set => localPosition = above == null ? value : above.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => above == null ? localRotation : above.rotation * localRotation;
            set => localRotation = above == null ? value : Quaternion.Inverse(above.rotation) * value;
        }

        public Vector3 lossyScale => above == null ? localScale : Vector3.Scale(above.lossyScale, localScale);
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();

        /// <summary>Finds a descendant by a path of names, inactive ones included.</summary>
        public Transform Find(string path) {
            var t = this;
            foreach (var part in path.Split('/')) {
                t = t.Children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }

    public class Behaviour : Component {
        bool on = true;
        public bool enabled {
            get => on;
            set {
                if (on == value) return;
                on = value;
                if (!(this is MonoBehaviour m)) return;
                if (value) Engine.WakeComponent(m);
                else if (m.Live) {
                    m.Live = false;
                    Engine.Send(m, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool Awoken, Started, Live;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() => Engine.StopRoutines(this);
    }

    public class ScriptableObject : Object {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
        /// and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class Coroutine { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
    /// <summary>
    /// The text is dropped, as are the bounds given to RangeAttribute, while Unity's attributes
    /// keep them in public fields.
    /// </summary>
    public class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
