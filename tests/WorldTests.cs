/*
 * Exercises the ring of ski tiles, the quest list, Beary's collectible items and the star chains
 * by building small scenes, stepping the host clock and checking layers, saved PlayerPrefs strings
 * and private fields. Most checks read results after a timed run rather than on the same frame, so
 * each Host.Run length gives the coroutines involved time to finish. ShowTile, Quests and Stars
 * each build a minimal scene for one component. Tests that rebuild a scene twice call Host.Reset
 * first and restore only the PlayerPrefs keys they want carried over, which simulates a relaunch
 * with saved progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 10 to 13: the ring world, quests, Beary's items and stars.</summary>
public class WorldTests : EngineTest
{
	// Job 10
	[Fact]
	public void Job10_RingOf32LinkedTilesEachLaidOutAndShownAheadOfTheSkier()
	{
		// StartMenu returns the menu's GameManager2, and Ring() exposes the tile list in ring
		// order.
		GameManager2 gm = StartMenu();
		List<GameObject> tiles = Ring().ringTiles_;
		Assert.Equal(32, tiles.Count);
		for (int i = 0; i < 32; i++)
		{
			RingTileManager2 rtm = tiles[i].GetComponent<RingTileManager2>();
			// Tiles step 11.25 degrees backwards around the z axis, 32 × 11.25 = 360, so tile 0
			// sits at 0 and tile 1 at 348.75.
			Assert.Equal((360f - 11.25f * i) % 360f, tiles[i].transform.localEulerAngles.z, 2);
			// Each tile links back to its predecessor with wrap-around, so tile 0's previous tile
			// is tile 31.
			Assert.Same(tiles[(i + 31) % 32], rtm.mRingTileBefore);
			// The tile to hide is four places back, so tile 5 hides tile 1 and tile 2 hides tile
			// 30.
			Assert.Same(tiles[(i + 28) % 32], rtm.mRingTileToHide);
			// Numbers run one behind the index: tile 0 is number 31 and tile 1 is number 0, which
			// is why tile 1 holds the start line.
			Assert.Equal((i + 31) % 32, rtm.mRingTileNumber);
			foreach (GameObject slot in rtm.mTileSlots)
			{
				int pieces = 0;
				// TronPiece children are left out of the count, so a slot may hold one regular
				// piece alongside them.
				foreach (Transform piece in slot.transform)
					if (piece.name != "TronPiece")
						pieces++;
				Assert.InRange(pieces, 0, 1);
			}
			// All five size containers must have no children left once the tiles are laid out.
			foreach (GameObject container in new[] { rtm.m1x1Container, rtm.m2x1Container, rtm.m3x1Container, rtm.m1x3Container, rtm.m2x3Container })
				Assert.Equal(0, container.transform.childCount);
		}
		RingTileManager2 start = tiles[1].GetComponent<RingTileManager2>();
		Assert.Equal(Scenes.ACTIVE_LAYER, start.mStartLine.layer);
		// Tile 2 is number 1 and shows the slalom layout, and tile 4, number 3, shows the easy
		// layout.
		Assert.Equal(Scenes.ACTIVE_LAYER, tiles[2].GetComponent<RingTileManager2>().m3x6SlalomTiles[0].layer);
		Assert.Equal(Scenes.ACTIVE_LAYER, tiles[4].GetComponent<RingTileManager2>().m3x6EasyTiles[0].layer);
		// Tile 10 is too far ahead of the skier to be shown while the menu is up.
		Assert.Equal(Scenes.HIDDEN_LAYER, tiles[10].GetComponent<RingTileManager2>().mGround.layer);

		gm.PlayButtonAction();
		RingTileManager2 fifth = tiles[5].GetComponent<RingTileManager2>();
		// Tile 5 hides tile 1, so once its easy layout is active the start tile should be hidden
		// after one more second.
		Assert.True(Host.RunUntil(() => fifth.m3x6EasyTiles[0].layer == Scenes.ACTIVE_LAYER, 10f));
		Host.Run(1f);
		Assert.Equal(Scenes.HIDDEN_LAYER, start.mStartLine.layer);
		Assert.Equal(Scenes.HIDDEN_LAYER, start.mGround.layer);
	}

	// Job 10: a tile is hidden only once the skier has left it
	[Fact]
	public void NoTileIsHiddenWhileTheSkierIsOnIt()
	{
		GameManager2 gm = StartMenu();
		List<GameObject> tiles = Ring().ringTiles_;
		gm.PlayButtonAction();
		// The run ends when the end-stats screen is logged, and a 3000-frame cap turns a skier
		// that never crashes into a failure.
		for (int frame = 0; !Logged("screen End Stats"); frame++)
		{
			Assert.True(frame < 3000, "the skier never crashed");
			// Tapping every 50 frames during the first 1000 keeps the skier moving, and plain
			// steps afterwards let it crash.
			if (frame % 50 == 0 && frame < 1000)
				Tap();
			else
				Host.Step();
			Vector3 p = gm.mPlayerObject.transform.position;
			// Atan2(x, y) measures the skier's angle from the +y axis towards +x, in degrees.
			double angle = Math.Atan2(p.x, p.y) * 180.0 / Math.PI;
			foreach (GameObject tile in tiles)
			{
				// C# % keeps the dividend's sign, so 540 is added before the second modulo to fold
				// the offset into [-180, 180); for an angle of 10 and z of 355 the offset comes
				// out as 5.
				double off = ((angle + tile.transform.localEulerAngles.z) % 360.0 + 540.0) % 360.0 - 180.0;
				// 5.625 is half of a tile's 11.25 degrees, so this matches only the tile currently
				// under the skier.
				if (Math.Abs(off) < 5.625)
					Assert.False(Field<bool>(tile.GetComponent<RingTileManager2>(), "hidden_"), tile.name + " was hidden under the skier at frame " + frame);
			}
		}
	}

	/// <summary>A fresh tile with a neighbour to hide, renumbered by a restart after a run of the given distance, then reloaded.</summary>
	static RingTileManager2 ShowTile(int number, float runDistance, int reloads = 1)
	{
		RingTileManager2 rtm = null;
		// The distance is zeroed while the tile is built and only set to runDistance just before
		// RestartTile, so the restart is what sees the run.
		PlayerPrefs.SetFloat("TOTAL_DISTANCE", 0f);
		Host.Build(() =>
		{
			// ShowTile runs many times within one test without a reset, so the materials
			// controller and main camera are created only once.
			if (MaterialsController.instance == null)
			{
				MaterialsController materials = new GameObject("Materials").AddComponent<MaterialsController>();
				materials.mTreeMaterial1 = materials.mTreeMaterial2 = materials.mTreeMaterial3 = new Material();
				GameObject camera = new GameObject("Camera");
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
			}
			GameObject prefab = Scenes.BuildRingTile("Tile");
			rtm = ((GameObject)UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity)).GetComponent<RingTileManager2>();
			// The neighbour to hide is a second copy of the same prefab, so its ground layer can
			// be checked too.
			rtm.mRingTileToHide = (GameObject)UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		});
		Host.Run(1f);
		// The tile gets number + 1 and RestartTile then renumbers it, matching the ring where
		// index i holds number i − 1.
		rtm.mRingTileNumber = number + 1;
		PlayerPrefs.SetFloat("TOTAL_DISTANCE", runDistance);
		rtm.RestartTile();
		Host.Run(1f);
		// Tiles numbered below 3 start at 1, so with the default of one reload they are not
		// reloaded; ShowTile(0, 0f, 2) reloads once, which plays as a second lap.
		for (int i = number < 3 ? 1 : 0; i < reloads; i++)
		{
			rtm.StartCoroutine(rtm.reloadTile(0f));
			Host.Run(1f);
		}
		return rtm;
	}

	static int Shown(List<GameObject> pieces)
	{
		// Counts the pieces on the active layer, which is how a piece is shown.
		return pieces.FindAll(p => p.layer == Scenes.ACTIVE_LAYER).Count;
	}

	// Job 10: the difficulty bands
	[Fact]
	public void DifficultyBandsChooseThePiecesShownAndASecondLapIsHarder()
	{
		// Numbers 0, 1 and 3 map to the start line, the slalom layout and the easy layout.
		Assert.Equal(Scenes.ACTIVE_LAYER, ShowTile(0, 0f).mStartLine.layer);
		Assert.Equal(Scenes.ACTIVE_LAYER, ShowTile(1, 0f).m3x6SlalomTiles[0].layer);
		Assert.Equal(Scenes.ACTIVE_LAYER, ShowTile(3, 0f).m3x6EasyTiles[0].layer);

		RingTileManager2 mixed = ShowTile(5, 0f);
		Assert.Equal(3, Shown(mixed.m1x1Tiles));
		Assert.Equal(0, Shown(mixed.mTronTiles));

		// A run of 900 gives tile 5 a bonus round, which shows the easy layout plus two tron
		// pieces, where the plain tile 5 shows three 1x1 pieces and no tron pieces.
		RingTileManager2 bonus = ShowTile(5, 900f);
		Assert.True(bonus.BonusRound);
		Assert.Equal(Scenes.ACTIVE_LAYER, bonus.m3x6EasyTiles[0].layer);
		Assert.Equal(2, Shown(bonus.mTronTiles));

		// In a bonus round tile 12 switches to the tron ground and arch and hides both its own
		// ground and its neighbour's.
		RingTileManager2 tron = ShowTile(12, 900f);
		Assert.Equal(Scenes.ACTIVE_LAYER, tron.mTronGround.layer);
		Assert.Equal(Scenes.ACTIVE_LAYER, tron.mTronArch.layer);
		Assert.Equal(Scenes.HIDDEN_LAYER, tron.mGround.layer);
		Assert.Equal(Scenes.HIDDEN_LAYER, tron.mRingTileToHide.GetComponent<RingTileManager2>().mGround.layer);

		RingTileManager2 secondLap = ShowTile(0, 0f, 2);
		Assert.Equal(Scenes.HIDDEN_LAYER, secondLap.mStartLine.layer);
		Assert.Equal(5, Shown(secondLap.mTronTiles));

		// A 2x3 piece in row 0 or row 2 first hides what stands in the cells it covers.
		var rows = new HashSet<int>();
		// Twenty-four fresh tiles at number 15 sample where the random 2x3 piece lands, and the
		// rows seen must be exactly 0 and 2.
		for (int tile = 0; tile < 24; tile++)
		{
			RingTileManager2 rtm = ShowTile(15, 0f);
			GameObject cell = rtm.m2x3Tiles.Find(p => p.layer == Scenes.ACTIVE_LAYER).transform.parent.gameObject;
			// Slot names carry the row digit at index 0 and the column digit at index 2.
			int row = cell.name[0] - '0', col = cell.name[2] - '0';
			rows.Add(row);
			foreach (GameObject slot in rtm.mTileSlots)
			{
				int r = slot.name[0] - '0', c = slot.name[2] - '0';
				// A covered cell is in the piece's row or row 1 and within one column of it; every
				// non-tron piece there must be off the active layer.
				if (slot != cell && (r == row || r == 1) && Math.Abs(c - col) <= 1)
					foreach (Transform piece in slot.transform)
						Assert.True(piece.name == "TronPiece" || piece.gameObject.layer != Scenes.ACTIVE_LAYER, "row " + row + ": " + slot.name);
			}
		}
		Assert.Equal(new HashSet<int> { 0, 2 }, rows);
	}

	// Job 10: the bonus rule
	[Fact]
	public void BonusRoundFollowsTheDistanceRunSinceTheLastRestart()
	{
		RingTileManager2 rtm = ShowTile(10, 900f);
		Assert.True(rtm.BonusRound);
		float total = 900f;
		// TOTAL_DISTANCE accumulates, so each restart sees only the latest run: 1000, 950 and 800
		// give no bonus, 801 and 1500 do, and 1400 does not.
		foreach (var run in new[] { (1000f, false), (950f, false), (800f, false), (801f, true), (1400f, false), (1500f, true) })
		{
			total += run.Item1;
			PlayerPrefs.SetFloat("TOTAL_DISTANCE", total);
			rtm.RestartTile();
			Assert.True(run.Item2 == rtm.BonusRound, "a run of " + run.Item1);
		}
	}

	// Job 10: makeStartTile
	[Fact]
	public void MakeStartTileShowsTheStartLine()
	{
		// Zero reloads leave tile 10 without a start line until makeStartTile is called.
		RingTileManager2 rtm = ShowTile(10, 0f, 0);
		Assert.Equal(Scenes.HIDDEN_LAYER, rtm.mStartLine.layer);
		rtm.makeStartTile();
		Assert.Equal(Scenes.ACTIVE_LAYER, rtm.mStartLine.layer);
	}

	/// <summary>A quest manager as the game scene holds it, with the menu camera's lists beside it.</summary>
	static QuestManager Quests(out GameManager2 gm)
	{
		GameManager2 menu = null;
		QuestManager qm = null;
		Host.Build(() =>
		{
			// The menu GameManager2 is disabled so it only serves as a holder for the two quest
			// lists and the run stats.
			menu = new GameObject("MenuCamera").AddComponent<GameManager2>();
			menu.enabled = false;
			menu.mCurrentQuestsList = Scenes.Ui("CurrentQuests", null);
			menu.mCurrentQuestsList.AddComponent<VerticalLayoutGroup>();
			menu.mCompletedQuestsList = Scenes.Ui("CompletedQuests", null);
			qm = new GameObject("RingTileManager").AddComponent<QuestManager>();
			// The quest manager reads its quests from the bundled quests.json, and its boxes are
			// built from a QuestBox prefab with an Image and a QuestText label.
			qm.mJSONQuests = Scenes.Data("quests.json");
			GameObject box = Host.Prefab("QuestBox");
			box.AddComponent<Image>();
			Scenes.Label("QuestText", box);
			qm.mQuestBoxPrefab = box;
		});
		// Half a second lets the manager load and draw its boxes before the caller inspects them.
		Host.Run(0.5f);
		gm = menu;
		return qm;
	}

	static List<string> Boxes(GameObject list)
	{
		var texts = new List<string>();
		// The Text children are gathered in hierarchy order, so the list follows the order the
		// boxes are shown.
		foreach (Text t in list.GetComponentsInChildren<Text>())
			texts.Add(t.text);
		return texts;
	}

	// Job 11
	[Fact]
	public void Job11_ARunCompletesQuestsSavesThemAndRefillsToThree()
	{
		GameManager2 gm;
		QuestManager qm = Quests(out gm);
		// With nothing saved, the bundled JSON is copied verbatim into the quests key.
		Assert.Equal(Scenes.Data("quests.json").text, PlayerPrefs.GetString("quests"));
		Assert.Equal(new[] { "Ski 100 m in one run", "Collect a star in one run", "Reach a speed of 10" }, Boxes(gm.mCurrentQuestsList));

		// A 150 m run at a top speed of 12 completes the 100 m quest and the speed-10 quest but
		// not the star quest.
		gm.mSkiDistance = 150f;
		gm.mTopSpeed = 12f;
		qm.StartCoroutine(qm.checkQuests());
		Host.Run(3f);
		Assert.Equal(150f, PlayerPrefs.GetFloat("TOTAL_DISTANCE"));
		Assert.Equal(12f, PlayerPrefs.GetFloat("BEST_SPEED"));
		Assert.Equal(new[] { "Ski 100 m in one run", "Reach a speed of 10" }, Boxes(gm.mCompletedQuestsList));
		// The two completed quests are replaced from the pool, so the current list refills to
		// three with the uncompleted star quest kept first.
		Assert.Equal(new[] { "Collect a star in one run", "Fly 10 m in one run", "Do a trick in one run" }, Boxes(gm.mCurrentQuestsList));

		string saved = PlayerPrefs.GetString("quests");
		// The reset wipes the scene, and restoring only the saved quests string simulates a
		// relaunch.
		Host.Reset();
		Host.Printer = null;
		PlayerPrefs.SetString("quests", saved);
		qm = Quests(out gm);
		Assert.Equal(new[] { "Collect a star in one run", "Fly 10 m in one run", "Do a trick in one run" }, Boxes(gm.mCurrentQuestsList));
		Assert.Equal(2, Boxes(gm.mCompletedQuestsList).Count);

		// A quest completed after a reset does not bring back the quests completed before it.
		qm.ResetAllQuests();
		gm.mStarsCollected = 1f;
		qm.StartCoroutine(qm.checkQuests());
		Host.Run(3f);
		Assert.Contains("\"text\":\"Ski 100 m in one run\",\"value\":100,\"completed\":0", PlayerPrefs.GetString("quests"));
	}

	// Job 11: the quest categories
	[Fact]
	public void EachQuestCategoryComparesItsOwnStatAndTotalsIncludeTheRun()
	{
		var quests = new List<object>();
		// Seven quests, one per category 0 to 6, each need the value 5.
		for (int category = 0; category < 7; category++)
			quests.Add(new Dictionary<string, object> { { "category", category }, { "text", "quest " + category }, { "value", 5 }, { "completed", 0 }, { "current", 1 }, { "lvl", 1 } });
		PlayerPrefs.SetString("quests", MiniJSON.Json.Serialize(new Dictionary<string, object> { { "quests", quests } }));
		// The saved star total of 3 plus the run's 2 stars makes 5, while the run alone has only
		// 2.
		PlayerPrefs.SetFloat("TOTAL_STARS", 3f);
		GameManager2 gm;
		QuestManager qm = Quests(out gm);
		gm.mSkiDistance = 5f;
		gm.mFlyDistance = 4f;
		gm.mStarsCollected = 2f;
		gm.mTopSpeed = 4f;
		gm.mTricksCount = 5f;
		qm.StartCoroutine(qm.checkQuests());
		Host.Run(3f);
		// The fly distance of 4, stars of 2 and top speed of 4 all fall short of 5, leaving
		// categories 1 to 3 current; categories 0, 4, 5 and 6 reach 5.
		Assert.Equal(new[] { "quest 0", "quest 4", "quest 5", "quest 6" }, Boxes(gm.mCompletedQuestsList));
		Assert.Equal(new[] { "quest 1", "quest 2", "quest 3" }, Boxes(gm.mCurrentQuestsList));
	}

	// Job 12
	[Fact]
	public void Job12_BearysItemIsCollectedSavedAndGrowsInTheCottage()
	{
		GameManager2 gm = StartMenu();
		BearyCollectible track = gm.mBearyItemGO.GetComponent<BearyCollectible>();
		BearyItemsController bic = gm.mCottageObject.GetComponent<BearyItemsController>();
		MoveCharacter player = gm.mPlayerObject.GetComponent<MoveCharacter>();
		// Placing the track item 1.5 units ahead on z puts it in contact with the player.
		Vector3 touching = player.transform.position + new Vector3(0f, 0f, 1.5f);
		track.transform.position = touching;
		Host.Run(3f);
		Assert.Equal(1f, Field<float>(player, "starsCollected_"));
		Assert.True(gm.mBearySunglasses);
		// The first item collected is the sunglasses, which swaps Beary's mesh, saves itemType 0
		// as completed and queues the deer request clip.
		Assert.Equal("beary_sunglasses", bic.mBearyGO.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
		Assert.Contains("{\"itemType\":0,\"completed\":1}", PlayerPrefs.GetString("items"));
		Assert.Equal("beary_wants_steve_deer", bic.mCurrentItemAudio.name);

		// Repositioning puts the next missing item, the deer, on the track, and one step passes
		// before the item is moved into the player again.
		bic.RepositionItemOnTrack();
		Assert.True(Child(gm.mBearyItemGO, "STEVE_DEER").activeSelf);
		Host.Step();
		track.transform.position = touching;
		Host.Run(3f);
		GameObject deer = Child(bic.mBearyItemsContainer, "STEVE_DEER");
		Assert.True(deer.activeSelf);
		Assert.Same(deer, gm.mItemToScale);
		// A newly collected cottage item starts at zero scale and is handed to the game manager to
		// grow.
		Assert.Equal(0f, deer.transform.localScale.x);
		Assert.Contains("{\"itemType\":1,\"completed\":1}", PlayerPrefs.GetString("items"));

		gm.ContinueButtonAction();
		// After Continue, eight seconds let the deer grow to full scale, after which the item to
		// scale is cleared and the thanks clip plays.
		Host.Run(8f);
		Assert.Equal(1f, deer.transform.localScale.x);
		Assert.True(gm.mItemToScale == null);
		Assert.True(Logged("plays beary_thanks"));

		// An item collected after a reset does not bring back the items collected before it.
		bic.ResetAllItems();
		bic.NextMissingItem();
		Assert.DoesNotContain("{\"itemType\":1,\"completed\":1}", PlayerPrefs.GetString("items"));
	}

	static string Items(params int[] completed)
	{
		var items = new List<object>();
		// Item 0 is listed last so the order of the saved list cannot be what puts the sunglasses
		// first.
		foreach (int i in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 0 })
			items.Add(new Dictionary<string, object> { { "itemType", i }, { "completed", Array.IndexOf(completed, i) >= 0 ? 1 : 0 } });
		return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "items", items } });
	}

	// Job 12: the sunglasses-first order and saved progress
	[Fact]
	public void SunglassesComeFirstAndSavedProgressIsShownOrEverythingDoneHidesTheTrackItem()
	{
		// With only the deer done, the track still offers the sunglasses at difficulty 0, the
		// cottage shows the deer but not the remote, and Beary keeps the plain mesh.
		PlayerPrefs.SetString("items", Items(1));
		GameManager2 gm = StartMenu();
		BearyItemsController bic = gm.mCottageObject.GetComponent<BearyItemsController>();
		Assert.True(Child(gm.mBearyItemGO, "BEARY_SUNGLASSES").activeSelf);
		Assert.Equal(0, gm.mBearyItemGO.GetComponent<BearyCollectible>().mDifficulty);
		Assert.True(Child(bic.mBearyItemsContainer, "STEVE_DEER").activeSelf);
		Assert.False(Child(bic.mBearyItemsContainer, "REMOTE").activeSelf);
		Assert.Equal("beary", bic.mBearyGO.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);

		// Collecting the last missing item hides the track item and turns to the all-done clip.
		Host.Reset();
		Host.Printer = null;
		// Every item except 14 is done, so touching the track item completes the set.
		PlayerPrefs.SetString("items", Items(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13));
		gm = StartMenu();
		bic = gm.mCottageObject.GetComponent<BearyItemsController>();
		gm.mBearyItemGO.transform.position = gm.mPlayerObject.transform.position + new Vector3(0f, 0f, 1.5f);
		Host.Run(3f);
		Assert.Contains("{\"itemType\":14,\"completed\":1}", PlayerPrefs.GetString("items"));
		Assert.False(gm.mBearyItemGO.activeSelf);
		Assert.Equal("beary_all_done", bic.mCurrentItemAudio.name);

		Host.Reset();
		Host.Printer = null;
		// With all fifteen items saved as done, the track item starts hidden and Beary already
		// wears the sunglasses.
		PlayerPrefs.SetString("items", Items(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14));
		gm = StartMenu();
		bic = gm.mCottageObject.GetComponent<BearyItemsController>();
		Assert.False(gm.mBearyItemGO.activeSelf);
		Assert.Equal("beary_all_done", bic.mCurrentItemAudio.name);
		Assert.Equal("beary_sunglasses", bic.mBearyGO.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
	}

	/// <summary>A player with its camera, and a chain of three stars around it.</summary>
	static MultiStarController Stars(out MoveCharacter player)
	{
		MoveCharacter move = null;
		MultiStarController chain = null;
		Host.Build(() =>
		{
			GameObject p = new GameObject("Player");
			move = p.AddComponent<MoveCharacter>();
			// MoveCharacter is disabled so the player stays put and only serves as the collector
			// whose star count is read.
			move.enabled = false;
			GameObject camera = Scenes.Child("Main Camera", p);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			chain = new GameObject("Chain").AddComponent<MultiStarController>();
			for (int i = 0; i < 3; i++)
			{
				GameObject star = new GameObject("Star");
				// The three stars stand at x = 2 on y = 0, 1 and 2, each with a pyramid child 1.22
				// units above it.
				star.transform.position = new Vector3(2f, i, 0f);
				Collectible c = star.AddComponent<Collectible>();
				c.mPyramidGO = Scenes.Child("Pyramid", star);
				c.mPyramidGO.transform.localPosition = new Vector3(0f, 1.22f, 0f);
				c.mPyramidGO.AddComponent<MeshRenderer>();
				chain.mStars.Add(star);
			}
		});
		// One step lets the new components start before the caller uses them.
		Host.Step();
		player = move;
		return chain;
	}

	// Job 13
	[Fact]
	public void Job13_ANearStarIsPulledInCollectedOnceAndComesBack()
	{
		MoveCharacter player;
		MultiStarController chain = Stars(out player);
		Collectible star = chain.mStars[0].GetComponent<Collectible>();
		// After 0.3 s the pyramid is hidden and shrinking, and starting PlayerNear a second time
		// must not count the star again.
		star.StartCoroutine("PlayerNear");
		Host.Run(0.3f);
		Assert.False(star.mPyramidGO.GetComponent<MeshRenderer>().enabled);
		Assert.True(star.mPyramidGO.transform.localScale.x < 1f);
		star.StartCoroutine("PlayerNear");
		Host.Run(1f);
		Assert.Equal(1f, Field<float>(player, "starsCollected_"));
		Assert.Equal(1, Field<int>(chain, "sequence_"));

		chain.mStars[1].GetComponent<Collectible>().StartCoroutine("PlayerNear");
		Host.Run(1f);
		// Collecting star 1 next keeps the chain in order, so the sequence moves on to 2.
		Assert.Equal(2, Field<int>(chain, "sequence_"));
		// Three more seconds bring star 0 back, visible and at full scale.
		Host.Run(3f);
		Assert.True(star.mPyramidGO.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(Vector3.one, star.mPyramidGO.transform.localScale);
	}

	// Job 13: the star chain's wrong order and timeout
	[Fact]
	public void StarChainResetsOnAWrongStarOrATimeoutAndWrapsWhenDone()
	{
		MoveCharacter player;
		MultiStarController chain = Stars(out player);
		chain.ReportCollected(0);
		// Skipping from star 0 to star 2 breaks the order and resets the sequence to 0.
		chain.ReportCollected(2);
		Assert.Equal(0, Field<int>(chain, "sequence_"));

		chain.ReportCollected(0);
		// A 9-second gap between stars keeps the chain, but 10.5 seconds after star 1 the sequence
		// times out back to 0.
		Host.Run(9f);
		chain.ReportCollected(1);
		Assert.Equal(2, Field<int>(chain, "sequence_"));
		Host.Run(10.5f);
		Assert.Equal(0, Field<int>(chain, "sequence_"));

		chain.ReportCollected(0);
		chain.ReportCollected(1);
		// Completing all three stars wraps the sequence to 0 after one step.
		chain.ReportCollected(2);
		Host.Step();
		Assert.Equal(0, Field<int>(chain, "sequence_"));
	}
}
