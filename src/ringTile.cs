/*
 * Fills a tile with random props at slot transforms found among its direct children by tag.
 * RecalculateTile first destroys the last round's objects, then spawns trees, ramps and stars,
 * yielding one frame per object or slot so the work is spread out. Stars fill every star slot;
 * trees and ramps are rolled per slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ringTile : MonoBehaviour {

	public GameObject mTreePrefab;
	public GameObject mRampPrefab;
	public GameObject mStarPrefab;

	public GameManager gm_;

	private List<Transform> treeSlots_ = new List<Transform>();
	private List<Transform> rampSlots_ = new List<Transform>();
	private List<Transform> starSlots_ = new List<Transform>();

	private List<GameObject> generatedObjects_ = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// Only direct children are checked; children with other tags are ignored.
		for(int i = 0; i < transform.childCount; i++){

			Transform oneChild = transform.GetChild(i);

			if(oneChild.tag == "TreeSlot"){
				treeSlots_.Add(oneChild);
			} else if(oneChild.tag == "RampSlot"){
				rampSlots_.Add(oneChild);
			} else if(oneChild.tag == "StarSlot"){
				starSlots_.Add(oneChild);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void startRecalculateTile() {
		StartCoroutine(RecalculateTile());
	}

	public void clearRandomElements(){
		foreach(GameObject go in generatedObjects_){
			Destroy(go);
		}
	}

	IEnumerator  RecalculateTile (){

		foreach(GameObject go in generatedObjects_){
			Destroy(go);
			yield return null;
		}
		generatedObjects_.Clear();

		int randomNum = 0;

		foreach(Transform oneSlot in treeSlots_){
			// Random.Range(1, 10) gives 1 to 9, so a tree appears with chance 8/9 and a ramp,
			// below, 4/9.
			randomNum = Random.Range(1, 10);

			if( randomNum <= 8 ){
				GameObject treeGO = (GameObject) Instantiate(mTreePrefab, oneSlot.position, oneSlot.rotation);

				treeGO.transform.parent = this.transform;

				generatedObjects_.Add(treeGO);
			}

			yield return null;
		}

		foreach(Transform oneSlot in rampSlots_){
			randomNum = Random.Range(1, 10);

			if( randomNum <= 4) {
				GameObject rampGO = (GameObject) Instantiate(mRampPrefab, oneSlot.position, oneSlot.rotation);
				// Ramps aren't parented to the tile, unlike trees and stars, so they stay where
				// spawned if the tile moves.
				generatedObjects_.Add(rampGO);
			}

			yield return null;
		}

		foreach(Transform oneSlot in starSlots_){
			GameObject starGO = (GameObject) Instantiate(mStarPrefab, oneSlot.position, oneSlot.rotation);
			starGO.transform.parent = this.transform;
			generatedObjects_.Add(starGO);

			yield return null;
		}

	}
}
