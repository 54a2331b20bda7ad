/*
 * Self-expiring pooled projectile: enabling starts a LifeTime timer and arms damage if Harmful,
 * and disabling resets its transform and stops the timer. Collisions report a hit to W1World and
 * may damage a W1IDestructable once per activation.
 */
using UnityEngine;
using System.Collections;
namespace W1 {
  public class W1Bullet : MonoBehaviour {
    public bool Harmful;
    public float ExplosionRadius;
    public float ExplosionForce;
    public float LifeTime;
    public float MaxDamageTime;
    internal bool CanDestroy;
    Transform Trans;
    WaitForSeconds WaitTime;
    float SpawnTime;
    void Awake(){
      Trans=transform;
      // Built once here, so later changes to LifeTime do not affect the timer; WaitForSeconds runs
      // on scaled time.
      WaitTime=new WaitForSeconds(LifeTime);
    }
    void OnEnable(){
      StartCoroutine(Wait());
      SpawnTime=Time.realtimeSinceStartup;
      if(Harmful)
        CanDestroy=true;
    }
    void OnDisable(){
      Trans.position=Vector3.zero;
      Trans.rotation=Quaternion.identity;
      StopAllCoroutines();
    }
    void OnCollisionEnter(Collision col){
      // Objects tagged Finish remove the bullet silently, with no hit reported and no damage.
      if(col.collider.CompareTag("Finish")){
        gameObject.SetActive(false);
        return;
      }
      W1World.Hit(Trans.position,true);
      if(CanDestroy){
        // Arming is cleared before the time check, so a late first hit, e.g. 2.5 s after spawn
        // with MaxDamageTime 2, uses it up without dealing damage.
        CanDestroy=false;
        if(Time.realtimeSinceStartup-SpawnTime<MaxDamageTime){
          W1IDestructable body=col.collider.GetComponent<W1IDestructable>();
          if(body!=null){
            body.AcceptDamage();
            W1World.Explode(Trans.position,ExplosionRadius);
          }
        }
      }
    }
    IEnumerator Wait(){
      yield return WaitTime;
      W1World.Hit(Trans.position,true);
      gameObject.SetActive(false);
    }
  }
}
