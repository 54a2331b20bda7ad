using UnityEngine;
namespace W1 {
  public class W1FixedLink : MonoBehaviour {
    public Transform Center;
    public Vector3 Distance;
    Transform Trans;
    void Awake(){
      Trans=transform;
    }
    /// <summary>
    /// TransformPoint is used only for the offset, and Center's position is written back
    /// unchanged.
    /// </summary>
    void Update(){
      Vector3 temp=Center.position;
      Trans.position=Center.TransformPoint(Distance);
      Center.position=temp;
    }
  }
}
