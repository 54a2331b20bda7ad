/*
 * Pooled obstacle with damage, scoring and placement. Place rescales the physics body when the
 * scale changes, then gives it a motion that depends on the graviton type and a random x,y
 * position at depth pz. Each TakeDamage counts only after a matching AcceptDamage, and enough hits
 * trigger W1World.Explode and deactivate the obstacle. OnDisable resets the transform, velocities
 * and damage state so the pool can reuse the object.
 */
using UnityEngine;
using System;
using WorldBuilding;


namespace W1 {

  public class W1Obstacle : W1Recyclable, W1IDestructable, IPoolAvailability {
    
    public int     Id;
    public float   MinLevel;
    public int     Points;
    public int     Length;
    
    public int         MaxDamage;
    public float       ExplosionRadius;
    public float       xSize;
    public float       ySize;
    public float       zSize;


    protected  W1Graviton  Graviton;
    private    float       CurrentDamage;
    private    float       CurrentScale;
    private    bool        CanTakeDamage;


    public new void Awake() {
      base.Awake();
      Graviton        = GetComponent<W1Graviton>();
      CurrentScale    = 1f;
    }

    void  OnDisable() {
      Transform  trans = Graviton.Trans;
      Rigidbody  rbody = Graviton.Body;

      trans.position         = Vector3.zero;
      trans.rotation         = Quaternion.identity;

      rbody.velocity         = Vector3.zero;
      rbody.angularVelocity  = Vector3.zero;

      CurrentDamage          = 0;
      CanTakeDamage          = false;
    }


    public void  AcceptDamage() {
      CanTakeDamage = true;
    }
    /// <summary>
    /// Only enemies take damage, and only one hit counts per AcceptDamage. For example, with
    /// MaxDamage 3 the third counted hit explodes the obstacle.
    /// </summary>
    public void  TakeDamage() {
      if (!IsEnemy || !CanTakeDamage) {
        return;
      }

      CanTakeDamage = false;

      if (++ CurrentDamage >= MaxDamage) {
        W1World.Explode(transform.position, ExplosionRadius, Points, MaxDamage, Id);
        gameObject.SetActive(false);
      }
    }


    public bool  IsAvailable() {
      return W1World.GameLevel >= MinLevel;
    }


    public void  Place(float pz, float scale, float vel, int pmul) {
      // Body properties are recomputed only when the scale changes. Volume is the base (scale 1)
      // volume times the scale.
      if (CurrentScale != scale) {
        Trans.localScale = new Vector3(scale, scale, scale);
        // Example: Volume 8 at scale 1, placed at scale 2, gives 16; placing it later at 0.5 gives
        // 16 / 2 * 0.5 = 4.
        float  newvol    = Graviton.Volume / CurrentScale * scale;
        CurrentScale     = scale;

        float  newmass   = newvol * Graviton.Density;

        Graviton.Volume       = newvol;
        Graviton.Mass         = newmass;
        Graviton.Body.mass    = Mathf.Abs(newmass);

        if (Graviton.Type == W1GravitonType.Barrier) {
          // Barrier speed is stretched; for example, vel 2 becomes 5.5.
          vel = 2.5f + vel * 1.5f;
          Graviton.Velocity   = vel;

        } else {
          Graviton.Velocity   = vel;

          if (Graviton.Motor) {
            Graviton.InitialDirection = Graviton.InitialDirection.normalized * vel;
          }
        }

        // Length 3 gives ExplosionRadius 1 through integer division. Points with vel 5.5 and
        // MaxDamage 3 is ceil(9.5) * 10 * pmul = 100 * pmul. These values stay as they are when a
        // later call passes the same scale.
        Length           = Mathf.CeilToInt(zSize * scale);
        ExplosionRadius  = Length / 2;
        Points           = Mathf.CeilToInt(vel + MaxDamage + 1) * 10 * pmul;
      }

      if (Graviton.Type == W1GravitonType.Barrier) {
        int  vx, vy;
        if (UnityEngine.Random.Range(0, 2) == 0) {
          vx = (int)Graviton.Velocity;
          vy = 0;
        } else {
          vx = 0;
          vy = (int)Graviton.Velocity;
        }
        Graviton.Body.velocity         = new Vector3(vx, vy, 0);
        Graviton.Body.angularVelocity  = Vector3.zero;

      } else if (Graviton.Motor) {
        Graviton.Body.velocity             = Graviton.InitialDirection;

      } else {
        // Integer Random.Range excludes its upper bound, so z lies between -vx and -1. A speed
        // below 1 gives a zero vector, which falls back to straight along -z.
        int  vx    = (int)Graviton.Velocity;
        int  vy    = vx;
        int  vz    = vx;
        Vector3  trandir      = new Vector3(UnityEngine.Random.Range(-vx, vx),
                                            UnityEngine.Random.Range(-vy, vy), UnityEngine.Random.Range(-vz, 0));
        if (trandir.sqrMagnitude == 0) {
          trandir = new Vector3(0, 0, -1);
        }
        Graviton.Body.velocity  = trandir.normalized * vel;

        trandir = new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10));
        if (trandir.sqrMagnitude == 0) {
          trandir = Vector3.one;
        }
        Graviton.Body.angularVelocity  = trandir.normalized * 10f;
      }

      // Keeps the obstacle inside ±DistanceFromCenter (5): xSize 2 allows x from -4 to 4.
      float     bmin = W1World.DistanceFromCenter - (xSize / 2);
      float     x = UnityEngine.Random.Range(-bmin, bmin);
      bmin = W1World.DistanceFromCenter - (ySize / 2);
      float     y = UnityEngine.Random.Range(-bmin, bmin);
      Trans.position = new Vector3(x, y, pz);
      Trans.rotation = Quaternion.identity;
    }

  }

}
