/*
 * Stores stick axis values in Horz and Vert, and a fire flag that reading Fired clears.
 */
using UnityEngine;

public class AlternativeInput : MonoBehaviour {
    internal float Horz;
    internal float Vert;

    bool fired;

    internal virtual void Calibrate() {
        }

    internal bool Fired { get { var res = fired; fired = false; return res; } }
    public void Fire() { fired = true; }
    }
