// The host's commands: time, input, the scene's buttons, toggles, slider and pointer events, and
// `show`, which prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using W1;

namespace Example {
    public static class Host {
        /// <summary>The scene's buttons and where each sits: a shown button calls the W1UI method of its name.</summary>
        static readonly Dictionary<string, string> Buttons = new Dictionary<string, string> {
            ["PlayGame"] = "UI/Menu/PlayGame", ["Credits"] = "UI/Menu/Credits", ["Achievements"] = "UI/Menu/Achievements",
            ["Exit"] = "UI/Menu/Exit", ["Camera"] = "UI/Menu/Camera", ["InputMenu"] = "UI/Menu/Input",
            ["Pause"] = "UI/PlayMode/Pause", ["AlternativeFire"] = "UI/PlayMode/FireButton",
            ["SavePlayer"] = "UI/GameOver/SaveMeWindow/SavePlayer", ["CloseBestScore"] = "UI/BestScore/CloseBestScore",
            ["CloseCredits"] = "UI/Credits/CloseCredits", ["CloseAchievements"] = "UI/Achievements/CloseAchievements"
        };

        /// <summary>Loads a scene and shows its first frame; touch makes a device with a touch screen and an accelerometer.</summary>
        public static bool Start(string scene, bool touch) {
            Input.touchSupported = touch;
            SystemInfo.supportsAccelerometer = touch;
            Action build = scene == "Game" ? Scenes.Game : scene == "Intro" ? Scenes.Intro : scene == "Lab" ? (Action) Scenes.Lab : null;
            if (build == null) return false;
            Engine.LoadScene(build);
            Engine.Frame();
            return true;
        }

        /// <summary>A script that cancels the quit gets time to finish its work and end the program.</summary>
        public static void Quit() {
            if (Engine.Quit()) Engine.Run(10);
        }

        /// <summary>Runs one command and returns what it prints.</summary>
        public static string Do(string line) {
            var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            string Rest(int from, int skipEnd) => string.Join(" ", w, from, w.Length - from - skipEnd);
            try {
                switch (w[0]) {
                    case "wait": Engine.Run(Num(w[1])); return "";
                    case "key": Input.Press(w[1]); return "";
                    case "axis": Input.SetAxis(w[1], Num(w[2])); return "";
                    case "tilt": Input.acceleration = new Vector3(Num(w[1]), Num(w[2]), Num(w[3])); return "";
                    case "click":
                        var ui = UnityEngine.Object.FindObjectOfType<W1UI>();
                        if (!Buttons.TryGetValue(w[1], out var at) || ui == null) return "no button " + w[1] + "\n";
                        if (Find(at)?.activeInHierarchy != true) return w[1] + " is not shown\n";
                        typeof(W1UI).GetMethod(w[1]).Invoke(ui, null);
                        return "";
                    case "toggle": return With<Toggle>(Rest(1, 0), t => t.isOn = true);
                    case "slide": return With<Slider>(Rest(1, 1), s => s.value = Num(w[^1]));
                    case "drag": return With<IDragHandler>(Rest(1, 2), h => h.OnDrag(Pointer(w[^2], w[^1])));
                    case "release": return With<IEndDragHandler>(Rest(1, 0), h => h.OnEndDrag(Pointer("0", "0")));
                    case "tap": return With<IPointerDownHandler>(Rest(1, 0), h => h.OnPointerDown(Pointer("0", "0")));
                    case "show": return Show(Rest(1, 0));
                }
            } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
                return "usage: " + w[0] + " needs other arguments\n";
            } catch (Exception e) {
                // As the engine does, a script's exception is reported and the game goes on.
                return "exception: " + (e.InnerException ?? e).Message + "\n";
            }
            return "unknown command " + w[0] + "\n";
        }

        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static PointerEventData Pointer(string x, string y) => new PointerEventData { position = new Vector2(Num(x), Num(y)) };

        /// <summary>The object at a path of names from a root, inactive ones included.</summary>
        public static GameObject Find(string path) {
            int i = path.IndexOf('/');
            var rootName = i < 0 ? path : path.Substring(0, i);
            var root = Engine.Roots.Find(o => o.name == rootName);
            if (root == null || i < 0) return root;
            return root.transform.Find(path.Substring(i + 1))?.gameObject;
        }

        static string With<T>(string path, Action<T> act) {
            var go = Find(path);
            if (go == null) return "no object " + path + "\n";
            var c = go.GetComponent<T>();
            if (c == null) return "no " + typeof(T).Name + " on " + path + "\n";
            act(c);
            return "";
        }

        /// <summary>Each active object under path (all when empty): its path, position, and the text,
        /// colour, fill, value, light or last trigger that it carries, with its rotation and scale where set.</summary>
        public static string Show(string path) {
            var sb = new StringBuilder();
            if (path.Length == 0) {
                foreach (var r in Engine.Roots) Show(r, r.name, sb);
                return sb.ToString();
            }
            var go = Find(path);
            if (go == null) return "no object " + path + "\n";
            Show(go, path, sb);
            return sb.Length == 0 ? path + " is not active\n" : sb.ToString();
        }

        static void Show(GameObject go, string path, StringBuilder sb) {
            if (!go.activeInHierarchy) return;
            var tr = go.transform;
            sb.Append(path).Append(' ').Append(tr.position);
            if (Quaternion.Dot(tr.rotation, Quaternion.identity) < 0.99999f) sb.Append(" rot=").Append(tr.eulerAngles);
            if (tr.lossyScale != Vector3.one) sb.Append(" scale=").Append(tr.lossyScale);
            if (go.GetComponent<Text>() is Text t)
                sb.Append(" text=\"").Append(t.text.Replace("\r", "").Replace("\n", "\\n")).Append("\" color=").Append(t.color);
            if (go.GetComponent<Image>() is Image im)
                sb.Append(" color=").Append(im.color).Append(" fill=").Append(im.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            if (go.GetComponent<Slider>() is Slider s) sb.Append(" value=").Append(s.value.ToString(CultureInfo.InvariantCulture));
            if (go.GetComponent<Toggle>() is Toggle tg) sb.Append(tg.isOn ? " on" : " off");
            if (go.GetComponent<Light>() is Light l) sb.Append(l.enabled ? " light=on" : " light=off");
            if (go.GetComponent<Animator>() is Animator a && a.lastTrigger != null) sb.Append(" trigger=").Append(a.lastTrigger);
            if (go.transform is RectTransform rt && (Vector3) rt.anchorMin != (Vector3) rt.anchorMax)
                sb.Append(" anchors=").Append((Vector3) rt.anchorMin).Append('-').Append((Vector3) rt.anchorMax);
            sb.Append('\n');
            foreach (Transform ch in go.transform) Show(ch.gameObject, path + "/" + ch.name, sb);
        }
    }
}
