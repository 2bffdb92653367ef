/*
 * Keeps three ring tiles in play, drawn at random from the container's children, and parks
 * returned tiles at z = -120. mTilesInPlay is a queue: addTile enqueues and turns each new tile
 * 11.25 degrees further round, while ReturnTile removes the oldest entry and files the tile by its
 * RingTileController start type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TilePoolController : MonoBehaviour {

	public GameObject mFullTilesContainer;

	public List<GameObject> mFullTiles = new List<GameObject>();
	public List<GameObject> mFromFullTiles = new List<GameObject>();
	public List<GameObject> mFromLeft = new List<GameObject>();
	public List<GameObject> mFromCenterTiles = new List<GameObject>();
	public List<GameObject> mFromRightTiles = new List<GameObject>();

	public Queue<GameObject> mTilesInPlay = new Queue<GameObject>();

	Vector3 poolPosition_;
	Vector3 nextTileRotation_ = Vector3.zero;

	void Awake(){
		poolPosition_ = Vector3.zero;
		poolPosition_.z = -120.0f;


		foreach(Transform child in mFullTilesContainer.transform){
			mFullTiles.Add(child.gameObject);
		}
	}

	void Start () {
		RestartGame();
	}

	public void RestartGame(){

		while(mTilesInPlay.Count > 0) {
			// ReturnTile dequeues, so each pass shrinks the queue and the loop ends.
			ReturnTile(mTilesInPlay.Peek());
		}

		nextTileRotation_ = Vector3.zero;

		addTile(mFullTiles);
		addTile(mFullTiles);
		addTile(mFullTiles);
	}

	void addTile(List<GameObject> container){
		// Needs a non-empty list; the tile is removed so it can't be drawn twice while in play.
		GameObject tile = container[Random.Range(0, container.Count)];
		container.Remove(tile);

		mTilesInPlay.Enqueue(tile);
		tile.transform.position = Vector3.zero;
		tile.transform.localEulerAngles = nextTileRotation_;
		nextTileRotation_.z -= 11.25f;

		// 32 steps of -11.25 reach exactly -360, which wraps back to 0.
		if(nextTileRotation_.z == -360.0f){
			nextTileRotation_.z = 0.0f;
		}
	}

	// Update is called once per frame
	void Update () {
		if(mTilesInPlay.Count < 3){
			addTile(mFullTiles);
		}
	}

	public void ReturnTile(GameObject tile){
		tile.transform.position = poolPosition_;
		tile.transform.localEulerAngles = Vector3.zero;
		// Dequeue drops the head, not necessarily the tile passed, so callers pass the oldest
		// tile.
		mTilesInPlay.Dequeue();

		switch(tile.GetComponent<RingTileController>().mStart){
		case RingTileController.TileType.FULL:
			mFullTiles.Add(tile);
			break;
		case RingTileController.TileType.LEFT:
			mFromLeft.Add(tile);
			break;
		case RingTileController.TileType.RIGHT:
			mFromRightTiles.Add(tile);
			break;
		case RingTileController.TileType.CENTER:
			mFromCenterTiles.Add(tile);
			break;
		}
	}
}
