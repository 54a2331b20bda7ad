// Stands in for the game engine's input, device information, saved preferences and resources. Input is
// state that the host sets; a key or button is down for one frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public enum KeyCode { Escape }

    public static class Input {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 acceleration { get; set; }
        public static bool touchSupported { get; set; }

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>The key or button is down during the next frame.</summary>
        public static void Press(string name) { pressed.Add(name); }

        internal static void BeginFrame() {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset() {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public static class SystemInfo {
        public static bool supportsAccelerometer { get; set; }
    }

    /// <summary>Kept in memory; Save writes them to a file that is read back on first use.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> values;
        static string file = "PlayerPrefs.txt";

        /// <summary>Naming another file drops what is in memory, so the next use reads that file.</summary>
        public static string FilePath { get => file; set { file = value; values = null; } }

        static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (var line in File.ReadAllLines(file)) {
                            int i = line.IndexOf('\t');
                            if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save() { File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value)); }
    }

    public class TextAsset : Object {
        public byte[] bytes { get; internal set; }
    }

    public static class Resources {
        /// <summary>Reads Resources/PATH.txt beside the program.</summary>
        public static Object Load(string path) {
            var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(f) ? new TextAsset { name = path, bytes = File.ReadAllBytes(f) } : null;
        }
    }
}
