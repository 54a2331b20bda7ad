/*
 * Steers a pooled enemy toward the player and fires at it. Each frame it casts a ray of up to 50
 * units from a point 1.2 units ahead along -z toward the player. Only a clear line of sight lets
 * it move and shoot. The resulting heading goes into Graviton.InitialDirection, which Place copies
 * into the body's velocity for motor gravitons.
 */
using UnityEngine;

namespace W1 {
  public class W1Enemy : W1Obstacle {
    public  static PoolManager  AntiBullets;
    public  static float        ActionRadius;
    /// <summary>
    /// Shared by all enemies and copied from W1World only while still null.
    /// </summary>
    private static Transform    PlayerTrans;

    public  float               Speed        = 10f;
    public  float               MoveSpeed    = 10f;
    public  float               ShootInterval = 0.25f;

    private float               LastShot;


    public new void Awake() {
      base.Awake();

      if (PlayerTrans == null) {
        PlayerTrans = W1World.PlayerTrans;
      }
    }


    void  Update() {
      Vector3 tpos  = Trans.position;
      Vector3 spos  = tpos - Vector3.forward * 1.2f;
      Vector3 ppos  = PlayerTrans.position;
      Vector3 dir   = ppos - spos;

      float   xmove = 0;
      float   ymove = 0;

      RaycastHit hit;

      if (Physics.Raycast(spos, dir, out hit, 50f)) {
        if (hit.collider.CompareTag("Player")) {
          // Each axis is clamped to ±1 before scaling, so the enemy moves at full MoveSpeed
          // whenever it is more than one unit off on that axis.
          xmove = Mathf.Clamp(ppos.x - tpos.x, -1f, 1f) * MoveSpeed;
          ymove = Mathf.Clamp(ppos.y - tpos.y, -1f, 1f) * MoveSpeed;

          // Firing uses unscaled real time and needs the player within about 3.6 degrees of
          // straight back (dot 0.998).
          if (Time.realtimeSinceStartup - LastShot > ShootInterval && Vector3.Dot(Vector3.back, dir.normalized) > 0.998f) {
            if (hit.collider.CompareTag("Player")) {
              GameObject bu = AntiBullets.Get(spos, Quaternion.identity);

              if (bu) {
                Rigidbody rb = bu.GetComponent<Rigidbody>();
                rb.velocity        = Vector3.forward * Speed * -3f;
                rb.angularVelocity = Vector3.zero;
                LastShot           = Time.realtimeSinceStartup;
              }
            }
          }
        }
      } 

      if (xmove != 0) {
        if (xmove > 0) {              
          // The enemy banks toward ±60 degrees about z while sliding sideways and levels out
          // faster when it is not.
          Trans.rotation = Quaternion.Lerp(Trans.rotation, Quaternion.Euler(0, 0, -60), Time.deltaTime / 2);
        } else {
          Trans.rotation = Quaternion.Lerp(Trans.rotation, Quaternion.Euler(0, 0, 60), Time.deltaTime / 2);
        }      
      } else {
        Trans.rotation = Quaternion.Lerp(Trans.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime);        
      }

      Graviton.InitialDirection = new Vector3(xmove, ymove, -1f).normalized * Graviton.Velocity;
    }

  }

}
