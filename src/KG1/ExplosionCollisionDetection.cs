using UnityEngine;

namespace KG1 {
  public class ExplosionCollisionDetection : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

      }

    // Update is called once per frame
    void Update() {

    }

    private void OnCollisionEnter2D (Collision2D c) {
      // Only hits on the parent play a sound; collisions with anything else stay silent.
      if(c.transform == transform.parent) {
        // The integer Random.Range excludes 2, so each sound plays half the time.
        if(Random.Range(0,2) == 1) {
          SFXManager.Instance.PlaySound("BasicHit");
        } else {
          SFXManager.Instance.PlaySound("GoreSplat2");
        }
      }
    }
  }
}
