using UnityEngine;

/// <summary>
/// The camera's damage effect, switched on while the camera shakes. It draws a displacement on
/// screen, which no renderer here shows, so it has nothing to do.
/// </summary>
public class AnimatedDisplacement : MonoBehaviour {
    }
