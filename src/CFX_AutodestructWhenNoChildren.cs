/*
 * Destroys its own object on any frame when no children remain.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {
	void Update () {
		if(transform.childCount == 0)
			GameObject.Destroy(gameObject);
	}
}
