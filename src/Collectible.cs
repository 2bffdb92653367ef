/*
 * Drives a star pickup: while PlayerNear runs and the player is within 3.5 units, the child
 * pyramid is pulled toward the player and shrinks each frame until it comes within 0.5 units, when
 * the player is credited and the pyramid hides. A cooldown counted down in Update blocks further
 * collection for four seconds and then restores the pyramid. shrinkAndReturn switches the object's
 * layer for half a second and then notifies an optional MultiStarController with this pickup's
 * index.
 */
using UnityEngine;
using System.Collections;

public class Collectible : MonoBehaviour {
	
	private const int ACTIVE_LAYER = 9;
	private const float MAGNETIC_RADIUS = 3.5f;
	private const float COLLECTION_RADIUS = 0.5f;
	private const float COOLDOWN_TIME = 4.0f;

	public Vector3 objectSize;
	public MultiStarController mMultiStar;
	public int mMultiStarIndex;


	// Pyramid item
	public GameObject mPyramidGO;
	private Vector3 pyramidRotation_;
	
	// To instakill objects that we have already collected;
	private float collectedCooldown_;
	private bool reset_ = true;


	// End of variables ---------------------------------
	private void Start () {
		objectSize = transform.localScale;
		pyramidRotation_ = mPyramidGO.transform.localEulerAngles;
		// Integer Random.Range excludes the upper bound, so the pyramid gets a whole-degree spin
		// from 0 to 359.
		pyramidRotation_.z = Random.Range(0, 360);
		mPyramidGO.transform.localEulerAngles = pyramidRotation_;
	}// End of Start

	void Update () {
		if (collectedCooldown_ > 0f)
		{
			collectedCooldown_ -= Time.deltaTime;
		}

		// Reset object state
		if (collectedCooldown_ <= 0f && !reset_)
		{
			mPyramidGO.GetComponent<MeshRenderer>().enabled = true;
			mPyramidGO.transform.localScale = new Vector3(1f, 1f, 1f);
			mPyramidGO.transform.localPosition = new Vector3(0f, 1.22f, 0f);
			// Setting reset_ makes this restore run once per collection rather than on every frame
			// after the cooldown.
			reset_ = true;
		}
	}// End of Update
	
	IEnumerator shrinkAndReturn() {
		
		gameObject.layer = 10;
		
		yield return new WaitForSeconds(0.5f);
		
		gameObject.layer = ACTIVE_LAYER;


		if (mMultiStar != null)
			mMultiStar.ReportCollected(mMultiStarIndex);

	}// End of shrinkAndReturn

	public IEnumerator PlayerNear () {
		
		GameObject playerGO = Camera.main.transform.parent.gameObject;
		float multiplier = 0.2f;

		while((transform.position-playerGO.transform.position).magnitude < MAGNETIC_RADIUS && collectedCooldown_ <= 0f) {

			// Pull speed starts at 0.2 units per frame and grows by 2 per second, reaching about
			// 2.2 after one second; the scale drops 10 percent per frame, to about 0.35 after ten
			// frames.
			multiplier += Time.deltaTime * 2f;

			mPyramidGO.transform.position = mPyramidGO.transform.position + (playerGO.transform.position - mPyramidGO.transform.position).normalized * multiplier;

			mPyramidGO.transform.localScale = mPyramidGO.transform.localScale * 0.9f;

			// If we are near enough to collect
			if((mPyramidGO.transform.position - playerGO.transform.position).magnitude < COLLECTION_RADIUS)
			{
				// Setting the cooldown also ends the loop at its next check, so one run of
				// PlayerNear credits at most one collection.
				collectedCooldown_ = COOLDOWN_TIME;
				reset_ = false;
				mPyramidGO.GetComponent<MeshRenderer>().enabled = false;
				playerGO.GetComponent<MoveCharacter>().StarCollected();
				StartCoroutine(shrinkAndReturn());
			}

			yield return null;
		}

		yield return new WaitForSeconds(2f);
		
		// Return to its place
		mPyramidGO.transform.localPosition = new Vector3(0f, 1.22f, 0f);
		mPyramidGO.transform.localScale = new Vector3(1f, 1f, 1f);

	}// End of PlayerNear


	
	// Change the children recursively
	void ChangeObjectHierarchyLayer(Transform thisTransform, int newLayer) {
		
		thisTransform.gameObject.layer = newLayer;
		
		foreach (Transform child in thisTransform) {
			ChangeObjectHierarchyLayer(child, newLayer);
		}
		
	}// End of ChangeObjectHierarchyLayer
		
}// End of Class
