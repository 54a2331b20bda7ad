// Stands in for the game engine's UI, pointer events and audio mixer: plain state, nothing is drawn.
// Toggles and sliders call their listeners when their value changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Behaviour {
        public Color color = new Color(1, 1, 1, 1);
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : Behaviour {
        public float minValue, maxValue = 1;
        float current;
        public event Action<float> onValueChanged;
        public float value {
            get => current;
            set {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged?.Invoke(v);
            }
        }
    }

    public class ToggleGroup : Behaviour {
        internal readonly List<Toggle> Toggles = new List<Toggle>();
    }

    /// <summary>Turning one on turns the others of its group off.</summary>
    public class Toggle : Behaviour {
        bool on;
        ToggleGroup inGroup;
        public event Action<bool> onValueChanged;
        /// <summary>
        /// The toggle stays in any former group's list and a null group throws, while Unity takes
        /// it out of the old group and accepts null.
        /// </summary>
        public ToggleGroup group { get => inGroup; set { inGroup = value; value.Toggles.Add(this); } }
        public bool isOn {
            get => on;
            set {
                if (on == value) return;
                on = value;
                if (on && inGroup != null)
                    foreach (var t in inGroup.Toggles)
                        if (t != this) t.isOn = false;
                onValueChanged?.Invoke(on);
            }
        }
    }

    public class CanvasScaler : Behaviour {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true returned, while Unity returns false for a name that is not
        /// an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
