/*
 * Gives a tree a random look at Start: one of three materials or its current one, an extra z
 * rotation and a scale factor. checkColour polls the layer every 1.5 to 2.1 seconds and rerolls
 * once each time the object enters layer 9, with activationFlag_ blocking repeats until it leaves.
 */
using UnityEngine;
using System.Collections;

public class TreeController : MonoBehaviour {

	public GameObject mTreeGO;

	bool activationFlag_;
	const int ACTIVE_LAYER = 9;

	// Use this for initialization
	void Start () {
		RandomizeTree();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	float cooldown_;

	IEnumerator checkColour(){

		while(true) {

			if(gameObject.layer == ACTIVE_LAYER && activationFlag_ == false){
				activationFlag_ = true;



				RandomizeTree();
			}

			if(gameObject.layer != ACTIVE_LAYER && activationFlag_){
				activationFlag_ = false;
			}

			yield return new WaitForSeconds(Random.Range(1.5f, 2.1f));
		}
	}


	public void RandomizeTree(){

		switch(Random.Range(0,4)){
		case 0:


			break;
		case 1:
			mTreeGO.GetComponent<MeshRenderer>().material = MaterialsController.instance.mTreeMaterial1;
			break;
		case 2:
			mTreeGO.GetComponent<MeshRenderer>().material = MaterialsController.instance.mTreeMaterial2;
			break;
		case 3: 
			mTreeGO.GetComponent<MeshRenderer>().material = MaterialsController.instance.mTreeMaterial3;
			break;
		}

		Vector3 newRotation = mTreeGO.transform.localEulerAngles;
		newRotation.z += Random.Range(0, 360);
		mTreeGO.transform.localEulerAngles = newRotation;

		Vector3 newScale = mTreeGO.transform.localScale;
		// The factor multiplies the current scale, so repeated calls compound.
		newScale *= Random.Range(0.88f, 1.12f);
		mTreeGO.transform.localScale = newScale;


		// Disabling stops Update; it does not stop coroutines already running here.
		this.enabled = false;

	}
}
