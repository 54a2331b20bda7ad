/*
 * Loops a UI element's anchors from StartPoint to EndPoint on unscaled time, keeping a one-unit
 * span and jumping back to the start once progress passes 1, so it keeps scrolling while the game
 * is paused.
 */
using UnityEngine;
namespace W1 {
  public class W1UIScroller : MonoBehaviour {
    public float StartPoint;
    public float EndPoint;
    public float Speed;
    RectTransform rTrans;
    float time;
    void Awake(){
      rTrans=GetComponent<RectTransform>();
      rTrans.anchorMin=new Vector3(0,StartPoint,0);
      rTrans.anchorMax=new Vector3(0,StartPoint+1,0);
    }
    void Update () {
      float dt=Time.unscaledDeltaTime;
      float patCenter=Mathf.Lerp(StartPoint,EndPoint,time); 
      rTrans.anchorMin=new Vector3(0,patCenter,0);
      rTrans.anchorMax=new Vector3(0,patCenter+1,0);
      time+=dt*Speed;
      if(time>1)
        time=0;
    }
  }
}
