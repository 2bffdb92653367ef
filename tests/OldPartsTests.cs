/*
 * Builds small hand-made object setups with Host.Build for the older and smaller parts, and checks
 * each by its effects after time steps. Covered are the old GameManager's start, end stats and
 * restart, ring tile segments choosing tiles that fit, the tile, tree and terrain pools, the
 * obstacle spawner, ring tile slots, file saving and the back button. Tile and Segment build tile
 * hierarchies whose start and end types fix which tile may follow which, so choices can be checked
 * by tile name. Private members are reached through reflection where a part has no public
 * accessor.
 */
using System.IO;
using System.Reflection;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 18 to 22: the older and smaller parts, each on a few objects.</summary>
public class OldPartsTests : EngineTest
{
	// Job 18
	[Fact]
	public void Job18_OldGameManagerStartsCountsEndStatsChecksQuestsAndRestarts()
	{
		GameManager gm = null;
		GameObject intro = null;
		Host.Build(() =>
		{
			// The old GameManager works next to a disabled GameManager2 named MenuCamera, whose
			// quest lists and ski distance are filled in here.
			GameManager2 menu = new GameObject("MenuCamera").AddComponent<GameManager2>();
			menu.enabled = false;
			menu.mCurrentQuestsList = Scenes.Ui("CurrentQuests", null);
			menu.mCurrentQuestsList.AddComponent<VerticalLayoutGroup>();
			menu.mCompletedQuestsList = Scenes.Ui("CompletedQuests", null);
			menu.mSkiDistance = 30f;
			GameObject game = new GameObject("Game");
			game.AddComponent<AudioSource>();
			// RingWorldGenerator is added but disabled, so no ring is generated.
			game.AddComponent<RingWorldGenerator>().enabled = false;
			QuestManager qm = game.AddComponent<QuestManager>();
			qm.mJSONQuests = Scenes.Data("quests.json");
			qm.mQuestBoxPrefab = Scenes.Ui("QuestBox", Host.Prefab("Boxes"));
			Scenes.Label("QuestText", qm.mQuestBoxPrefab);
			gm = game.AddComponent<GameManager>();
			gm.mPlayerPrefab = Host.Prefab("Player");
			gm.mIntroCamera = intro = new GameObject("IntroCamera");
			gm.uiIncrease = Scenes.Clip("ui_increase");
			gm.uiConfirm = Scenes.Clip("ui_confirm");
		});
		// The game waits 1.2 seconds before Space starts the run. Afterwards the intro camera is
		// off and the player is spawned at height 290.
		Host.Run(1.2f);
		Host.Press(KeyCode.Space);
		Host.Step();
		Host.Release(KeyCode.Space);
		Host.Run(1.5f);
		Assert.False(intro.activeSelf);
		GameObject player = gm.mPlayerObject;
		Assert.Equal(290f, player.transform.position.y);

		// The distance is set again just before EndStats, so the saved total can be checked at
		// exactly 30.
		gm.mSkiDistance = 30f;
		gm.EndStats();
		Assert.True(Host.RunUntil(() => Logged("plays ui_confirm"), 20f));
		Assert.True(Count("plays ui_increase") > 10);
		Host.Run(3f);
		Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_RUNS"));
		Assert.Equal(30f, PlayerPrefs.GetFloat("TOTAL_DISTANCE"));

		// After end stats, one frame of Space restarts: within a second the old player is
		// destroyed and a new one exists.
		Host.Press(KeyCode.Space);
		Host.Step();
		Host.Release(KeyCode.Space);
		Host.Run(1f);
		Assert.True(player == null);
		Assert.NotNull(gm.mPlayerObject);
	}

	// Job 18: the corner panel layout
	[Fact]
	public void OldGameManagerCornerPanelIsAsWideAsItsTexture()
	{
		GameManager gm = null;
		Host.Build(() =>
		{
			GameObject game = new GameObject("Game");
			game.AddComponent<QuestManager>().enabled = false;
			gm = game.AddComponent<GameManager>();
		});
		Host.Step();
		// The private cornerPanel_ rect is read by reflection.
		Rect corner = Field<Rect>(gm, "cornerPanel_");
		// The panel is 0.72 times its 118 by 111 texture: 84.96 by 79.92, checked to 3 decimals.
		Assert.Equal(118f * 0.72f, corner.width, 3);
		Assert.Equal(111f * 0.72f, corner.height, 3);
	}

	/// <summary>
	/// Makes a tile under container whose RingTileController has the given start and end types,
	/// with one child "Piece" whose layer the tests read.
	/// </summary>
	static GameObject Tile(string name, GameObject container, RingTileController.TileType start, RingTileController.TileType end)
	{
		GameObject tile = Scenes.Child(name, container);
		RingTileController rtc = tile.AddComponent<RingTileController>();
		rtc.mStart = start;
		rtc.mEnd = end;
		Scenes.Child("Piece", tile);
		return tile;
	}

