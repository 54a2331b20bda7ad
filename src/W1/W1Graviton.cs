/*
 * Physics body that registers with W1UniversalGravity while enabled and unregisters when disabled;
 * non-wormhole bodies get their initial linear and angular velocity each time they are enabled.
 */
using UnityEngine;
namespace W1 {
  public class W1Graviton : MonoBehaviour {
    public W1GravitonType Type;
    public float Radius;
    public float Density=1;
    public float Volume;
    public float Mass;
    public bool Motor;
    public bool ApplyForce=true;
    public float Velocity;
    public Vector3 InitialDirection;
    public Vector3 InitailAngularVel;
    internal Transform Trans;
    internal Rigidbody Body;
    internal float sqrRadius;
    internal Vector3 PrevousVel;
    void Awake () {
      Trans=transform;
      Body=GetComponent<Rigidbody>();
      // Squared radius is cached once, so later changes to Radius are not reflected.
      sqrRadius=Radius*Radius;
    }
    void OnEnable(){
      W1UniversalGravity.Register(this);
      if(Type==W1GravitonType.Wormhole)
        return;
      Body.velocity=InitialDirection;
      Body.angularVelocity=InitailAngularVel;
    }
    void OnDisable(){
      W1UniversalGravity.UnRegister(this);
    }
  }
}
