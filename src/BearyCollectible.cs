/*
 * Holds the collectible item on the track. At Start it gathers its children that have a BearyItem
 * and three slot positions, and SwitchToItem activates the child of the requested type. Collected
 * starts PlayerNear, which pulls that child toward the main camera's parent and shrinks it until
 * it is within COLLECTION_RADIUS. It then calls MoveCharacter.StarCollected, waits, resets the
 * item and asks mBIC for the next missing item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BearyCollectible : MonoBehaviour {

	public int mDifficulty;
	public BearyItemsController mBIC;
	List<GameObject> items_ = new List<GameObject> ();
	public List<Vector3> slots_ = new List<Vector3> ();
	GameObject currentItem_;

	const float COLLECTION_RADIUS = 0.5f;
	const float COOLDOWN_TIME = 4.0f;
	float collectedCooldown_;
		
	// Use this for initialization
	void Start () {
		mDifficulty = 0;


		foreach(Transform child in transform)
		{
			if(child.GetComponent<BearyItem>() != null)
				items_.Add(child.gameObject);
		}

		//add positions
		slots_.Add (new Vector3 (27.45f, 286.65f, 0f)); //top
		// The slots share x and y and differ only in z, by 7 units either side.
		slots_.Add (new Vector3 (27.45f, 286.65f, 7f)); //left
		slots_.Add (new Vector3 (27.45f, 286.65f, -7f)); //right
	}

	void Update ()
	{
		if(collectedCooldown_ > 0.0f)
			collectedCooldown_ -= Time.deltaTime;
	}

	public void Reposition()
	{
		// The integer Random.Range excludes its upper bound, so this picks index 0, 1 or 2.
		transform.localPosition = slots_ [Random.Range (0, slots_.Count)];
		transform.localEulerAngles = Vector3.zero;
	}

	public void SwitchToItem(BearyItemsController.itemName itemType)
	{
		foreach(GameObject item in items_)
		{
			if(item.GetComponent<BearyItem>().mItemName == itemType)
			{
				// The difficulty is the item's position in the itemName enum.
				mDifficulty = (int)itemType;
				item.SetActive(true);
				currentItem_ = item;
				// Only the first match is activated. If none matches, currentItem_ and mDifficulty
				// keep their previous values.
				return;
			}
		}
	}

	public void Collected()
	{
		StopAllCoroutines();
		StartCoroutine(PlayerNear());
	}

	public IEnumerator PlayerNear()
	{
		GameObject playerGO = Camera.main.transform.parent.gameObject;
		float multiplier = 0.2f;
		// Setting the cooldown on contact ends this loop at its next check. Update then counts it
		// down. If Collected runs while the cooldown is still above zero, the loop is skipped.
		while(collectedCooldown_ <= 0.0f)
		{
			// The step grows by 2 units per second from 0.2, so the pull speeds up. The scale
			// shrinks by 0.9 per frame, to about 0.35 after 10 frames.
			multiplier += Time.deltaTime * 2f;
			currentItem_.transform.position += (playerGO.transform.position - currentItem_.transform.position).normalized * multiplier;
			currentItem_.transform.localScale *= 0.9f;

			if((currentItem_.transform.position - playerGO.transform.position).magnitude < COLLECTION_RADIUS)
			{
				collectedCooldown_ = COOLDOWN_TIME;
				currentItem_.GetComponent<MeshRenderer>().enabled = false;
				playerGO.GetComponent<MoveCharacter>().StarCollected();
			}
				
			yield return null;
		}

		yield return new WaitForSeconds(2f);

		// Restores the local position and scale so the item is ready when it is switched on again.
		currentItem_.transform.localPosition = new Vector3(0f, 1.22f, 0f);
		currentItem_.transform.localScale = new Vector3(1f, 1f, 1f);
		currentItem_.SetActive(false);
		mBIC.NextMissingItem();
	}
}