	/// <summary>
	/// Builds a RingTileManager with its number, the segment before it, five containers and a start
	/// line. It fills four containers with one tile each, so each start type has exactly one
	/// candidate; the FromCenter container stays empty.
	/// </summary>
	static RingTileManager Segment(string name, int number, GameObject before)
	{
		GameObject go = new GameObject(name);
		RingTileManager rtm = go.AddComponent<RingTileManager>();
		rtm.mRingTileNumber = number;
		rtm.mRingTileBefore = before;
		rtm.mFullTilesContainer = Scenes.Child("Full", go);
		rtm.mFromFullContainer = Scenes.Child("FromFull", go);
		rtm.mFromLeftContainer = Scenes.Child("FromLeft", go);
		rtm.mFromRightContainer = Scenes.Child("FromRight", go);
		rtm.mFromCenterContainer = Scenes.Child("FromCenter", go);
		rtm.mStartLine = Scenes.Child("StartLine", go);
		Tile("FullLeft", rtm.mFullTilesContainer, RingTileController.TileType.FULL, RingTileController.TileType.LEFT);
		Tile("FullFull", rtm.mFromFullContainer, RingTileController.TileType.FULL, RingTileController.TileType.FULL);
		Tile("LeftRight", rtm.mFromLeftContainer, RingTileController.TileType.LEFT, RingTileController.TileType.RIGHT);
		Tile("RightCenter", rtm.mFromRightContainer, RingTileController.TileType.RIGHT, RingTileController.TileType.CENTER);
		return rtm;
	}

	// Job 19
	[Fact]
	public void Job19_FullTilesComeFirstThenATileThatFitsThePreviousEnd()
	{
		RingTileManager first = null, second = null, third = null;
		Host.Build(() =>
		{
			first = Segment("Segment11", 11, null);
			second = Segment("Segment12", 12, first.gameObject);
			third = Segment("Segment13", 13, second.gameObject);
		});
		Host.Run(0.1f);
		// The first segment, with none before it, takes FullLeft from the full tiles. The second
		// must start LEFT, giving LeftRight, and the third must start RIGHT, giving RightCenter.
		Assert.Equal("FullLeft", first.mCurrentTile.name);
		Assert.Equal("LeftRight", second.mCurrentTile.name);
		Assert.Equal("RightCenter", third.mCurrentTile.name);
		// The chosen tile's Piece is on the active layer.
		Assert.Equal(RingTileManager.ACTIVE_LAYER, Child(second.mCurrentTile, "Piece").layer);

		GameObject left = second.mCurrentTile;
		// makeStartTile puts the start line on the active layer and moves the tile's Piece to the
		// ignored layer.
		second.makeStartTile();
		Assert.Equal(RingTileManager.ACTIVE_LAYER, second.mStartLine.layer);
		Assert.Equal(RingTileManager.IGNORED_LAYER, Child(left, "Piece").layer);

		// A segment made before the one it follows still waits for that one's tile.
		RingTileManager later = null;
		// The later segment is built first and linked afterwards. Its predecessor takes LeftRight
		// after FullLeft, so the later one must still end up on RightCenter.
		Host.Build(() =>
		{
			later = Segment("Segment13", 13, null);
			RingTileManager before = Segment("Segment12", 12, first.gameObject);
			later.mRingTileBefore = before.gameObject;
		});
		Host.Run(0.1f);
		Assert.Equal("RightCenter", later.mCurrentTile.name);
	}

