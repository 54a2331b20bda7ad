using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using W1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>Starts scenes as the host does, after clearing the scripts' static state and pointing the
    /// saved preferences at a new file, and drives them with the host's commands.</summary>
    static class Play {
        static string prefs;

        public static void Start(string scene = "Game", Action<W1GlobalData> saved = null, bool touch = false) {
            foreach (var t in typeof(W1World).Assembly.GetTypes())
                if (t != typeof(Language))
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            PlayerPrefs.FilePath = prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            if (saved != null) {
                var d = new W1GlobalData();
                saved(d);
                d.Open("Config01");
            }
            Assert.True(Host.Start(scene, touch));
        }

        /// <summary>A game past the tutorial, started with PlayGame.</summary>
        public static void Run(Action<W1GlobalData> saved = null, bool touch = false) {
            Start("Game", d => { d.Tutorial = true; saved?.Invoke(d); }, touch);
            Do("click PlayGame");
        }

        public static string Do(params string[] commands) => string.Concat(commands.Select(Host.Do));
        public static void Wait(float s) => Engine.Run(s);
        public static string Show(string path) => Host.Show(path);
        public static GameObject Find(string path) => Host.Find(path);
        public static Vector3 Pos(string path) => Find(path).transform.position;
        public static Vector3 Player => Pos("Player(Clone)");
        public static W1World World => UnityEngine.Object.FindObjectOfType<W1World>();

        /// <summary>The record as the file holds it.</summary>
        public static W1GlobalData Saved() {
            PlayerPrefs.FilePath = prefs;
            var d = new W1GlobalData();
            d.Open("Config01");
            return d;
        }

        /// <summary>Steers the player to x, y with the keyboard axes, one axis at a time.</summary>
        public static void Steer(float x, float y) {
            foreach (var (axis, d) in new[] { ("Horizontal", x - Player.x), ("Vertical", y - Player.y) }) {
                Input.SetAxis(axis, Math.Sign(d));
                Wait(Math.Abs(d) / 10);
                Input.SetAxis(axis, 0);
            }
        }

        /// <summary>The nearest active obstacle ahead of the player.</summary>
        public static W1Obstacle Next() => Find("Obstacles pool").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf && t.position.z > Player.z + 12).OrderBy(t => t.position.z).First().GetComponent<W1Obstacle>();

        /// <summary>Flies at the next obstacle and shoots it down from about 25 ahead.</summary>
        public static W1Obstacle Kill() {
            var ob = Next();
            Steer(ob.transform.position.x, ob.transform.position.y);
            Wait((ob.transform.position.z - Player.z - 25) / 10);
            for (int i = 0; i < Math.Max(1, ob.MaxDamage); i++) {
                Do("key Jump");
                Wait(0.15f);
            }
            for (int i = 0; i < 40 && ob.gameObject.activeSelf; i++) Wait(0.05f);
            return ob;
        }

        /// <summary>Flies into the next obstacle, then waits for the game-over screen.</summary>
        public static void Crash() {
            var ob = Next();
            Steer(ob.transform.position.x, ob.transform.position.y);
            for (int i = 0; i < 600 && !W1World.GameOverUI.activeSelf; i++) Wait(0.05f);
            Assert.True(W1World.GameOverUI.activeSelf);
        }
    }
}
