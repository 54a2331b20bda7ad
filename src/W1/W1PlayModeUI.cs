/*
 * Finds the AlternativeInput component on the child at path DrivePad/DriveStick.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Behaviors;

namespace W1 {

  public class W1PlayModeUI : MonoBehaviour {

    AlternativeInput  GetDriveStick() {
      return transform.Find("DrivePad/DriveStick").GetComponent<AlternativeInput>();
    }

  }

}
