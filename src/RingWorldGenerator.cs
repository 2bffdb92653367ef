/*
 * Builds a closed ring of 32 tile instances under this object after a short delay, linking each
 * tile to its predecessor and to a tile to hide. Tiles cycle through the three prefabs and turn in
 * 11.25 degree steps, so 32 of them make a full 360. mDoneGenerating goes true only after linking
 * and a further half-second wait, so other code can poll it before using ringTiles_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RingWorldGenerator : MonoBehaviour {

	public GameObject mTile;
	public GameObject mTile2;
	public GameObject mTile3;

	public GameObject mStartTile;

	public bool mDoneGenerating = false;

	public List<GameObject> ringTiles_ = new List<GameObject>();

	void Awake () {

	}

	IEnumerator Start(){
		mDoneGenerating = false;
		yield return new WaitForSeconds(0.2f);

		GameObject lastTile = null;
		GameObject firstTile = null;

		int counter = 0;
		for (int i = 0; i < 32; i++){
			Vector3 origin = new Vector3(0.0f, 0.0f, 0.0f);
			GameObject newTile = null;

			// counter runs 0, 1, 2 and wraps, so tile i uses prefab i mod 3.
			if(counter == 0){
				newTile = (GameObject) Instantiate(mTile, origin, mTile.transform.rotation);
			} else if( counter == 1){
				newTile = (GameObject) Instantiate(mTile2, origin, mTile2.transform.rotation);
			} else {
				newTile = (GameObject) Instantiate(mTile3, origin, mTile3.transform.rotation);
			}
			counter++;

			if(counter > 2){
				counter = 0;
			}

			if(firstTile == null){
				firstTile = newTile;
			}

			newTile.GetComponent<RingTileManager2>().mRingTileNumber = i;
			newTile.transform.Rotate(new Vector3(0.0f, 0.0f, -11.25f * i));
			newTile.transform.parent = this.transform;

			if(lastTile != null){
				newTile.GetComponent<RingTileManager2>().mRingTileBefore = lastTile;
			}

			ringTiles_.Add(newTile);

			lastTile = newTile;
		}

		// Closes the chain: tile 0's predecessor is tile 31.
		firstTile.GetComponent<RingTileManager2>().mRingTileBefore = lastTile;


		for(int i = 0; i < 32; i++){
			// Each tile hides the one four places behind it, wrapping: i = 2 gives -2, then 30.
			int index = i - 4;
			if(index < 0){
				index = 32 + index;
			}

			ringTiles_[i].GetComponent<RingTileManager2>().mRingTileToHide = ringTiles_[index];
		}

		yield return new WaitForSeconds(0.5f);
		mDoneGenerating = true;
	}

	// Update is called once per frame
	void Update () {

	}

	public void RestartGame(){

			for(int a=0; a<ringTiles_.Count; a++){
			ringTiles_[a].GetComponent<RingTileManager2>().RestartTile();
	}

	}

}
