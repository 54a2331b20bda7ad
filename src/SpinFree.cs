using UnityEngine;

/*
* This Script spins/rotates the object the script is attached to.
*/

public class SpinFree : MonoBehaviour
{
    [Tooltip("Spin: Yes or No")]
    public bool spin = false; //Should Spin?

    [Tooltip("Spin the parent object instead of the object this script is attached to")]
    public bool spinParent = false; //Should spin parent?

    public float speed = 10f; //Speed/Force of the Rotation.

    [HideInInspector]
    public bool clockwise = true; //If spinning, specify how rotation should occur (CW or CCW)

    [HideInInspector]
    public float direction = 1f;
    [HideInInspector]
    public float directionChangeSpeed = 2f; //Speed at which we accelerate/decelerate when rotation changes.

    void Update()
    {
        // direction ramps up to 1 at 2/directionChangeSpeed per second; at the default 2 that is 1
        // per second.
        if (direction < 1)
        {
            direction += Time.deltaTime / (directionChangeSpeed / 2f);
        } 

        if (spin)
        {
            if (clockwise)
            {
                // spinParent requires a parent; transform.parent is used without a check.
                if(spinParent) {
				    transform.parent.transform.Rotate(Vector3.up, speed * direction * Time.deltaTime);
                } else {
				    transform.Rotate(Vector3.up, speed * direction * Time.deltaTime);
                }
            }
            else if (spinParent)
            {
                transform.parent.transform.Rotate(-Vector3.up, speed * direction * Time.deltaTime);
            }
            else
            {
                transform.Rotate(-Vector3.up, speed * direction * Time.deltaTime);
            }
        }
    }
}