	// Job 20
	[Fact]
	public void Job20_TilePoolKeepsThreeTilesTurnedApartAndTakesThemBackByType()
	{
		TilePoolController pool = null;
		Host.Build(() =>
		{
			pool = new GameObject("TilePool").AddComponent<TilePoolController>();
			pool.mFullTilesContainer = Scenes.Child("Tiles", pool.gameObject);
			// Six tiles: Tile0 starts LEFT and the other five start FULL.
			for (int i = 0; i < 6; i++)
				Tile("Tile" + i, pool.mFullTilesContainer, i == 0 ? RingTileController.TileType.LEFT : RingTileController.TileType.FULL, RingTileController.TileType.FULL);
		});
		Host.Step();
		GameObject[] inPlay = pool.mTilesInPlay.ToArray();
		Assert.Equal(3, inPlay.Length);
		// The three tiles in play turn 11.25 degrees apart: 0, then -11.25 (348.75), then -22.5
		// (337.5).
		Assert.Equal(0f, inPlay[0].transform.localEulerAngles.z, 2);
		Assert.Equal(348.75f, inPlay[1].transform.localEulerAngles.z, 2);
		Assert.Equal(337.5f, inPlay[2].transform.localEulerAngles.z, 2);
		Assert.Equal(3, pool.mFullTiles.Count);

		// Peek gives the oldest tile in play.
		GameObject returned = pool.mTilesInPlay.Peek();
		pool.ReturnTile(returned);
		Assert.Equal(-120f, returned.transform.position.z);
		// A returned tile is moved to z -120 and filed by its start type: Tile0 goes to mFromLeft,
		// the others to mFullTiles.
		Assert.Contains(returned, returned.name == "Tile0" ? pool.mFromLeft : pool.mFullTiles);
		Host.Step();
		// One frame later the pool is back to three tiles in play.
		Assert.Equal(3, pool.mTilesInPlay.Count);

		GameObject only = pool.mFullTiles[0];
		var fromLeft = new System.Collections.Generic.List<GameObject> { only };
		pool.mFullTiles.Remove(only);
		for (int i = 0; i < 20; i++)
			pool.mFullTiles.Add(new GameObject("Spare"));
		// The private addTile is called with a list holding one tile, so that tile is the only one
		// it can take from it.
		typeof(TilePoolController).GetMethod("addTile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pool, new object[] { fromLeft });
		Assert.Empty(fromLeft);
		Assert.Contains(only, pool.mTilesInPlay);
	}

	[Fact]
	public void Job20_TreePoolPlacesTreesUntilEmptyAndTakesThemBack()
	{
		ObjectPoolController pool = null;
		Host.Build(() =>
		{
			pool = new GameObject("TreePool").AddComponent<ObjectPoolController>();
			pool.mTreeContainer = Scenes.Child("Trees", pool.gameObject);
			Scenes.Child("Tree1", pool.mTreeContainer);
			Scenes.Child("Tree2", pool.mTreeContainer);
		});
		Host.Step();
		// Two placements use both trees. A third logs "NOT ENOUGH TREES" and adds nothing.
		pool.PlaceTree(new Vector3(1f, 2f, 3f));
		pool.PlaceTree(new Vector3(4f, 5f, 6f));
		Assert.Empty(pool.mTreePool);
		Assert.Equal(new Vector3(4f, 5f, 6f), pool.mTreesInPlay[1].transform.position);
		Assert.False(Logged("NOT ENOUGH TREES"));
		pool.PlaceTree(Vector3.zero);
		Assert.True(Logged("NOT ENOUGH TREES"));
		Assert.Equal(2, pool.mTreesInPlay.Count);

		GameObject tree = pool.mTreesInPlay[0];
		// A returned tree is parked at (0, 0, -120) and becomes the only tree in the pool again.
		pool.ReturnTree(tree);
		Assert.Equal(new Vector3(0f, 0f, -120f), tree.transform.position);
		Assert.Equal(new[] { tree }, pool.mTreePool);
	}

	[Fact]
	public void Job20_GroundRecyclesTerrainAheadOfTheRunner()
	{
		GroundManager ground = null;
		Host.Build(() =>
		{
			ground = new GameObject("Ground").AddComponent<GroundManager>();
			ground.gameObject.AddComponent<Rigidbody>();
			ground.terrain = Host.Prefab("Terrain");
			ground.Dude = new GameObject("Dude");
			// The runner starts at z 1000, and the terrain is laid out from that position.
			ground.Dude.transform.position = new Vector3(0f, 0f, 1000f);
		});
		Host.Step();
		var ends = new System.Collections.Generic.List<float>();
		foreach (Transform terrain in ground.transform)
			ends.Add(terrain.localPosition.z);
		ends.Sort();
		// Ten terrain pieces are spaced 100 apart from 750: 750, 850 and so on up to 1650.
		Assert.Equal(10, ends.Count);
		Assert.Equal(750f, ends[0]);
		for (int i = 1; i < 10; i++)
			Assert.Equal(100f, ends[i] - ends[i - 1], 2);
		Host.Run(1f);
		Assert.True(ground.GetComponent<Rigidbody>().velocity.y > 5f);
	}

	[Fact]
	public void Job20_SpawnerLaunchesHalfTheTimeWithItsOwnVelocity()
	{
		Rigidbody prefab = null;
		ObstableSpawner spawner = null;
		int fired = 0, tries = 0;
		// The spawner is rebuilt until at least one frame spawned and one did not, because
		// randomizer below 5 decides whether it fires.
		while (fired == 0 || tries - fired == 0)
		{
			Host.Build(() =>
			{
				if (prefab == null)
					prefab = Host.Prefab("Obstacle").AddComponent<Rigidbody>();
				spawner = new GameObject("Spawner").AddComponent<ObstableSpawner>();
				spawner.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 7f);
				spawner.obstacle1 = prefab.gameObject;
			});
			Host.Step();
			tries++;
			GameObject obstacle = GameObject.Find("Obstacle(Clone)");
			Assert.Equal(spawner.randomizer < 5, obstacle != null);
			if (obstacle != null)
			{
				fired++;
				// The clone takes the spawner's velocity (0, 0, 7).
				Assert.Equal(new Vector3(0f, 0f, 7f), obstacle.GetComponent<Rigidbody>().velocity);
				Object.Destroy(obstacle);
				Host.Step();
				Assert.Null(GameObject.Find("Obstacle(Clone)"));
			}
		}
		// The prefab itself keeps zero velocity, so only the clone was changed.
		Assert.Equal(Vector3.zero, prefab.velocity);
	}

