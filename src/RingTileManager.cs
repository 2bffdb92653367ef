/*
 * Manages one ring segment's tile. Tiles are the children of five containers, sorted by kind, and
 * the current one has its hierarchy on layer 9 while a replaced tile drops to layer 10. Segments
 * numbered below 12 take a random full tile. Later ones take a tile matching the end type of
 * mRingTileBefore's current tile, waiting until that segment has one, so segments fill in chain
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class RingTileManager : MonoBehaviour 
{
    #region overrides

    // Use this for initialization
    void Awake()
    {

        // Awake fills the lists before this object's Start, so reloadTile in Start can draw from
        // them.
        lastTile_ = RingTileController.TileType.FULL;

        foreach (Transform child in mFullTilesContainer.transform) 
        {
            mFullTiles.Add(child.gameObject);
        }

        foreach (Transform child in mFromFullContainer.transform) 
        {
            mFromFullTiles.Add(child.gameObject);
        }

        foreach (Transform child in mFromLeftContainer.transform) 
        {
            mFromLeftTiles.Add(child.gameObject);
        }

        foreach (Transform child in mFromRightContainer.transform) 
        {
            mFromRightTiles.Add(child.gameObject);
        }

        foreach (Transform child in mFromCenterContainer.transform) 
        {
            mFromCenterTiles.Add(child.gameObject);
        }

    }
	
	/// <summary>
	/// A tile already assigned, such as one set in the Inspector, is kept; only an empty segment
	/// loads one.
	/// </summary>
	void Start (){
        if (mCurrentTile == null)
        {
            reloadTile();
        }
	}

	// Update is called once per frame
	void Update ()
    {       
	}

    #endregion

    #region members

	public void makeStartTile(){
		changeTile(mStartLine);
	}

    /// <summary>
    /// This is not an iterator: its body runs as soon as it is called, and it returns null.
    /// </summary>
    public IEnumerator SelectFullTile()
    {
        GameObject tile = mFullTiles[Random.Range(0, mFullTiles.Count)];
        changeTile(tile);
        return null;
    }

    /// <summary>
    /// If the segment already has a tile, that tile drops to the ignored layer and the replacement
    /// is chosen at once. Without a tile, the coroutine first waits.
    /// </summary>
    public IEnumerator SelectRandomTile()
    {
        if (mCurrentTile != null)
        {
            ChangeObjectHierarchyLayer(mCurrentTile.transform, IGNORED_LAYER);
        }
        else
        {
            // Integer division: segments 0 to 99 wait 0 seconds, 100 to 199 wait 1. Segments that
            // resume in the same frame then wait for the segment before to have a tile.
            yield return new WaitForSeconds(mRingTileNumber / 100);
            // Polled once per frame, so segment N cannot choose before segment N−1 has a tile.
            while (mRingTileBefore.GetComponent<RingTileManager>().mCurrentTile == null)
            {
                yield return null;
            }
        }

        // The previous tile's end type picks the list; if it ends LEFT, the new tile comes from
        // mFromLeftTiles, the children of mFromLeftContainer.
        lastTile_ = mRingTileBefore.GetComponent<RingTileManager>().mCurrentTile.GetComponent<RingTileController>().mEnd;

        GameObject tile;

        switch (lastTile_)
        {
            case RingTileController.TileType.FULL:
                tile = mFromFullTiles[Random.Range(0, mFromFullTiles.Count)];
                changeTile(tile);
                break;
            case RingTileController.TileType.CENTER:
                tile = mFromCenterTiles[Random.Range(0, mFromCenterTiles.Count)];
                changeTile(tile);
                break;
            case RingTileController.TileType.LEFT:
                tile = mFromLeftTiles[Random.Range(0, mFromLeftTiles.Count)];
                changeTile(tile);
                break;
            case RingTileController.TileType.RIGHT:
                tile = mFromRightTiles[Random.Range(0, mFromRightTiles.Count)];
                changeTile(tile);
                break;
        }
        yield return null;
    }

    public void reloadTile()
    {
        // Segment numbers 0 to 11 get a full tile, and 12 and up get a tile chained to the segment
        // before.
        if (mRingTileNumber < BASIC_TILES_TO_START)
        {
            StartCoroutine("SelectFullTile");
        }
        else
        {
            StartCoroutine("SelectRandomTile");
        }
    }

    /// <summary>
    /// The outgoing tile's hierarchy goes to IGNORED_LAYER and the new one's to ACTIVE_LAYER, which
    /// RingTileController checks before reacting to a trigger.
    /// </summary>
    private void changeTile(GameObject newTile)
    {
        if (mCurrentTile != null)
        {
            ChangeObjectHierarchyLayer(mCurrentTile.transform, IGNORED_LAYER);
        }
        mCurrentTile = newTile;
        ChangeObjectHierarchyLayer(mCurrentTile.transform, ACTIVE_LAYER);
    }

    /// <summary>
    /// Recurses depth-first over every descendant, since setting a GameObject's layer does not
    /// change its children.
    /// </summary>
    private void ChangeObjectHierarchyLayer(Transform thisTransform, int newLayer) {
        thisTransform.gameObject.layer = newLayer;
        foreach (Transform child in thisTransform)
        {
            ChangeObjectHierarchyLayer (child, newLayer);
        }
    }
    #endregion

    #region tiletypes

    public enum TileType 
    {
        BASIC, 
        COMMON,      
        DIFFICULT,
        HARD,
        SPECIAL
    };
    #endregion

    #region properties and privates

    // containers
    public GameObject mFullTilesContainer;
    public GameObject mFromFullContainer;
    public GameObject mFromLeftContainer;
    public GameObject mFromRightContainer;
    public GameObject mFromCenterContainer;
	private RingTileController.TileType lastTile_;
	public GameObject mStartLine;
	public GameObject mCurrentTile;

    // lists
    public List<GameObject> mFullTiles = new List<GameObject>();
    public List<GameObject> mFromFullTiles = new List<GameObject>();
    public List<GameObject> mFromLeftTiles = new List<GameObject>();
    public List<GameObject> mFromCenterTiles = new List<GameObject>();
    public List<GameObject> mFromRightTiles = new List<GameObject>();
	public int mRingTileNumber;
	public GameObject mRingTileBefore;
	public TileType mLoadTile;

    // constants
    public const int ACTIVE_LAYER = 9;
    /// <summary>
    /// Layer 9 marks a current tile and 10 a replaced one; RingTileController compares against the
    /// literal 9.
    /// </summary>
    public const int IGNORED_LAYER = 10;
    private const int numberOfTiles_ = 3;
    public const int BASIC_TILES_TO_START = 12;

    private static int lastTileSelected_ = 2;


    #endregion

}
