/*
 * Follows the same flicker-on logic as the cube controller, but each object draws its own trigger
 * distance, so neighbours appear at slightly different times.
 */
using UnityEngine;
using System.Collections;

public class GridObjectFlicker : MonoBehaviour {
  const int ACTIVE_LAYER = 9;

  float flickerOnProximity_ = 50f;

  bool visible_;
  MeshRenderer mr_;

  void Start() {
    // Integer Random.Range excludes its maximum, so the distance is a whole number from 40 to 59.
    flickerOnProximity_ = Random.Range(40, 60);
    mr_ = GetComponent<MeshRenderer>();
  }

  void Update () {
    if(gameObject.layer == ACTIVE_LAYER) {
      // check for flicker on
	    if((transform.position - Camera.main.transform.position).magnitude < flickerOnProximity_ &&
          !visible_) {
        visible_ = true;
        StartCoroutine(FlickerOn());
	    }
    }
    else {
      if(mr_.enabled) {
        mr_.enabled = false;
        // Clearing the flag lets the object flicker on again when it returns to the active layer.
        visible_ = false;
      }
    }
	}

  IEnumerator FlickerOn() {
    mr_.enabled = true;
    yield return new WaitForSeconds(0.02f);
    mr_.enabled = false;
    yield return new WaitForSeconds(0.02f);
    mr_.enabled = true;
    yield return new WaitForSeconds(0.02f);
    mr_.enabled = false;
    yield return new WaitForSeconds(0.02f);
    mr_.enabled = true;
    yield return new WaitForSeconds(0.04f);
    mr_.enabled = false;
    yield return new WaitForSeconds(0.02f);
    mr_.enabled = true;
  }
}
