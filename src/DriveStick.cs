/*
 * Acts as an on-screen joystick. Dragging moves the knob within a circle of ScaledRange pixels
 * around its start, and Horz and Vert take the offset as a value in -1..1. After a drag ends or
 * the object is disabled, Update eases the knob back to the start and lowers the axes with it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DriveStick : AlternativeInput, IDragHandler, IEndDragHandler {
    public int Range;

    Transform Trans;
    Vector3 StartPos;
    bool Idle;
    float Scale;
    float ScaledRange;

    /// <summary>
    /// Range is in canvas reference units, and Scale turns it into screen pixels: a Range of 100 on
    /// a 1080-wide screen with a 540 reference width gives 200.
    /// </summary>
    void Awake() {
        var s = Object.FindObjectOfType<CanvasScaler>();
        Scale = Screen.width / s.referenceResolution.x;
        ScaledRange = Range * Scale;
        Trans = transform;
        StartPos = Trans.position;
        }

    void OnDisable() {
        Idle = true;
        }

    void Update() {
        if (Idle) {
            var p = Trans.position - StartPos;
            var x = p.x;
            var y = p.y;
            float da;

            // Each frame the offset halves, so y=40 goes to 20 and then 10; once it is within 1
            // pixel it snaps to zero and Idle ends.
            if (Mathf.Abs(y) > 1) {
                da = y * 0.5f;
                    Vert = Mathf.Clamp(da, -ScaledRange, ScaledRange) / ScaledRange;
                    }
            else {
                da = 0;
                Vert = 0;
                }

            float dp;
            if (Mathf.Abs(x) > 1) {
                dp = x * 0.5f;
                Horz = Mathf.Clamp(dp, -ScaledRange, ScaledRange) / ScaledRange;
                }
            else {
                dp = 0;
                Horz = 0;
                }

            Trans.position = new Vector3(StartPos.x + dp, StartPos.y + da);

            if (Horz == 0  &&  Vert == 0)
                Idle = false;
            }
        }

    public void OnDrag(PointerEventData delta) {
        // The knob follows the pointer but stays within ScaledRange of the start, so both axes
        // stay within -1..1.
        Trans.position = StartPos + Vector3.ClampMagnitude(new Vector3(delta.position.x - StartPos.x, delta.position.y - StartPos.y, 0), ScaledRange);
        Horz = (Trans.position.x - StartPos.x) / ScaledRange;
        Vert = (Trans.position.y - StartPos.y) / ScaledRange;
        Idle = false;
        }

    public void OnEndDrag(PointerEventData data) {
        Idle = true;
        }
    }
