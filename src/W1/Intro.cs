/*
 * Plays the opening sequence. W1Intro spins the Earth and slides the camera between two poses,
 * slows both, and once the Earth's yaw passes 305 degrees parents the ship to itself and activates
 * it. W1IntroShipProgram then steps through timed phases by swapping its Action delegate and
 * retuning W1CameraFollow fields each frame. Meanwhile W1IntroShipGuide drives the ship along its
 * forward axis, and W1IntroShipOrbit, once enabled, turns the ship's up axis toward the Earth.
 */
using UnityEngine;
using System;
using System.Collections;


namespace W1 {

  public class W1Intro : MonoBehaviour {

    public Transform  Earth;
    public float      Longitude;
    public float      Speed;
    public Transform  Cam;
    public Vector3    Origin;
    public Vector3    Destiny;
    public Vector3    OrigRot;
    public Vector3    DestRot;
    public float      CamSpeed;
    public GameObject Ship;

    Transform         Trans;
    Transform         ShipTrans;
    W1CameraFollow    CamFollow;
    float             t;
    bool              done;


    /// <summary>
    /// Turns the Earth to its starting Longitude once and aims the camera follower at the ship
    /// before any motion starts.
    /// </summary>
    void  Awake() {
      Earth.Rotate(new Vector3(0f, Longitude, 0f));
      Trans    = transform;
      ShipTrans = Ship.transform;

      CamFollow = Cam.GetComponent<W1CameraFollow>();
      CamFollow.SetTarget(ShipTrans);
      CamFollow.SetMode(W1FollowMode.LookForward);
    }


    void  Update() {

      if (done) {
        return; 
      }

      // Speed is applied per frame, not scaled by deltaTime. t is left unclamped, but Vector3.Lerp
      // clamps it, so the camera stays at Destiny once t passes 1.
      Earth.Rotate(new Vector3(0f, Speed, 0f));
      Cam.rotation = Quaternion.Euler(Vector3.Lerp(OrigRot, DestRot, t));
      Cam.position = Vector3.Lerp(Origin, Destiny, t);

      t += Time.deltaTime * CamSpeed;

      // Past the halfway point, each factor shrinks by 0.1% per frame; for example, CamSpeed 1
      // falls to about 0.94 after 60 frames.
      if (t > 0.5) {
        CamSpeed *= 0.999f;
      
        float deg = Earth.eulerAngles.y;

        if (deg > 265f) {
          Speed  *= 0.999f;

          if (deg > 305f) {
            // Setting done stops this Update for good, leaving the Earth and camera where this
            // frame put them.
            ShipTrans.parent = Trans;
            Ship.SetActive(true);
            done             = true;
          }

        }
      }

    }

  }


  /// <summary>
  /// Overwrites the body's velocity every frame with forward times Velocity, so turning the
  /// transform redirects the motion.
  /// </summary>
  public class W1IntroShipGuide : MonoBehaviour {

    public float     Velocity;

    Transform        Trans;
    Rigidbody        Body;


    void  Awake() {
      Trans     = transform;
      Body      = GetComponent<Rigidbody>();
    }


    void  Update() {
      Body.velocity = Trans.forward * Velocity;
    }


  }


  public class W1IntroShipOrbit : MonoBehaviour {

    public Transform   earth;

    Transform          trans;


    void  Awake() {
      trans     = transform;
    }


    void  Update() {

      // dvec points from the ship to the Earth. A dot above 0.9998 means up is within about one
      // degree of it, so no turn is made.
      Vector3 dvec = (earth.position - trans.position).normalized;
      float   dot  = Vector3.Dot(trans.up, dvec);

      if (dot < 0.9998) {
        float  d0, d1;
        float  dt1 = Vector3.Dot(trans.right,   dvec);
        float  ad1 = Mathf.Abs(dt1);

        // An axis turns a quarter degree per frame only when its dot exceeds 0.0174 in magnitude,
        // which leaves a small dead zone around alignment.
        if (ad1 > 0.0174) {
          if (dt1 > 0f) {
            d1 = -0.25f;
          } else {
            d1 =  0.25f;
          }
        } else {
          d1 = 0f;
        }

        float  dt0 = Vector3.Dot(trans.forward, dvec);
        float  ad0 = Mathf.Abs(dt0);

        if (ad0 > 0.0174) {
          if (dt0 > 0f) {
            d0 =  0.25f;
          } else {
            d0 = -0.25f;
          }
        } else {
          d0 = 0f;
        }

        // Multiplying on the right applies the turn in local space: d0 about the ship's x axis, d1
        // about its z axis.
        Quaternion q = Quaternion.Euler(d0, 0f, d1);
        trans.rotation *= q;
      }
    } 

  }


