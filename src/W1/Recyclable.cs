using UnityEngine;

namespace W1 {
  public class W1Recyclable  : MonoBehaviour {

    // Recyclable items are pooled and reused. They deactivate themselves if invisible,
    // calling W1World.ObstacleMissed() for enemies.
    public bool         IsEnemy;

    protected Transform     Trans;
    protected GameObject    Obj;

    protected MeshRenderer  mRend;


    public void Awake() {
      Trans = transform;
      Obj   = gameObject;  
      mRend = GetComponent<MeshRenderer>();
    }

    void  OnBecameInvisible() {
      // Skipped during quit so objects torn down don't count as misses.
      if (W1World.IsQuiting) {
        return;
      }

      // OnBecameInvisible fires per camera, so the item deactivates only when no camera still sees
      // it.
      if (Obj.activeSelf && !W1World.IsVisible(mRend)) {
        Obj.SetActive(false);
        if (IsEnemy) {
          W1World.ObstacleMissed();
        }
      }
    }


  }


  // TutorialRecyclable items are destroyed when hit or when they become invisible.
  public class W1TutorialRecyclable : MonoBehaviour { 

    void OnTriggerEnter() {
      // Destroy is deferred to the end of the frame, so the next call still runs.
      Destroy(gameObject);
      W1World.TutorialObjectSuccess();
    }


    void  OnBecameInvisible() {
      if (gameObject.activeSelf && !W1World.IsVisible(GetComponent<MeshRenderer>())) {
        Destroy(gameObject);
        W1World.TutorialObjectMissed();
      }
    }

  }


}
