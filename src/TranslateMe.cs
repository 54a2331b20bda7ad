/*
 * On Awake, fills the attached Text with the localized string for StringId.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateMe : MonoBehaviour {
    public int StringId;

    void Awake() {
        var t = GetComponent<Text>();
        t.text = Language.Text(StringId);
        }
    }
