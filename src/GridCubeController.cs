/*
 * Makes a cube flicker into view once the main camera comes within 50 units while it sits on layer
 * 9, and hides it when it leaves that layer. Start sets a random tilt and caches the renderer that
 * Update and FlickerOn toggle.
 */
using UnityEngine;
using System.Collections;

public class GridCubeController : MonoBehaviour {
  const float FLICKER_ON_PROXIMITY = 50f;
  const int ACTIVE_LAYER = 9;

  bool visible_;
  MeshRenderer mr_;

  void Start() {
    transform.localEulerAngles = new Vector3(Random.Range(-65, -90), Random.Range(0, 90), 0);
    mr_ = GetComponent<MeshRenderer>();
  }

  void Update () {
    if(gameObject.layer == ACTIVE_LAYER) {
      // check for flicker on
	    if((transform.position - Camera.main.transform.position).magnitude < FLICKER_ON_PROXIMITY &&
          !visible_) {
        // Set before the coroutine starts so later frames in range don't start another flicker.
        visible_ = true;
        StartCoroutine(FlickerOn());
	    }
    }
    else {
      if(mr_.enabled) {
        mr_.enabled = false;
        visible_ = false;
      }
    }
	}

  /// <summary>
  /// Toggles the renderer with 0.02 s gaps and one 0.04 s gap, about 0.14 s in all, and ends with
  /// it enabled.
  /// </summary>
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
