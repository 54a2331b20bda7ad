/*
 * Restarts an Image's fill at zero on each enable and adds deltaTime / FillTime per frame, so it
 * fills in FillTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace W1 {
  public class W1TimeSlider : MonoBehaviour {

    public float      FillTime;

    Image             Fill;
    

    void  Awake() {
      Fill = GetComponent<Image>();
    }


    void  OnEnable() {
      Fill.fillAmount = 0f;
    }


    void Update() {
      Fill.fillAmount += Time.deltaTime / FillTime;
    }

  }


}
