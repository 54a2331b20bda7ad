/*
 * Launches the body at Vel on Awake and enables its W1Graviton from the 17th physics step onward.
 */
using UnityEngine;

namespace W1 {
  public class shoot : MonoBehaviour {
    
    public Vector3 Vel;

    int ct = 0;

    void Awake() {
      Rigidbody rb = GetComponent<Rigidbody>();
      rb.velocity = Vel;
    }


    void FixedUpdate() {
      ct++;
      if (ct > 16) {
        W1Graviton gr = GetComponent<W1Graviton>();
        gr.enabled = true;
      }
    }


  }

}
