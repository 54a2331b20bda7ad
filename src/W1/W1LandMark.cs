/*
 * Shows a text label, plays Reset or Flash animator triggers, and deactivates itself once the
 * player is more than 30 units past it along z.
 */
using UnityEngine;
using UnityEngine.UI;


namespace W1 {

  public class W1LandMark : MonoBehaviour {

    Transform    Trans;
    Text         Text;
    Animator     Anim;


    void  Awake() {
      Trans = transform;
      Text  = GetComponentInChildren<Text>();
      Anim  = GetComponent<Animator>();
    }


    public void  SetText(string text) {
      Text.text = text;
    }


    public void  Reset() {
      Anim.SetTrigger("Reset");
    }


    public void  Flash() {
      Anim.SetTrigger("Flash");
    }


    void  Update() {
      if (W1World.PlayerTrans.position.z - 30f > Trans.position.z) {
        gameObject.SetActive(false);
      }
    }

  }

}