	[Fact]
	public void Job20_RingTileFillsItsTaggedSlotsAndClearsThem()
	{
		ringTile tile = null;
		Host.Build(() =>
		{
			tile = new GameObject("RingTile").AddComponent<ringTile>();
			tile.mTreePrefab = Host.Prefab("Tree");
			tile.mRampPrefab = Host.Prefab("Ramp");
			tile.mStarPrefab = Host.Prefab("Star");
			// Two tree slots, one ramp slot and two star slots, each tagged with its own name.
			foreach (string tag in new[] { "TreeSlot", "TreeSlot", "RampSlot", "StarSlot", "StarSlot" })
				Scenes.Child(tag, tile.gameObject).tag = tag;
		});
		Host.Step();
		tile.startRecalculateTile();
		Host.Run(0.5f);
		Assert.Equal(2, Children(tile, "Star(Clone)"));
		Assert.InRange(Children(tile, "Tree(Clone)"), 0, 2);
		// Children are the 5 slots plus the spawned stars and trees; no ramp clone is counted
		// among them.
		Assert.Equal(5 + Children(tile, "Star(Clone)") + Children(tile, "Tree(Clone)"), tile.transform.childCount);

		tile.clearRandomElements();
		Host.Step();
		// Clearing removes every spawned object, leaving only the 5 slots, and no ramp clone
		// exists anywhere.
		Assert.Equal(5, tile.transform.childCount);
		Assert.Null(GameObject.Find("Ramp(Clone)"));
	}

	/// <summary>
	/// Counts direct children whose name matches exactly; deeper children are not counted.
	/// </summary>
	static int Children(Component parent, string name)
	{
		int n = 0;
		foreach (Transform child in parent.transform)
			if (child.name == name)
				n++;
		return n;
	}

	// Job 21
	[Fact]
	public void Job21_SavedTextLoadsBackMissingFilesLoadEmptyAndFailuresSayFalse()
	{
		// A fresh folder per run keeps files from other runs out of the test.
		string folder = Path.Combine(Path.GetTempPath(), "persistent-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		string text;
		Assert.True(PersistentData.SaveFile("/save.txt", "progress 42"));
		Assert.True(PersistentData.LoadFile("/save.txt", out text));
		Assert.Equal("progress 42", text);

		// A missing file still loads: the result is true with an empty text.
		Assert.True(PersistentData.LoadFile("/missing.txt", out text));
		Assert.Equal("", text);

		Directory.CreateDirectory(Path.Combine(folder, "folder"));
		// Loading a path that is a folder fails with false, and the text is still set to "".
		Assert.False(PersistentData.LoadFile("/folder", out text));
		Assert.Equal("", text);
		Application.persistentDataPath = Path.Combine(folder, "no-such-folder");
		// Saving into a folder that does not exist returns false.
		Assert.False(PersistentData.SaveFile("/save.txt", "x"));
		Directory.Delete(folder, true);
	}

	// Job 22
	[Fact]
	public void Job22_BackButtonSurvivesSceneLoadsAndReturnsToTheFirstScene()
	{
		Host.RegisterScene("FirstScene", () => new GameObject("First"));
		Host.RegisterScene("OtherScene", () => new GameObject("Other"));
		Host.LoadScene("FirstScene");
		WP8NativePreviewBackButton button = WP8NativePreviewBackButton.Create();
		// In Unity screen coordinates y grows upward, so this points 100 pixels from the right
		// edge and 40 from the top.
		Host.MoveMouse(Screen.width - 100f, Screen.height - 40f);
		Host.PressMouse();
		Host.Step();
		Host.ReleaseMouse();
		// A press while already in the first scene leaves the first scene loaded.
		Assert.Equal("FirstScene", Application.loadedLevelName);

		Host.LoadScene("OtherScene");
		// The button outlives the scene load, and its press loads the first scene again.
		Assert.True(button != null);
		Assert.Null(GameObject.Find("First"));
		Host.PressMouse();
		Host.Step();
		Host.ReleaseMouse();
		Assert.Equal("FirstScene", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("First"));
		Assert.NotNull(GameObject.Find("BackButton"));
	}
}
