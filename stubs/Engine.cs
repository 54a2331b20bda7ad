// Stands in for the game engine's player loop: scene loading, the life-cycle messages, frames at 60 a
// second of simulated time with fixed steps, coroutines, visibility, destruction and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
    /// <summary>The host's side of the engine: it loads a scene built in code and runs frames.</summary>
    public static class Engine {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Routine> Routines = new List<Routine>();
        static readonly List<GameObject> Doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), (MethodInfo, bool)> Methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static bool building, endPhase;
        static int frame;
        static double fixedTime;

        class Routine {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int Kind, Frame;
            public double Until;
            public bool Dead;
        }

        public static List<GameObject> Roots => Objects.FindAll(o => o.transform.parent == null);

        /// <summary>Drops the current scene, runs build without waking anything, then wakes the new
        /// scene's objects in creation order.</summary>
        public static void LoadScene(Action build) {
            foreach (var go in Roots) Kill(go);
            Objects.Clear();
            Routines.Clear();
            Doomed.Clear();
            // Time.Reset returns timeScale to 1 and fixedDeltaTime to 0.02 on every scene load.
            // Unity does not reset either of them when a scene loads.
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            frame = 0;
            fixedTime = 0;
            building = true;
            try { build(); } finally { building = false; }
            foreach (var go in Objects.ToArray())
                if (go.activeInHierarchy)
                    for (int i = 0; i < go.Components.Count; i++) WakeComponent(go.Components[i]);
        }

        public static void Run(float seconds) {
            // Each frame is exactly 1/60 of a simulated second, so Run(1) runs 60 frames. Unity
            // measures real frame times instead.
            for (int n = (int) Math.Round(seconds * 60); n > 0; n--) Frame();
        }

        public static void Frame() {
            frame++;
            Input.BeginFrame();
            Time.Advance();
            float dt = Time.deltaTime;
            fixedTime += dt;
            while (fixedTime + 1e-7 >= Time.fixedDeltaTime) {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Time.time += dt;
            CallAll("Update");
            RunRoutines(false);
            Visibility();
            endPhase = true;
            RunRoutines(true);
            endPhase = false;
            foreach (var go in Doomed.ToArray()) Kill(go);
            Doomed.Clear();
        }

        /// <summary>Sends OnApplicationQuit; true when a script called Application.CancelQuit.</summary>
        public static bool Quit() {
            Application.Cancelled = false;
            foreach (var go in Objects.ToArray()) SendAll(go, "OnApplicationQuit");
            return Application.Cancelled;
        }

        internal static void Wake(GameObject go) {
            if (building || !go.activeInHierarchy) return;
            for (int i = 0; i < go.Components.Count && go.activeInHierarchy; i++) WakeComponent(go.Components[i]);
            foreach (var ch in go.transform.Children.ToArray()) Wake(ch.gameObject);
        }

        internal static void WakeComponent(Component c) {
            if (building || !(c is MonoBehaviour m) || !c.gameObject.activeInHierarchy) return;
            if (!m.Awoken) {
                m.Awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled && !m.Live && c.gameObject.activeInHierarchy) {
                m.Live = true;
                Send(m, "OnEnable");
            }
        }

        /// <summary>Turns off what was on under go: OnDisable, and its coroutines stop.</summary>
        internal static void Disable(GameObject go) {
            foreach (var c in go.Components.ToArray())
                if (c is MonoBehaviour m) {
                    StopRoutines(m);
                    if (m.Live) {
                        m.Live = false;
                        Send(m, "OnDisable");
                    }
                }
            foreach (var ch in go.transform.Children.ToArray())
                if (ch.gameObject.activeSelf) Disable(ch.gameObject);
        }

        internal static void Destroy(GameObject go) {
            if (!Doomed.Contains(go)) Doomed.Add(go);
        }

        static void Kill(GameObject go) {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Disable(go);
            // Destroyed scripts get OnDisable here but never OnDestroy. Unity sends OnDestroy to
            // them.
            MarkDestroyed(go.transform);
            go.transform.parent?.Children.Remove(go.transform);
        }

        static void MarkDestroyed(Transform t) {
            foreach (var c in t.gameObject.Components) c.destroyed = true;
            t.gameObject.destroyed = true;
            Objects.Remove(t.gameObject);
            foreach (var ch in t.Children) MarkDestroyed(ch);
        }

        /// <summary>Copies a hierarchy with its components' fields; references into the original
        /// hierarchy point at the copies. The copy wakes at once.</summary>
        internal static GameObject Copy(GameObject src, Vector3? pos = null, Quaternion? rot = null) {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            bool was = building;
            building = true;
            var go = Clone(src, null, map, pairs);
            go.name = src.name + "(Clone)";
            // Every instance field is copied, private and unserialized ones included; only
            // readonly fields are skipped. Unity's Instantiate copies serialized fields only.
            foreach (var (from, to) in pairs)
                for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var v = f.GetValue(from);
                        if (v is Object o && map.TryGetValue(o, out var m)) v = m;
                        if (!f.IsInitOnly) f.SetValue(to, v);
                    }
            if (pos.HasValue) {
                go.transform.position = pos.Value;
                go.transform.rotation = rot.Value;
            }
            building = was;
            Wake(go);
            return go;
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
            var st = src.transform;
            var go = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.Self = src.Self;
            var t = go.transform;
            if (parent != null) t.SetParent(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform r) {
                ((RectTransform) t).anchorMin = r.anchorMin;
                ((RectTransform) t).anchorMax = r.anchorMax;
            }
            map[src] = go;
            map[st] = t;
            foreach (var c in src.Components)
                if (c != st) {
                    var n = go.AddComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour) n).enabled = b.enabled;
                    map[c] = n;
                    pairs.Add((c, n));
                }
            foreach (var ch in st.Children) Clone(ch.gameObject, t, map, pairs);
            return go;
        }

        static void CallAll(string name) {
            foreach (var go in Objects.ToArray())
                for (int i = 0; i < go.Components.Count && go.activeInHierarchy; i++)
                    if (go.Components[i] is MonoBehaviour m && m.enabled && m.Live) {
                        if (!m.Started) {
                            m.Started = true;
                            Send(m, "Start");
                        }
                        if (m.enabled && go.activeInHierarchy) Send(m, name);
                    }
        }

        internal static void SendAll(GameObject go, string name, object arg = null) {
            for (int i = 0; i < go.Components.Count; i++)
                if (go.Components[i] is MonoBehaviour m) Send(m, name, arg);
        }

        /// <summary>Calls the most derived method of that name, private or hidden ones included,
        /// with arg when it takes one.</summary>
        internal static void Send(MonoBehaviour m, string name, object arg = null) {
            var type = m.GetType();
            if (!Methods.TryGetValue((type, name), out var found)) {
                MethodInfo mi = null;
                for (var t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == name && x.GetParameters().Length <= 1) mi = x;
                Methods[(type, name)] = found = (mi, mi != null && mi.GetParameters().Length == 1);
            }
            var (method, takesArg) = found;
            if (method == null) return;
            try {
                method.Invoke(m, takesArg ? new[] { arg } : null);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator body) {
            if (!m.gameObject.activeInHierarchy) return null;
            var r = new Routine { Owner = m, Body = body };
            Routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        internal static void StopRoutines(MonoBehaviour m) {
            foreach (var r in Routines)
                if (r.Owner == m) r.Dead = true;
            Routines.RemoveAll(r => r.Dead);
        }

        static void Step(Routine r) {
            bool more;
            try {
                more = r.Body.MoveNext();
            } catch (Exception e) {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more || r.Dead) {
                r.Dead = true;
                Routines.Remove(r);
                return;
            }
            switch (r.Body.Current) {
                case WaitForSeconds w: r.Kind = 1; r.Until = Time.time + w.Seconds; break;
                case WaitForEndOfFrame _: r.Kind = 2; r.Frame = endPhase ? frame + 1 : frame; break;
                default: r.Kind = 0; r.Frame = frame + 1; break;
            }
        }

        static void RunRoutines(bool end) {
            foreach (var r in Routines.ToArray()) {
                if (r.Dead) continue;
                bool ready = end ? r.Kind == 2 && r.Frame <= frame
                    : r.Kind == 0 ? r.Frame <= frame : r.Kind == 1 && Time.time + 1e-6 >= r.Until;
                if (ready) Step(r);
            }
        }

        /// <summary>A renderer that an enabled camera saw and that none sees now gets OnBecameInvisible.</summary>
        static void Visibility() {
            var frustums = new List<Plane[]>();
            foreach (var go in Objects)
                if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                    frustums.Add(GeometryUtility.CalculateFrustumPlanes(c));
            foreach (var go in Objects.ToArray()) {
                var r = go.GetComponent<MeshRenderer>();
                if (r == null) continue;
                if (!go.activeInHierarchy || !r.enabled) {
                    r.Seen = false;
                    continue;
                }
                bool seen = frustums.Exists(p => GeometryUtility.TestPlanesAABB(p, r.bounds));
                if (seen) r.Seen = true;
                else if (r.Seen) {
                    r.Seen = false;
                    SendAll(go, "OnBecameInvisible");
                }
            }
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        internal static double time;
        static float scale = 1, step = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float fixedDeltaTime { get => step; set => step = Math.Max(0.0001f, value); }

        internal static void Advance() {
            unscaledDeltaTime = 1 / 60f;
            realtimeSinceStartup += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * scale;
        }

        internal static void Reset() {
            scale = 1;
            step = 0.02f;
            time = 0;
            deltaTime = 0;
        }
    }

    public class WaitForSeconds {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// Only two languages exist here, so any culture other than Spanish reads as English. Unity's
    /// SystemLanguage has many values.
    /// </summary>
    public enum SystemLanguage { English, Spanish }

    public static class Application {
        internal static bool Cancelled;
        /// <summary>Spanish where the machine's UI culture is Spanish, else English.</summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? SystemLanguage.Spanish : SystemLanguage.English;
        public static void CancelQuit() { Cancelled = true; }
    }
}