  /// <summary>
  /// Action is the current phase and is called from Update. To pause, a phase sets Action to
  /// DoNothing and starts CoWait, which later calls WaitResume. The order is Scale, 4 s wait,
  /// Orbit, FollowOrbit, GetNear, CloseUp, 32 s wait, LeaveOrbit.
  /// </summary>
  public class W1IntroShipProgram: MonoBehaviour {
    delegate void Step();

    public Camera             MainCam;
    public GameObject         Wormhole;

    Transform                 Trans;
    Step                      Action;
    Step                      WaitResume;

    W1IntroShipGuide          Guide;
    W1IntroShipOrbit          ShipOrbit;
    W1CameraFollow            FollowCam;
    float                     ShipScale;
    float                     t;
    float                     tMultiply;


    void  Awake() {
      Action = Scale;
      Trans  = transform;

      ShipScale = 0.1f;
      Guide     = GetComponent<W1IntroShipGuide>();
      ShipOrbit = GetComponent<W1IntroShipOrbit>();
      FollowCam = MainCam.GetComponent<W1CameraFollow>();
      FollowCam.enabled = true;
    }


    void  Update() {
      Action();
    }
    
    
    void  Scale() {
      // Each value lerps from its own stored current value, so the change eases out. t grows by 2
      // per second, so this phase ends in about half a second.
      float mag = Mathf.Lerp(FollowCam.FollowTime,          .1f, t);
      float rot = Mathf.Lerp(FollowCam.AngleTime,     .1f     , t);
      float scl = Mathf.Lerp(ShipScale,                    1f, t);
      Trans.localScale = new Vector3(scl, scl, scl);

      if (scl == 1f) {
        t        = 0f;
        Action   = DoNothing;
        WaitResume = Orbit;

        Guide.Velocity = 5f;
        StartCoroutine(CoWait(4f));

      } else {
        t               += Time.deltaTime * 2f;
        FollowCam.FollowTime = mag;
        FollowCam.AngleTime  = rot;
        ShipScale        = scl;
      }
    }


    void  Orbit() {
      ShipOrbit.enabled  = true;
      // Distance is taken as the current z gap between the ship and the camera, so GetNear eases
      // from the present layout. Orbit itself runs for only one frame.
      FollowCam.Distance = Trans.position.z - FollowCam.transform.position.z;
      Action             = FollowOrbit;
    }


    void  FollowOrbit() {
      float mag = Mathf.Lerp(FollowCam.FollowTime,          .1f, t);
      float rot = Mathf.Lerp(FollowCam.AngleTime,     5f     , t);

      if (t >= 1f) {
        t                  = 0f;
        tMultiply          = 400f;
        Action             = GetNear;

      } else {
        t               += Time.deltaTime * 2f;
        FollowCam.FollowTime = mag;
        FollowCam.AngleTime  = rot;
      }
    }


    void  GetNear() {
      float dx = Mathf.Lerp(FollowCam.Distance,      6f     , t);
      float dy = Mathf.Lerp(FollowCam.Height,        1f     , t);
      float mag = Mathf.Lerp(FollowCam.FollowTime,          .1f, t);

      if (t >= 1f) {
        FollowCam.SetMode(W1FollowMode.LookForward);
        t                  = 0f;
        tMultiply          = 1000f;
        Action             = CloseUp;

      } else {
        // tMultiply starts at 400 and moves dt/2 of the way toward 1 each frame. At 60 fps the
        // first step adds only about 0.00004 to t, and t speeds up as the divisor shrinks.
        tMultiply = Mathf.Lerp(tMultiply, 1f, Time.deltaTime / 2f);
        t               += Time.deltaTime / tMultiply;
        FollowCam.Height     = dy;
        FollowCam.Distance   = dx;
        FollowCam.FollowTime = mag;
      }
    }


    void  CloseUp() {
      // Works like GetNear but with the divisor starting at 1000, easing FollowTime toward 3 and
      // AngleTime toward 0.1.
      float mag = Mathf.Lerp(FollowCam.FollowTime,     3f     , t);
      float rot = Mathf.Lerp(FollowCam.AngleTime,      .1f     , t);

      if (t >= 1f) {
        WaitResume = LeaveOrbit;
        Action     = DoNothing;
        StartCoroutine(CoWait(32f));

      } else {
        tMultiply = Mathf.Lerp(tMultiply, 1f, Time.deltaTime / 2f);
        t               += Time.deltaTime / tMultiply;
        FollowCam.FollowTime = mag;
        FollowCam.AngleTime  = rot; 
      }
    }

    
    void  LeaveOrbit() {
      // Action stays DoNothing, so the sequence ends here with the guide still pushing the ship
      // forward.
      ShipOrbit.enabled = false;
      Wormhole.SetActive(true);
    }


    void  DoNothing() {
    }

    
    /// <summary>
    /// WaitResume is read when the delay ends, so a reassignment made during the wait changes which
    /// phase runs.
    /// </summary>
    IEnumerator CoWait(float s) {
      yield return new WaitForSeconds(s);
      WaitResume();
    }

  }

}
