// Stands in for the game engine's cameras, renderers, lights, animators, particles and audio. Nothing is
// drawn or played: they keep plain state, and cameras and renderers give what visibility needs.
using System;

namespace UnityEngine {
    public enum CameraClearFlags { SolidColor, Nothing }

    public class Camera : Behaviour {
        internal const float Near = 0.3f, Far = 1000;
        public float fieldOfView = 60;
        public CameraClearFlags clearFlags;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main {
            get {
                foreach (var go in Engine.Objects)
                    if (go.activeInHierarchy && go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public static class Screen {
        /// <summary>
        /// The screen is a fixed 1280 by 720 whatever the host, while Unity reports the real window
        /// size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Renderer : Component {
        internal bool Seen;
        public bool enabled = true;
        /// <summary>A unit cube at the object's position, scaled as the object is.</summary>
        public Bounds bounds {
            // The mesh plays no part, unlike Unity, where a renderer's bounds enclose its mesh.
            get {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public static class GeometryUtility {
        /// <summary>Left, right, bottom, top, near and far, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera cam) {
            var t = cam.transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            double v = cam.fieldOfView * Math.PI / 360, h = Math.Atan(Math.Tan(v) * Screen.width / Screen.height);
            float sv = (float) Math.Sin(v), cv = (float) Math.Cos(v), sh = (float) Math.Sin(h), ch = (float) Math.Cos(h);
            return new[] {
                new Plane(r * ch + f * sh, p), new Plane(-r * ch + f * sh, p),
                new Plane(u * cv + f * sv, p), new Plane(-u * cv + f * sv, p),
                new Plane(f, p + f * Camera.Near), new Plane(-f, p + f * Camera.Far)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds b) {
            foreach (var pl in planes) {
                var n = pl.normal;
                var far = b.center + new Vector3(n.x >= 0 ? b.extents.x : -b.extents.x, n.y >= 0 ? b.extents.y : -b.extents.y, n.z >= 0 ? b.extents.z : -b.extents.z);
                if (Vector3.Dot(n, far) + pl.distance < 0) return false;
            }
            return true;
        }
    }

    public class Light : Behaviour { }

    public class Animator : Behaviour {
        /// <summary>The last trigger set, for the host to show.</summary>
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class ParticleSystem : Component {
        float duration = 1;
        public MainModule main => new MainModule(this);

        public struct MainModule {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public float duration { get => system.duration; set => system.duration = value; }
        }
    }

    public class AudioClip : Object {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float) lengthSamples / frequency };
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip has played out.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
