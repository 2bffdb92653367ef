/*
 * Builds one randomized ring tile from pools of obstacle prefabs, then switches its pieces between
 * a visible active layer and an ignored layer as the player reaches it. Awake collects each
 * container's children into pools, maps the 18 slot objects onto two 3-by-6 grids and calls
 * generateTile. generateTile keeps one random piece per pool, drops the rest and parks them in
 * grid slots. RestartTile then either hides the tile or starts reloadTile, which turns a
 * difficulty number into a set of pieces to activate. Each activate call hides neighbouring pieces
 * that would overlap the one it shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RingTileManager2 : MonoBehaviour
{
	/// <summary>
	/// A bonus round is chosen in RestartTile when the distance since the last run is strictly
	/// between 800 and 950, or above 1400.
	/// </summary>
	private const float DISTANCE_TO_TRIGGER_BONUS_START = 800f;

	private const float DISTANCE_TO_TRIGGER_BONUS_END = 950f;

	private const float DISTANCE_TO_TRIGGER_BONUS = 1400f;

	/// <summary>
	/// ChangeObjectHierarchyLayer enables child components only when the layer equals this value;
	/// ACTIVE_NONLIT_LAYER has the same value, so it behaves identically.
	/// </summary>
	public const int ACTIVE_LAYER = 9;

	public const int ACTIVE_NONLIT_LAYER = 9;

	public const int IGNORED_LAYER = 10;

	public const int BASIC_TILES_TO_START = 12;

	public const int LEVEL_1 = 8;

	public const int LEVEL_2 = 12;

	public const int LEVEL_3 = 18;

	public const int LEVEL_4 = 30;

	public const int LEVEL_5 = 38;

	public GameObject mGround;

	public GameObject mTree;

	public GameObject mMountain;

	public GameObject mTronGround;

	public GameObject mTronArch;

	private bool hidden_;

	public GameObject mRingTileToHide;

	private bool bonusRound_;

	private float lastRunDistance_;

	public GameObject m3x6SlalomContainer;

	public GameObject m3x6EasyContainer;

	public GameObject m1x1Container;

	public GameObject m2x1Container;

	public GameObject m3x1Container;

	public GameObject m1x3Container;

	public GameObject m2x3Container;

	public GameObject mTronContainer;

	public GameObject mStartLine;

	public List<GameObject> m3x6SlalomTiles = new List<GameObject>();

	public List<GameObject> m3x6EasyTiles = new List<GameObject>();

	public List<GameObject> m1x1Tiles = new List<GameObject>();

	public List<GameObject> m2x1Tiles = new List<GameObject>();

	public List<GameObject> m3x1Tiles = new List<GameObject>();

	public List<GameObject> m1x3Tiles = new List<GameObject>();

	public List<GameObject> m2x3Tiles = new List<GameObject>();

	public List<GameObject> mTronTiles = new List<GameObject>();

	/// <summary>
	/// Indexed [row 0..2, column 0..5]. The normal and tron grids share the same slot base objects
	/// but track assignment separately, so a slot can hold one normal piece and one tron piece.
	/// </summary>
	private TileSlot[,] tileSlots_ = new TileSlot[3, 6];

	private TileSlot[,] tronTileSlots_ = new TileSlot[3, 6];

	/// <summary>
	/// Position of this tile in the ring; RestartTile counts it down and wraps below 0 to 31, so
	/// values run 0..31.
	/// </summary>
	public int mRingTileNumber;

	public GameObject mRingTileBefore;

	/// <summary>
	/// Added as 32 per reload to the difficulty in reloadTile, so later passes of the same tile
	/// pick harder cases; RestartTile resets it to 0.
	/// </summary>
	private int timesReloaded_;

	/// <summary>
	/// Must hold 18 slot objects in row-major order, because Awake reads entry i * 6 + j for row i,
	/// column j.
	/// </summary>
	public List<GameObject> mTileSlots = new List<GameObject>();

	public bool BonusRound
	{
		get
		{
			return this.bonusRound_;
		}
	}

	private void Awake()
	{
		foreach (Transform child in this.m3x6SlalomContainer.transform)
		{
			this.m3x6SlalomTiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m3x6EasyContainer.transform)
		{
			this.m3x6EasyTiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m1x1Container.transform)
		{
			this.m1x1Tiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m2x1Container.transform)
		{
			this.m2x1Tiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m3x1Container.transform)
		{
			this.m3x1Tiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m1x3Container.transform)
		{
			this.m1x3Tiles.Add(child.gameObject);
		}
		foreach (Transform child in this.m2x3Container.transform)
		{
			this.m2x3Tiles.Add(child.gameObject);
		}
		foreach (Transform child in this.mTronContainer.transform)
		{
			this.mTronTiles.Add(child.gameObject);
		}
		// Each TileSlot is a struct copy, so later changes must be written back into the array, as
		// PickFromList does.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				this.tileSlots_[i, j] = new TileSlot()
				{
					mBaseGO = this.mTileSlots[i * 6 + j],
					mAssigned = false
				};
				this.tronTileSlots_[i, j] = new TileSlot()
				{
					mBaseGO = this.mTileSlots[i * 6 + j],
					mAssigned = false
				};
			}
		}
		// Runs after the grids are built, because generateTile parks pieces in their slot objects.
		this.generateTile();
		this.timesReloaded_ = 0;
		// Baseline for RestartTile's distance-since-last-run check.
		this.lastRunDistance_ = PlayerPrefs.GetFloat("TOTAL_DISTANCE");
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Recurses over the whole hierarchy. For each child, not the root, it toggles only the first
	/// component found in this order: Collectible, GridObjectFlicker, GridCubeController,
	/// BearyItem. Components are enabled only when the new layer is ACTIVE_LAYER.
	/// </summary>
	private void ChangeObjectHierarchyLayer(Transform thisTransform, int newLayer)
	{
		thisTransform.gameObject.layer = newLayer;
		bool active = newLayer == ACTIVE_LAYER;
		foreach (Transform child in thisTransform)
		{
			this.ChangeObjectHierarchyLayer(child, newLayer);
			if (child.GetComponent<Collectible>() != null)
			{
				child.GetComponent<Collectible>().enabled = active;
			}
			else if (child.GetComponent<GridObjectFlicker>() != null)
			{
				child.GetComponent<GridObjectFlicker>().enabled = active;
			}
			else if (child.GetComponent<GridCubeController>() != null)
			{
				child.GetComponent<GridCubeController>().enabled = active;
			}
			else if (child.GetComponent<BearyItem>() != null)
			{
				child.GetComponent<BearyItem>().enabled = active;
			}
		}
	}

	private void changeTile(GameObject newTile)
	{
		this.ChangeObjectHierarchyLayer(newTile.transform, ACTIVE_LAYER);
	}

	/// <summary>
	/// Removes from the front until the list is empty and destroys each object; Destroy takes
	/// effect at the end of the frame, not at once.
	/// </summary>
	private void ClearRemainder(List<GameObject> list)
	{
		while (list.Count > 0)
		{
			GameObject item = list[0];
			list.Remove(item);
			UnityEngine.Object.Destroy(item);
		}
	}

	public void GetLastTile()
	{
	}

	/// <summary>
	/// Pool lists end up holding only the pieces that were placed. Unplaced ones are destroyed,
	/// then the grid scan re-adds placed obstacles by dimension, because PickFromList removed them
	/// from their lists.
	/// </summary>
	public void generateTile()
	{
		// Keeps one random slalom piece and destroys the rest; activate3x6Slalom relies on it
		// being at index 0.
		GameObject item = this.m3x6SlalomTiles[UnityEngine.Random.Range(0, this.m3x6SlalomTiles.Count)];
		this.m3x6SlalomTiles.Remove(item);
		this.ClearRemainder(this.m3x6SlalomTiles);
		this.m3x6SlalomTiles.Add(item);
		item = this.m3x6EasyTiles[UnityEngine.Random.Range(0, this.m3x6EasyTiles.Count)];
		this.m3x6EasyTiles.Remove(item);
		this.ClearRemainder(this.m3x6EasyTiles);
		this.m3x6EasyTiles.Add(item);
		int placed = 0;
		while (placed < 1)
		{
			// Random.Range with ints excludes the upper bound, so this asks for row 0 or 1, which
			// PickFromList turns into row 0 or 2, and column 2 or 3.
			if (this.PickFromList(this.m2x3Tiles, UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(2, 4), ObstacleDimension.TWO_BY_THREE))
			{
				placed++;
			}
		}
		this.ClearRemainder(this.m2x3Tiles);
		placed = 0;
		// Each pass tries one slot in columns 1-2 and one in columns 3-4 of row 1; the loop stops
		// once the count reaches at least two.
		while (placed < 2)
		{
			if (this.PickFromList(this.m3x1Tiles, 1, UnityEngine.Random.Range(1, 3), ObstacleDimension.THREE_BY_ONE))
			{
				placed++;
			}
			if (this.PickFromList(this.m3x1Tiles, 1, UnityEngine.Random.Range(3, 5), ObstacleDimension.THREE_BY_ONE))
			{
				placed++;
			}
		}
		this.ClearRemainder(this.m3x1Tiles);
		placed = 0;
		// Rows 0..2 across columns 1-2 and 3-4; this keeps every 1x3 out of the edge columns, so
		// activate1x3 can read column - 1 and column + 1.
		while (placed < 2)
		{
			if (this.PickFromList(this.m1x3Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(1, 3), ObstacleDimension.ONE_BY_THREE))
			{
				placed++;
			}
			if (this.PickFromList(this.m1x3Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(3, 5), ObstacleDimension.ONE_BY_THREE))
			{
				placed++;
			}
		}
		this.ClearRemainder(this.m1x3Tiles);
		placed = 0;
		// Three tries per pass, one in each column pair 0-1, 2-3 and 4-5, in any row.
		while (placed < 3)
		{
			if (this.PickFromList(this.m2x1Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0, 2), ObstacleDimension.TWO_BY_ONE))
			{
				placed++;
			}
			if (this.PickFromList(this.m2x1Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(2, 4), ObstacleDimension.TWO_BY_ONE))
			{
				placed++;
			}
			if (this.PickFromList(this.m2x1Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(4, 6), ObstacleDimension.TWO_BY_ONE))
			{
				placed++;
			}
		}
		this.ClearRemainder(this.m2x1Tiles);
		placed = 0;
		// Needs at least six 1x1 placements; activate1x1 requests at most three of them.
		while (placed < 6)
		{
			if (this.PickFromList(this.m1x1Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0, 3), ObstacleDimension.ONE_BY_ONE))
			{
				placed++;
			}
			if (this.PickFromList(this.m1x1Tiles, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(3, 6), ObstacleDimension.ONE_BY_ONE))
			{
				placed++;
			}
		}
		this.ClearRemainder(this.m1x1Tiles);
		// Re-adds the placed pieces to their pools by their recorded dimension, so each pool now
		// matches what sits in the grid.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				TileSlot tileSlot = this.tileSlots_[i, j];
				if (tileSlot.mAssigned)
				{
					switch (tileSlot.dimension)
					{
						case ObstacleDimension.ONE_BY_ONE:
						{
							this.m1x1Tiles.Add(tileSlot.mObstacleGO);
							break;
						}
						case ObstacleDimension.TWO_BY_ONE:
						{
							this.m2x1Tiles.Add(tileSlot.mObstacleGO);
							break;
						}
						case ObstacleDimension.THREE_BY_ONE:
						{
							this.m3x1Tiles.Add(tileSlot.mObstacleGO);
							break;
						}
						case ObstacleDimension.ONE_BY_THREE:
						{
							this.m1x3Tiles.Add(tileSlot.mObstacleGO);
							break;
						}
						case ObstacleDimension.TWO_BY_THREE:
						{
							this.m2x3Tiles.Add(tileSlot.mObstacleGO);
							break;
						}
					}
				}
			}
		}
		// Range(0, 1) always yields 0 and Range(2, 3) always yields 2. The eight targets are
		// distinct slots of the fresh tron grid: rows 0 or 1 and 2 in column 0, rows 0 and 1 or 2
		// in columns 2 and 5, rows 0 or 1 and 2 in column 3. Only when all eight succeed are the
		// leftover tron pieces destroyed.
		if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(0, 2), 0, ObstacleDimension.TRON_ONE_BY_ONE))
		{
			if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(2, 3), 0, ObstacleDimension.TRON_ONE_BY_ONE))
			{
				if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(0, 1), 2, ObstacleDimension.TRON_ONE_BY_ONE))
				{
					if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(1, 3), 2, ObstacleDimension.TRON_ONE_BY_ONE))
					{
						if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(0, 2), 3, ObstacleDimension.TRON_ONE_BY_ONE))
						{
							if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(2, 3), 3, ObstacleDimension.TRON_ONE_BY_ONE))
							{
								if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(0, 1), 5, ObstacleDimension.TRON_ONE_BY_ONE))
								{
									if (this.PickFromList(this.mTronTiles, UnityEngine.Random.Range(1, 3), 5, ObstacleDimension.TRON_ONE_BY_ONE))
									{
										this.ClearRemainder(this.mTronTiles);
									}
								}
							}
						}
					}
				}
			}
		}
		// hideTile starts HideTileCoroutine, which runs up to its first yield now and iterates
		// mTronTiles only on a later frame, after the loop below has refilled it.
		base.StopAllCoroutines();
		this.hideTile();
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				TileSlot tileSlot = this.tronTileSlots_[i, j];
				if (!tileSlot.mAssigned)
				{
					continue;
				}
				if (tileSlot.dimension == ObstacleDimension.TRON_ONE_BY_ONE)
				{
					this.mTronTiles.Add(tileSlot.mObstacleGO);
				}
			}
		}
	}

	public void RestartTile()
	{
		// Example: a saved total of 5900 after a baseline of 5000 gives 900, which starts a bonus
		// round; 1000 does not, and 1500 does.
		float distanceSinceLastRun = PlayerPrefs.GetFloat("TOTAL_DISTANCE") - this.lastRunDistance_;
		if ((distanceSinceLastRun > DISTANCE_TO_TRIGGER_BONUS_START && distanceSinceLastRun < DISTANCE_TO_TRIGGER_BONUS_END) || distanceSinceLastRun > DISTANCE_TO_TRIGGER_BONUS)
		{
			this.bonusRound_ = true;
		}
		else
		{
			this.bonusRound_ = false;
		}
		this.lastRunDistance_ = PlayerPrefs.GetFloat("TOTAL_DISTANCE");
		// Example: tile 0 becomes 31 here.
		this.mRingTileNumber--;
		if (this.mRingTileNumber < 0)
		{
			this.mRingTileNumber = 31;
		}
		this.timesReloaded_ = 0;
		base.StopAllCoroutines();
		// Tiles 0 to 2 (start line and slalom) are rebuilt immediately; all others are only hidden
		// until reloadTile is called for them.
		if (this.mRingTileNumber < 3)
		{
			base.StartCoroutine(this.reloadTile(0f));
		}
		else
		{
			base.StartCoroutine(this.HideTileCoroutine());
		}
	}

	/// <summary>
	/// Hides one pooled piece per frame to spread the cost over frames. It then hides the scenery
	/// objects and sets hidden_, so reloadTile can skip its own hiding pass.
	/// </summary>
	private IEnumerator HideTileCoroutine()
	{
		this.ChangeObjectHierarchyLayer(this.mStartLine.transform, IGNORED_LAYER);
		List<GameObject>[] tileLists = new List<GameObject>[]
		{
			this.m3x6EasyTiles,
			this.m3x6SlalomTiles,
			this.m1x1Tiles,
			this.m2x1Tiles,
			this.m3x1Tiles,
			this.m1x3Tiles,
			this.m2x3Tiles,
			this.mTronTiles
		};
		foreach (List<GameObject> tileList in tileLists)
		{
			bool isTronList = tileList == this.mTronTiles;
			// Direct children's Collectible and, for tron pieces, GridObjectFlicker are disabled
			// explicitly here, whichever component ChangeObjectHierarchyLayer toggled first.
			foreach (GameObject tile in tileList)
			{
				this.ChangeObjectHierarchyLayer(tile.transform, IGNORED_LAYER);
				foreach (Transform child in tile.transform)
				{
					Collectible collectible = child.GetComponent<Collectible>();
					if (collectible != null)
					{
						collectible.enabled = false;
					}
					if (isTronList)
					{
						GridObjectFlicker flicker = child.GetComponent<GridObjectFlicker>();
						if (flicker != null)
						{
							flicker.enabled = false;
						}
					}
				}
				yield return null;
			}
		}
		this.ChangeObjectHierarchyLayer(this.mGround.transform, IGNORED_LAYER);
		this.ChangeObjectHierarchyLayer(this.mTree.transform, IGNORED_LAYER);
		this.ChangeObjectHierarchyLayer(this.mMountain.transform, IGNORED_LAYER);
		this.ChangeObjectHierarchyLayer(this.mTronGround.transform, IGNORED_LAYER);
		this.ChangeObjectHierarchyLayer(this.mTronArch.transform, IGNORED_LAYER);
		this.hidden_ = true;
	}

	public void hideTile()
	{
		base.StartCoroutine(this.HideTileCoroutine());
	}

	public void makeStartTile()
	{
		this.changeTile(this.mStartLine);
	}

	/// <summary>
	/// Places one random piece from fromList into the slot at (gridx, gridy) and removes it from
	/// the list. Returns false without changing anything if that slot is already assigned, which
	/// the retry loops in generateTile depend on.
	/// </summary>
	private bool PickFromList(List<GameObject> fromList, int gridx, int gridy, ObstacleDimension dimension)
	{
		// A 2x3 piece sits only in row 0 or 2, so a request for row 1 is moved to row 2.
		if (dimension == ObstacleDimension.TWO_BY_THREE && gridx == 1)
		{
			gridx = 2;
		}
		// TileSlot is a struct, so this is a copy; the grid is only updated by the write-back
		// further down.
		TileSlot tileSlot = this.tileSlots_[gridx, gridy];
		if (dimension == ObstacleDimension.TRON_ONE_BY_ONE)
		{
			tileSlot = this.tronTileSlots_[gridx, gridy];
		}
		if (!tileSlot.mAssigned)
		{
			int index = UnityEngine.Random.Range(0, fromList.Count);
			tileSlot.mObstacleGO = fromList[index];
			// Parenting under the slot base lets the activate methods recover row and column from
			// the parent's name.
			tileSlot.mObstacleGO.transform.SetParent(tileSlot.mBaseGO.transform);
			tileSlot.mObstacleGO.transform.localPosition = Vector3.zero;
			tileSlot.mObstacleGO.transform.localRotation = Quaternion.identity;
			tileSlot.mAssigned = true;
			tileSlot.dimension = dimension;
			Vector3 scale = tileSlot.mObstacleGO.transform.localScale;
			// Row 0 pieces are always mirrored in z and row 1 pieces half the time; children named
			// Tree or Fence get a compensating y flip.
			if (gridx == 0)
			{
				scale.z = scale.z * -1f;
				tileSlot.mObstacleGO.transform.localScale = scale;
				foreach (Transform child in tileSlot.mObstacleGO.transform)
				{
					if (!child.name.Contains("Tree") && !child.name.Contains("Fence"))
					{
						continue;
					}
					scale = child.localScale;
					scale.y = -scale.y;
					child.localScale = scale;
				}
			}
			else if (gridx == 1 && UnityEngine.Random.RandomRange(0f, 1f) > 0.5f)
			{
				scale.z = scale.z * -1f;
				tileSlot.mObstacleGO.transform.localScale = scale;
				foreach (Transform child in tileSlot.mObstacleGO.transform)
				{
					if (!child.name.Contains("Tree") && !child.name.Contains("Fence"))
					{
						continue;
					}
					scale = child.localScale;
					scale.y = -scale.y;
					child.localScale = scale;
				}
			}
			// Re-read because the loop above reused scale for child values.
			scale = tileSlot.mObstacleGO.transform.localScale;
			// Independent 50% mirror in x, with Tree and Fence children flipped back in x.
			if (UnityEngine.Random.RandomRange(0f, 1f) > 0.5f)
			{
				scale.x = scale.x * -1f;
				tileSlot.mObstacleGO.transform.localScale = scale;
				foreach (Transform child in tileSlot.mObstacleGO.transform)
				{
					if (!child.name.Contains("Tree") && !child.name.Contains("Fence"))
					{
						continue;
					}
					scale = child.localScale;
					scale.x = -scale.x;
					child.localScale = scale;
				}
			}
			// Writes the modified copy back to whichever grid it came from; without this the slot
			// would stay unassigned.
			if (dimension != ObstacleDimension.TRON_ONE_BY_ONE)
			{
				this.tileSlots_[gridx, gridy] = tileSlot;
			}
			else
			{
				this.tronTileSlots_[gridx, gridy] = tileSlot;
			}
			fromList.RemoveAt(index);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hides the tile named by mRingTileToHide through that object's own manager, so
	/// StopAllCoroutines here does not cancel that hide. After the delay it shows the scenery and
	/// hides every piece unless HideTileCoroutine already finished. It then activates the pieces
	/// for the difficulty computed below.
	/// </summary>
	public IEnumerator reloadTile(float delay)
	{
		this.mRingTileToHide.GetComponent<RingTileManager2>().hideTile();
		yield return new WaitForSeconds(delay);
		this.ChangeObjectHierarchyLayer(this.mGround.transform, ACTIVE_LAYER);
		this.ChangeObjectHierarchyLayer(this.mTree.transform, ACTIVE_LAYER);
		this.ChangeObjectHierarchyLayer(this.mMountain.transform, ACTIVE_LAYER);
		// hidden_ is cleared right after, so a second reload without an intervening hide does this
		// pass again.
		if (!this.hidden_)
		{
			this.ChangeObjectHierarchyLayer(this.mStartLine.transform, IGNORED_LAYER);
			foreach (GameObject m3x6EasyTile in this.m3x6EasyTiles)
			{
				this.ChangeObjectHierarchyLayer(m3x6EasyTile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m3x6SlalomTile in this.m3x6SlalomTiles)
			{
				this.ChangeObjectHierarchyLayer(m3x6SlalomTile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m1x1Tile in this.m1x1Tiles)
			{
				this.ChangeObjectHierarchyLayer(m1x1Tile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m2x1Tile in this.m2x1Tiles)
			{
				this.ChangeObjectHierarchyLayer(m2x1Tile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m3x1Tile in this.m3x1Tiles)
			{
				this.ChangeObjectHierarchyLayer(m3x1Tile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m1x3Tile in this.m1x3Tiles)
			{
				this.ChangeObjectHierarchyLayer(m1x3Tile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject m2x3Tile in this.m2x3Tiles)
			{
				this.ChangeObjectHierarchyLayer(m2x3Tile.transform, IGNORED_LAYER);
				yield return null;
			}
			foreach (GameObject mTronTile in this.mTronTiles)
			{
				this.ChangeObjectHierarchyLayer(mTronTile.transform, IGNORED_LAYER);
				yield return null;
			}
		}
		this.hidden_ = false;
		// Example: tile 5 gives 5 on its first reload after RestartTile and 37 on its second.
		int difficulty = this.mRingTileNumber + 32 * this.timesReloaded_;
		this.timesReloaded_++;
		// Difficulty 0 shows the start line, 1-2 the slalom piece and 3-4 the easy piece. 5-7 fall
		// to the final branches: easy plus two tron pieces in a bonus round, else three 1x1
		// pieces.
		if (difficulty == 0)
		{
			this.activateStart();
		}
		else if (difficulty < 3)
		{
			this.activate3x6Slalom();
		}
		else if (difficulty < 5)
		{
			this.activate3x6Easy();
		}
		else if (difficulty >= 8)
		{
			// Difficulty 8: a bonus round shows the tron ground and three tron pieces, otherwise
			// the easy piece.
			if (difficulty < 9)
			{
				if (this.bonusRound_)
				{
					this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
					this.activateTron1x1(3);
				}
				else
				{
					this.activate3x6Easy();
				}
			}
			else if (difficulty < 12)
			{
				if (this.bonusRound_)
				{
					this.activate3x6Easy();
					this.activateTron1x1(3);
				}
				else
				{
					this.activate1x1(2);
					this.activate2x1(1);
				}
			}
			else if (difficulty < 13)
			{
				// Difficulty 12 only. Bonus swaps the normal scenery for tron ground and arch;
				// without bonus, 12 % 3 is 0, so it gets two 1x1, one 2x1 and one 2x3.
				if (this.bonusRound_)
				{
					this.activate3x6Easy();
					this.activateTron1x1(4);
					this.ChangeObjectHierarchyLayer(this.mGround.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTree.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mMountain.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTronArch.transform, ACTIVE_LAYER);
				}
				else if (difficulty % 3 != 0)
				{
					if (UnityEngine.Random.Range(0f, 1f) <= 0.5f)
					{
						this.activate1x3(1);
					}
					else
					{
						this.activate3x1(1);
					}
					this.activate1x1(2);
				}
				else
				{
					this.activate1x1(2);
					this.activate2x1(1);
					this.activate2x3(1);
				}
			}
			else if (difficulty >= 18)
			{
				// Difficulty 18: a coin flip shows a 3x1; otherwise a 1x3, or in a bonus round the
				// tron scenery with easy and five tron pieces. Two more tron pieces are added in
				// every case.
				if (difficulty < 19)
				{
					if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
					{
						this.activate3x1(1);
					}
					else if (!this.bonusRound_)
					{
						this.activate1x3(1);
					}
					else
					{
						this.activate3x6Easy();
						this.activateTron1x1(5);
						this.ChangeObjectHierarchyLayer(this.mGround.transform, IGNORED_LAYER);
						this.ChangeObjectHierarchyLayer(this.mTree.transform, IGNORED_LAYER);
						this.ChangeObjectHierarchyLayer(this.mMountain.transform, IGNORED_LAYER);
						this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
						this.ChangeObjectHierarchyLayer(this.mTronArch.transform, ACTIVE_LAYER);
					}
					this.activateTron1x1(2);
				}
				else if (difficulty < 30)
				{
					this.activate3x1(1);
					this.activate1x1(3);
				}
				else if (difficulty < 31)
				{
					this.activate2x1(2);
					this.activateTron1x1(2);
					this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
				}
				else if (difficulty < 33)
				{
					this.activateTron1x1(5);
					this.ChangeObjectHierarchyLayer(this.mGround.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTree.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mMountain.transform, IGNORED_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
					this.ChangeObjectHierarchyLayer(this.mTronArch.transform, ACTIVE_LAYER);
				}
				else if (difficulty < 34)
				{
					this.activate1x1(1);
					this.activate2x1(1);
					this.activateTron1x1(2);
					this.ChangeObjectHierarchyLayer(this.mTronGround.transform, ACTIVE_LAYER);
				}
				else if (difficulty < 36)
				{
					this.activate1x3(1);
					this.activate3x6Easy();
				}
				else if (difficulty < 38)
				{
					// Difficulty 36 and 37: 37 takes the 1x3 set and 36 the 3x1 set.
					if (difficulty % 2 != 0)
					{
						this.activate1x3(1);
						this.activate2x1(1);
						this.activate1x1(1);
					}
					else
					{
						this.activate3x1(1);
						this.activate2x1(1);
						this.activate1x1(1);
					}
				}
				else if (difficulty % 2 != 0)
				{
					this.activate1x3(1);
					this.activate1x1(3);
				}
				else
				{
					this.activate3x1(1);
					this.activate2x1(2);
				}
			}
			else if (difficulty % 3 == 0)
			{
				// Difficulty 13 to 17 land here or below: 15 takes the 2x3 set, the rest take
				// bonus tron pieces or a random 1x3 or 3x1 with two 1x1.
				this.activate1x1(2);
				this.activate2x1(1);
				this.activate2x3(1);
			}
			else if (this.bonusRound_)
			{
				this.activate3x6Easy();
				this.activateTron1x1(4);
			}
			else
			{
				if (UnityEngine.Random.Range(0f, 1f) <= 0.5f)
				{
					this.activate1x3(1);
				}
				else
				{
					this.activate3x1(1);
				}
				this.activate1x1(2);
			}
		}
		else if (this.bonusRound_)
		{
			this.activate3x6Easy();
			this.activateTron1x1(2);
		}
		else
		{
			this.activate1x1(3);
		}
	}

	/// <summary>
	/// Draws random indices until counter inactive pieces are activated, so counter must not exceed
	/// the number of inactive 1x1 pieces or the loop keeps running.
	/// </summary>
	private void activate1x1(int counter)
	{
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.m1x1Tiles.Count);
			if (this.m1x1Tiles[index].layer != ACTIVE_LAYER)
			{
				this.ChangeObjectHierarchyLayer(this.m1x1Tiles[index].transform, ACTIVE_LAYER);
				counter--;
			}
		}
	}

	private void activate1x3(int counter)
	{
		// counter is capped at the pool size, one piece per placed 1x3.
		if (counter > this.m1x3Tiles.Count)
		{
			counter = this.m1x3Tiles.Count;
		}
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.m1x3Tiles.Count);
			if (this.m1x3Tiles[index].layer != ACTIVE_LAYER)
			{
				this.ChangeObjectHierarchyLayer(this.m1x3Tiles[index].transform, ACTIVE_LAYER);
				counter--;
				GameObject piece = this.m1x3Tiles[index];
				// The parent's name gives the row as its first character and the column as its
				// third.
				string name = piece.transform.parent.gameObject.name;
				int row = int.Parse(name.Substring(0, 1));
				int column = int.Parse(name.Substring(2, 1));
				// Hides active neighbours in the same row at column - 1 and column + 1; 1x3 pieces
				// sit in columns 1 to 4, so both indices stay in range.
				if (this.tileSlots_[row, column + 1].mAssigned && this.tileSlots_[row, column + 1].mObstacleGO.layer == ACTIVE_LAYER)
				{
					this.ChangeObjectHierarchyLayer(this.tileSlots_[row, column + 1].mObstacleGO.transform, IGNORED_LAYER);
				}
				if (this.tileSlots_[row, column - 1].mAssigned && this.tileSlots_[row, column - 1].mObstacleGO.layer == ACTIVE_LAYER)
				{
					this.ChangeObjectHierarchyLayer(this.tileSlots_[row, column - 1].mObstacleGO.transform, IGNORED_LAYER);
				}
			}
		}
	}

	private void activate2x1(int counter)
	{
		if (counter > this.m2x1Tiles.Count)
		{
			counter = this.m2x1Tiles.Count;
		}
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.m2x1Tiles.Count);
			if (this.m2x1Tiles[index].layer != ACTIVE_LAYER)
			{
				this.ChangeObjectHierarchyLayer(this.m2x1Tiles[index].transform, ACTIVE_LAYER);
				counter--;
				GameObject piece = this.m2x1Tiles[index];
				string name = piece.transform.parent.gameObject.name;
				int row = int.Parse(name.Substring(0, 1));
				int column = int.Parse(name.Substring(2, 1));
				// Mirroring in PickFromList makes z scale negative. With a positive prefab z
				// scale, a row-0 piece is always mirrored and clears row 1. A row-2 piece never is
				// and also clears row 1, so both row indices stay in range.
				if (piece.transform.localScale.z >= 0f)
				{
					if (this.tileSlots_[row - 1, column].mAssigned && this.tileSlots_[row - 1, column].mObstacleGO.layer == ACTIVE_LAYER)
					{
						this.ChangeObjectHierarchyLayer(this.tileSlots_[row - 1, column].mObstacleGO.transform, IGNORED_LAYER);
					}
				}
				else if (this.tileSlots_[row + 1, column].mAssigned && this.tileSlots_[row + 1, column].mObstacleGO.layer == ACTIVE_LAYER)
				{
					this.ChangeObjectHierarchyLayer(this.tileSlots_[row + 1, column].mObstacleGO.transform, IGNORED_LAYER);
				}
			}
		}
	}

	private void activate2x3(int counter)
	{
		if (counter > this.m2x3Tiles.Count)
		{
			counter = this.m2x3Tiles.Count;
		}
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.m2x3Tiles.Count);
			if (this.m2x3Tiles[index].layer != ACTIVE_LAYER)
			{
				GameObject piece = this.m2x3Tiles[index];
				string name = piece.transform.parent.gameObject.name;
				int row = int.Parse(name.Substring(0, 1));
				int column = int.Parse(name.Substring(2, 1));
				// The piece's own row and row 1 (rows 0 and 1 from row 0, rows 1 and 2 from row 2),
				// across its column and both neighbours, are cleared before it is shown.
				for (int i = Math.Min(row, 1); i <= Math.Max(row, 1); i++)
				{
					if (this.tileSlots_[i, column + 1].mAssigned && this.tileSlots_[i, column + 1].mObstacleGO.layer == ACTIVE_LAYER)
					{
						this.ChangeObjectHierarchyLayer(this.tileSlots_[i, column + 1].mObstacleGO.transform, IGNORED_LAYER);
					}
					if (this.tileSlots_[i, column].mAssigned && this.tileSlots_[i, column].mObstacleGO.layer == ACTIVE_LAYER)
					{
						this.ChangeObjectHierarchyLayer(this.tileSlots_[i, column].mObstacleGO.transform, IGNORED_LAYER);
					}
					if (this.tileSlots_[i, column - 1].mAssigned && this.tileSlots_[i, column - 1].mObstacleGO.layer == ACTIVE_LAYER)
					{
						this.ChangeObjectHierarchyLayer(this.tileSlots_[i, column - 1].mObstacleGO.transform, IGNORED_LAYER);
					}
				}
				// Activated only after the clearing loop, because that loop includes this piece's
				// own slot and would otherwise hide it again.
				this.ChangeObjectHierarchyLayer(this.m2x3Tiles[index].transform, ACTIVE_LAYER);
				counter--;
			}
		}
	}

	private void activate3x1(int counter)
	{
		if (counter > this.m3x1Tiles.Count)
		{
			counter = this.m3x1Tiles.Count;
		}
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.m3x1Tiles.Count);
			if (this.m3x1Tiles[index].layer != ACTIVE_LAYER)
			{
				this.ChangeObjectHierarchyLayer(this.m3x1Tiles[index].transform, ACTIVE_LAYER);
				counter--;
				GameObject piece = this.m3x1Tiles[index];
				string name = piece.transform.parent.gameObject.name;
				// 3x1 pieces are placed only in row 1, so the row is fixed and rows 0 and 2 of the
				// same column are cleared.
				int row = 1;
				int column = int.Parse(name.Substring(2, 1));
				if (this.tileSlots_[row + 1, column].mAssigned && this.tileSlots_[row + 1, column].mObstacleGO.layer == ACTIVE_LAYER)
				{
					this.ChangeObjectHierarchyLayer(this.tileSlots_[row + 1, column].mObstacleGO.transform, IGNORED_LAYER);
				}
				if (this.tileSlots_[row - 1, column].mAssigned && this.tileSlots_[row - 1, column].mObstacleGO.layer == ACTIVE_LAYER)
				{
					this.ChangeObjectHierarchyLayer(this.tileSlots_[row - 1, column].mObstacleGO.transform, IGNORED_LAYER);
				}
			}
		}
	}

	/// <summary>
	/// generateTile leaves exactly one easy piece in this pool, at index 0.
	/// </summary>
	private void activate3x6Easy()
	{
		this.ChangeObjectHierarchyLayer(this.m3x6EasyTiles[0].transform, ACTIVE_LAYER);
	}

	private void activate3x6Slalom()
	{
		this.ChangeObjectHierarchyLayer(this.m3x6SlalomTiles[0].transform, ACTIVE_LAYER);
	}

	private void activateStart()
	{
		this.ChangeObjectHierarchyLayer(this.mStartLine.transform, ACTIVE_LAYER);
	}

	/// <summary>
	/// Retries random indices like activate1x1. generateTile places eight tron pieces, and the
	/// largest request per reload, five then two at difficulty 18, stays within that.
	/// </summary>
	private void activateTron1x1(int counter)
	{
		while (counter > 0)
		{
			int index = UnityEngine.Random.Range(0, this.mTronTiles.Count);
			if (this.mTronTiles[index].layer != ACTIVE_LAYER)
			{
				this.ChangeObjectHierarchyLayer(this.mTronTiles[index].transform, ACTIVE_LAYER);
				counter--;
			}
		}
	}

	/// <summary>
	/// Recorded in each TileSlot so generateTile can return placed pieces to the right pool.
	/// TRON_ONE_BY_ONE also makes PickFromList use the tron grid instead of the normal one.
	/// </summary>
	public enum ObstacleDimension
	{
		ONE_BY_ONE,
		TWO_BY_ONE,
		ONE_BY_TWO,
		THREE_BY_ONE,
		ONE_BY_THREE,
		TWO_BY_TWO,
		TWO_BY_THREE,
		TRON_ONE_BY_ONE,
		EASY_THREE_BY_SIX,
		SLALOM_THREE_BY_SIX
	}

	/// <summary>
	/// A value type: reading it from a grid yields a copy, so changes only stick when the copy is
	/// stored back, as PickFromList does.
	/// </summary>
	public struct TileSlot
	{
		public GameObject mBaseGO;

		public GameObject mObstacleGO;

		public bool mAssigned;

		public bool mTraversable;

		public ObstacleDimension dimension;
	}
}
