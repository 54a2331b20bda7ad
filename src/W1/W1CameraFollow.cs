/*
 * Moves the camera with one of three routines held in a delegate and run from FixedUpdate: a
 * smoothed chase that keeps to its current side of the target, a chase placed in the target's
 * local frame, or a rigid on-board view. SetTarget must come before SetMode or Relocate, because
 * they read Follow. A mode switch can instead animate the camera in Update on unscaled time while
 * game time is frozen. Shake adds a short random jitter and enables a displacement effect.
 */
using UnityEngine;
namespace W1 {
  public class W1CameraFollow : MonoBehaviour {
    delegate void CamMovement();
    const int FrontObjectPos=250;
    public Transform FrontObject;
    public float Height;
    public float Distance;
    public float Offset;
    public float FollowTime;
    public float AngleTime;
    public float ShakeAmount=0.05f;
    public float ShakeTime=0.1f;
    public float TransitionSpeed;
    /// <summary>
    /// Static, so other code can see whether a mode transition is running; Update clears it when
    /// the transition ends.
    /// </summary>
    public static bool InTransition;
    AnimatedDisplacement DamageEffect;
    Transform Trans;
    Transform Follow;
    float ShakeStep;
    CamMovement Move;
    float TransitionStep;
    Vector3 TransitionFrom, TransitionTo;
    float OriginalTimeScale;
    void Awake() {
      Trans=transform;
      DamageEffect=GetComponent<AnimatedDisplacement>();
      // Starts as a no-op so FixedUpdate has something to call before SetMode assigns a routine.
      Move=DoNothing;
    }
    void DoNothing(){
    }
    void FixedUpdate() {
      Move();
    }
    void Update(){
      if(InTransition){
        // Unscaled time because Transition sets timeScale to 0; with TransitionSpeed 2 the move
        // takes about half a second, ending once the step passes 1.
        TransitionStep+=Time.unscaledDeltaTime*TransitionSpeed;
        Trans.position=Vector3.Lerp(TransitionFrom,TransitionTo,TransitionStep);
        if(TransitionStep>1f){
          InTransition=false;
          Time.timeScale=OriginalTimeScale;
          Camera cam=GetComponent<Camera>();
          cam.clearFlags=CameraClearFlags.SolidColor;
        }
      }
    }
    void CamFollow(){
      Vector3 targetPosition=Follow.position;
      Vector3 camPosition=Trans.position;
      float yOffset;
      // The offset sign follows the side the camera is already on: a camera below the target
      // settles Height under it rather than crossing over.
      if(camPosition.y<targetPosition.y)
        yOffset=-Height;
      else
        yOffset=Height;
      float xOffset;
      if(camPosition.x<targetPosition.x)
        xOffset=-Offset;
      else
        xOffset=Offset;
      // While shaking, the camera snaps to the offset point plus random jitter of radius
      // ShakeAmount and counts ShakeStep down; this branch runs even after game over.
      if(ShakeStep>0){
        Trans.position=new Vector3(targetPosition.x+xOffset,targetPosition.y+yOffset,targetPosition.z-Distance)+Random.onUnitSphere*ShakeAmount;
        ShakeStep-=Time.unscaledDeltaTime;
        if(ShakeStep<=0)
          DamageEffect.enabled=false;
      } else {
        if(W1World.IsGameOver)
          return;
        float dt=Time.unscaledDeltaTime;
        // The Lerp factor is per step, e.g. FollowTime 5 with a 0.02 s step closes 10% of the
        // remaining gap; z is set directly, so depth never lags.
        float posT=dt*FollowTime;
        Quaternion lookAtRotation=Quaternion.LookRotation(targetPosition-camPosition);
        Trans.position=new Vector3(Mathf.Lerp(camPosition.x,targetPosition.x+xOffset,posT),
                                        Mathf.Lerp(camPosition.y,targetPosition.y+yOffset,posT),
                                        targetPosition.z-Distance);
        Trans.rotation=Quaternion.Slerp(Trans.rotation,lookAtRotation,dt*AngleTime);
      }
      // Keeps FrontObject 250 units ahead of the target along z.
      FrontObject.position=new Vector3(0,0,targetPosition.z+FrontObjectPos);
    }
    void CamSpace(){
      // The goal point is in the target's local frame (behind by Distance, above by Height, right
      // by Offset), so the camera turns with the target; smoothing uses scaled time.
      Vector3 desired=Follow.position+
                      Follow.forward*(-Distance)+
                      Follow.up*Height+
                      Follow.right*Offset;
      Vector3 curr=Trans.position;
      float dt=Time.deltaTime;
      float pos=dt*FollowTime;
      Quaternion lookAtRotation=Quaternion.LookRotation(desired-curr);
      Trans.position=Vector3.Lerp(curr,desired,pos);
      Trans.rotation=Quaternion.Slerp(Trans.rotation,lookAtRotation,dt*AngleTime);
    }
    void CamOnBoard(){
      Vector3 targetPosition=Follow.position;
      // On-board view copies the target's rotation and sits Offset above and 0.7 ahead on z, with
      // no smoothing.
      Trans.position=new Vector3(targetPosition.x,targetPosition.y+Offset,targetPosition.z+0.7f);
      Trans.rotation=Follow.rotation;
      FrontObject.position=new Vector3(0,0,targetPosition.z+FrontObjectPos);
    }
    public void SetTarget(Transform tr){
      Follow=tr;
    }
    public void Shake(){
      // Ignored while a shake is running or in on-board view, so shakes never stack.
      if(ShakeStep>0 || Move==CamOnBoard)
        return;
      ShakeStep=ShakeTime;
      DamageEffect.enabled=true;
    }
    public void Reset(){
      ShakeStep=0;
      DamageEffect.enabled=false;
    }
    public void Relocate(){
      Vector3 position=Follow.position;
      // Snaps without smoothing, always using positive Offset and Height.
      Trans.position=new Vector3(position.x+Offset,position.y+Height,Follow.position.z-Distance);
      Trans.rotation=Quaternion.identity;
    }
    public void SetMode(W1FollowMode mode){ SetMode((int)mode,false); }
    public void SetMode(int mode,bool trans){
      // Mode 1 is the chase view, 3 the local-frame view, and any other value the on-board view.
      switch(mode){
        case 1:Move=CamFollow;break;
        case 3:Move=CamSpace;break;
        default:Move=CamOnBoard;break;
      }
      if(trans)
        Transition();
      else
        Move();
    }
    void Transition(){
      TransitionFrom=Trans.position;
      OriginalTimeScale=Time.timeScale;
      // FixedUpdate does not run while timeScale is 0, so the new routine runs once here to find
      // the end point and then cannot fight Update's interpolation.
      Time.timeScale=0;
      Move();
      TransitionTo=Trans.position;
      TransitionStep=0;
      InTransition=true;
      Camera cam=GetComponent<Camera>();
      cam.clearFlags=CameraClearFlags.Nothing;
    }
  }
}
