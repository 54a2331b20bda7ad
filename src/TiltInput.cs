/*
 * Reads device tilt into Horz and Vert, scaled by Multiplier and clamped to -1..1. Calibrate moves
 * only the vertical zero point.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiltInput : AlternativeInput {
    public int Multiplier;

    Vector3 origin;

    internal override void Calibrate() {
        origin = Input.acceleration;
        }

    void Update() {
      Horz = Mathf.Clamp(Input.acceleration.x * Multiplier, -1, 1);
      Vert = Mathf.Clamp((Input.acceleration.y - origin.y) * Multiplier, -1, 1);
        }
    }
