/*
 * Adds or subtracts 3 degrees of local z rotation each frame, as left_ selects, flipping on the y
 * angle's 225 and 135 bounds. Runs only under a parent tagged BearyItem.
 */
using UnityEngine;

public class BearyItem : MonoBehaviour {

	public BearyItemsController.itemName mItemName;

	public AudioClip mItemDialog;
	bool left_ = true;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		if(transform.parent.tag == "BearyItem")
		{
			Vector3 rot = transform.localEulerAngles;
			if(left_)
			{
				rot.z += 3.0f;
				if(rot.y > 225f)
					left_ = false;
			}
			else
			{
				rot.z -= 3.0f;
				if(rot.y < 135f)
					left_ = true;
			}
			transform.localEulerAngles = rot;
		}
	}
}
