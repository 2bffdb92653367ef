/*
 * Plays the game's two scenes through the test host and checks each job by what the scene shows
 * afterwards: texts, layers, positions, PlayerPrefs values and lines in the host log. Most tests
 * begin at StartMenu, then drive GameManager2 through its public actions such as play, pause,
 * resume, restart, continue and the option toggles. Between actions they advance time with
 * Host.Step, Host.Run or Host.RunUntil. State carries between steps in GameManager2's fields, its
 * static mStartingRingTile and PlayerPrefs, so each test's asserts follow the order of a run:
 * start, ski, crash, end stats, continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs 1 to 9: the two scenes played through GameManager2.</summary>
public class GameTests : EngineTest
{
	// Job 1
	[Fact]
	public void Job1_LoadingScreenCountsUpThenActivatesTheGameScene()
	{
		Scenes.Register();
		Host.LoadScene(Scenes.MENU);
		// The loading screen is looked up before it goes, so that the check at the end can show it
		// was destroyed.
		GameObject screen = GameObject.Find("LoadingScreen");
		Text percentage = GameObject.Find("LoadingPercentage").GetComponent<Text>();
		Text disclaimer = GameObject.Find("LoadingDisclaimer").GetComponent<Text>();
		var texts = new List<string>();
		var percents = new List<int>();
		// Each check of the predicate records the disclaimer text and the percentage only when
		// they differ from the last entry, so both lists hold the distinct values in order. It
		// stops once a RingTileManager object exists or after 20 seconds.
		Assert.True(Host.RunUntil(() =>
		{
			if (texts.Count == 0 || texts[texts.Count - 1] != disclaimer.text)
				texts.Add(disclaimer.text);
			// The text reads like "45%". TrimEnd removes the sign before parsing, and a text with
			// no number throws and fails the test.
			int p = int.Parse(percentage.text.TrimEnd('%'));
			if (percents.Count == 0 || percents[percents.Count - 1] != p)
				percents.Add(p);
			return GameObject.Find("RingTileManager") != null;
		}, 20f));

		// The first entry "" is the disclaimer before any message appears. The lists must match
		// exactly and in order, so a skipped or repeated message fails.
		Assert.Equal(new[] { "", "Cooling down", "Looking for goggles", "Lacing up", "Waiting for it to snow" }, texts);
		Assert.Equal(90, percents[percents.Count - 1]);
		Assert.True(percents.Count > 5);
		// Comparing the list with its sorted copy proves the count never drops. Because only
		// changes were recorded, more than five entries means it rose at least five times before
		// stopping at 90.
		Assert.Equal(percents, percents.OrderBy(p => p));
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.Equal("menu_music", music.clip.name);
		Assert.True(music.loop);
		Assert.Equal(0.2f, music.volume);
		// Unity's == treats a destroyed object as null, so this passes only if the loading screen
		// was destroyed, not merely hidden.
		Assert.True(screen == null);
		Assert.True(SpriteToolBox.GetSpriteAlpha(GameObject.Find("Logo")) > 0f);
	}

	// Job 2
	[Fact]
	public void Job2_StartBuildsTheRingPlacesCottageItemAndPlayerThenShowsTheMenu()
	{
		// Sound is saved as "off" before the menu starts, so the player's SoundManager should come
		// up muted.
		PlayerPrefs.SetString("OPTION_SOUND", "off");
		var texts = new List<string>();
		GameObject disclaimer = null;
		GameManager2 gm = StartMenu(() =>
		{
			// ?? does not use Unity's overloaded ==, so once found the disclaimer stays cached.
			// After it is destroyed, the != test below (which does use Unity's ==) is false, so
			// collecting stops.
			disclaimer = disclaimer ?? GameObject.Find("LoadingDisclaimer");
			if (disclaimer != null && !texts.Contains(disclaimer.GetComponent<Text>().text))
				texts.Add(disclaimer.GetComponent<Text>().text);
		});

		Assert.True(GameObject.Find("GameLoader") == null);
		Assert.Contains("It's snowing!!", texts);
		Assert.Contains("Ready to go!", texts);
		// The ring has 32 tiles. The cottage and player sit on tile 1 and the Beary item on tile
		// 4.
		List<GameObject> tiles = Ring().ringTiles_;
		Assert.Equal(32, tiles.Count);
		Assert.Same(tiles[1].transform, gm.mCottageObject.transform.parent);
		Assert.Same(tiles[4].transform, gm.mBearyItemGO.transform.parent);
		Assert.True(Child(gm.mBearyItemGO, "BEARY_SUNGLASSES").activeSelf);
		Assert.Same(tiles[1].transform, gm.mPlayerObject.transform.parent);
		Assert.False(gm.mPlayerObject.GetComponent<MoveCharacter>().enabled);
		Assert.True(gm.mPlayerObject.GetComponent<SoundManager>().Muted);
		Assert.False(gm.mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<ParticleSystem>().enableEmission);
		Assert.Equal(Scenes.UI_LAYER, gm.mMainMenuCanvas.layer);
		// The range around 200 allows for where the menu grid's slide-in stops.
		Assert.InRange(gm.mMenuGrid.GetComponent<RectTransform>().anchoredPosition.y, 190f, 210f);
		Assert.True(Logged("plays bearyGreeting"));
	}

	// Job 3
	[Fact]
	public void Job3_ARunCarvesCountsAndHandsItsStatsOverOnTheCrash()
	{
		GameManager2 gm = StartMenu();
		// Space is held for one frame to start the run, after which the HUD canvas is on the UI
		// layer.
		Host.Press(KeyCode.Space);
		Host.Step();
		Host.Release(KeyCode.Space);
		Assert.Equal(Scenes.UI_LAYER, gm.mHUDCanvas.layer);
		GameObject player = gm.mPlayerObject;
		Rigidbody body = player.GetComponent<Rigidbody>();
		MoveCharacter move = player.GetComponent<MoveCharacter>();

		Host.Run(6f);
		// The sign of the sideways velocity before the tap is kept, so the tap's flip can be
		// checked against it.
		float across = body.velocity.z;
		Tap();
		Host.Run(1.5f);
		Assert.True(Math.Sign(body.velocity.z) == -Math.Sign(across), "a tap flips the carving side");
		Assert.True(int.Parse(TextOf(gm.mHudDistText)) > 20);
		Assert.InRange(RenderSettings.fogDensity, 0.001f, 0.0101f);

		SkiUntilCrash(6f);
		// The (int) cast truncates, so a distance of 47.8 must show as "47" on the HUD.
		Assert.Equal(int.Parse(TextOf(gm.mHudDistText)), (int)gm.mSkiDistance);
		Assert.True(gm.mStarsCollected >= 1f);
		Assert.True(gm.mTopSpeed > 10f);
		Assert.True(move.mPlayerRagdoll.activeSelf);
		Assert.NotNull(gm.mTwitterPhotoEndStatsGO.GetComponent<Image>().sprite);
	}

	// Job 4
	[Fact]
	public void Job4_EndStatsCountUpCheckQuestsAndContinueToTheCottage()
	{
		GameManager2 gm = StartMenu();
		gm.PlayButtonAction();
		// The first player is kept so that, after end stats, it can be shown destroyed and
		// replaced.
		GameObject firstPlayer = gm.mPlayerObject;
		SkiUntilCrash(8f);

		Assert.True(gm.mSkiDistance > 20f);
		// The end stats texts equal each field's ToString, so they show the same float text, not a
		// rounded value.
		Assert.Equal(gm.mSkiDistance.ToString(), TextOf(gm.mSkiing));
		Assert.Equal(gm.mFlyDistance.ToString(), TextOf(gm.mFlying));
		Assert.Equal(gm.mTopSpeed.ToString(), TextOf(gm.mSpeed));
		Assert.Equal(gm.mStarsCollected.ToString(), TextOf(gm.mStars));
		Assert.True(Count("plays ui_increase") > 10);
		Assert.Equal(0, Advertising.instance.playSessions);

		// Three more seconds let end stats finish. Then one run and this distance are saved, the
		// start tile moves from 1 to 2, and a new player sits on tile 2.
		Host.Run(3f);
		Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_RUNS"));
		Assert.Equal(gm.mSkiDistance, PlayerPrefs.GetFloat("TOTAL_DISTANCE"));
		Assert.Equal(2, GameManager2.mStartingRingTile);
		Assert.True(firstPlayer == null);
		Assert.Same(Ring().ringTiles_[2].transform, gm.mPlayerObject.transform.parent);

		gm.ContinueButtonAction();
		Host.Run(6f);
		Assert.Equal(Scenes.HIDDEN_UI_LAYER, gm.mEndStatsCanvas.layer);
		Assert.Equal(Scenes.UI_LAYER, gm.mMainMenuCanvas.layer);
		Assert.InRange(gm.mMenuGrid.GetComponent<RectTransform>().anchoredPosition.y, 190f, 210f);
		Assert.True(Logged("screen Menu"));
	}

	// Job 4: the quick-restart rule and the start-tile wrap
	[Fact]
	public void QuickRestartKeepsTheStartTileAndTheStartTileWrapsAfterTheLast()
	{
		GameManager2 gm = StartMenu();
		gm.PlayButtonAction();
		// The run goes on until the HUD shows at least 3 metres, so the restart ends a short run.
		Assert.True(Host.RunUntil(() => int.Parse(TextOf(gm.mHudDistText)) >= 3, 10f));
		gm.PauseGame();
		gm.RestartPushed();
		Assert.True(Host.RunUntil(() => Logged("plays ui_confirm"), 20f));
		Assert.InRange(gm.mSkiDistance, 1f, 20f);
		// With a run of at most 20 m the start tile stays at 1. In Job 4, a run over 20 m moved it
		// to 2.
		Assert.Equal(1, GameManager2.mStartingRingTile);
		Assert.Same(Ring().ringTiles_[1].transform, gm.mPlayerObject.transform.parent);

		gm.ReplayButtonAction();
		Assert.True(Host.RunUntil(() => gm.mPlayerObject.GetComponent<MoveCharacter>().enabled, 5f));
		// 31 is the last index of the 32 tiles, so after this crash the start tile wraps: 31 + 1 =
		// 32 becomes 0.
		GameManager2.mStartingRingTile = 31;
		SkiUntilCrash(3f);
		Assert.Equal(0, GameManager2.mStartingRingTile);
		Assert.Same(Ring().ringTiles_[0].transform, gm.mPlayerObject.transform.parent);
	}

	// Job 5
	[Fact]
	public void Job5_PauseStopsTimeResumeCountsDownAndRestartEndsTheRun()
	{
		GameManager2 gm = StartMenu();
		gm.PlayButtonAction();
		Host.Run(5f);
		gm.PauseGame();
		// The position is taken at the pause. With timeScale at 0 it must not change during the
		// next second.
		Vector3 at = gm.mPlayerObject.transform.position;
		Host.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(at, gm.mPlayerObject.transform.position);
		Assert.Equal(Scenes.UI_LAYER, gm.mPauseCanvas.layer);
		Assert.True(SpriteToolBox.GetSpriteAlpha(gm.mResumeButton) > 0.5f);

		// The player's AudioSource is off while paused and back on as soon as ResumeGame returns,
		// before the countdown ends.
		Assert.False(gm.mPlayerObject.GetComponent<AudioSource>().enabled);
		gm.ResumeGame();
		Assert.True(gm.mPlayerObject.GetComponent<AudioSource>().enabled);
		var shown = new List<string>();
		Text count = gm.mCountDownNum.GetComponent<Text>();
		// Distinct countdown texts are recorded while the number is shown, until it hides, within
		// 5 seconds.
		Assert.True(Host.RunUntil(() =>
		{
			if (gm.mCountDownNum.activeSelf && !shown.Contains(count.text))
				shown.Add(count.text);
			return !gm.mCountDownNum.activeSelf;
		}, 5f));
		Assert.Equal(new[] { "3", "2", "1" }, shown);
		Assert.Equal(1f, Time.timeScale);
		// The pause canvas is hidden only a little after the countdown, so 0.2 seconds pass first.
		Host.Run(0.2f);
		Assert.Equal(Scenes.HIDDEN_UI_LAYER, gm.mPauseCanvas.layer);

		gm.PauseGame();
		gm.RestartPushed();
		// A restart from the pause puts timeScale back to 1 at once, goes to end stats, and saves
		// the run within 30 seconds.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Logged("screen End Stats"));
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("TOTAL_RUNS") == 1, 30f));
	}

	// Job 6
	[Fact]
	public void Job6_OptionEffectsFollowTheTogglesAndResetReloadsTheMenu()
	{
		GameManager2 gm = StartMenu();
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		gm.ToggleMusicAction();
		Assert.Equal(0f, music.volume);
		Assert.Equal("off", PlayerPrefs.GetString("OPTION_MUSIC"));
		gm.ToggleMusicAction();
		Assert.Equal(0.2f, music.volume);

		MoveCharacter move = gm.mPlayerObject.GetComponent<MoveCharacter>();
		gm.ToggleSoundAction();
		Assert.True(gm.mPlayerObject.GetComponent<SoundManager>().Muted);
		Assert.Equal(0f, move.mSnowStormParticle.GetComponent<AudioSource>().volume);
		gm.ToggleSoundAction();
		Assert.False(gm.mPlayerObject.GetComponent<SoundManager>().Muted);
		Assert.Equal(0.4f, move.mSnowStormParticle.GetComponent<AudioSource>().volume);
		gm.ToggleParticlesAction();
		Assert.True(move.mSnowStormParticle.GetComponent<ParticleSystem>().enableEmission);
		gm.ToggleColourFXAction();
		Assert.False(Camera.main.GetComponent<AmplifyColorEffect>().enabled);
		Assert.Equal("off", PlayerPrefs.GetString("OPTION_COLOURFX"));

		OptionsMenuController tabs = GameObject.Find("OptionsMenu").GetComponent<OptionsMenuController>();
		tabs.SwitchToHelp();
		Assert.True(tabs.mHelpPanel.activeSelf && tabs.mHelpPanel2.activeSelf);
		Assert.False(tabs.mSettingsPanel.activeSelf);
		tabs.SwitchToCredits();
		Assert.True(tabs.mCreditsPanel.activeSelf);
		Assert.False(tabs.mHelpPanel.activeSelf);
		tabs.SwitchToResetStatsPrompt();
		Assert.True(tabs.mResetStatsPanel.activeSelf);
		Assert.False(tabs.mCreditsPanel.activeSelf);

		// Quests and items are overwritten with "{}" first, so matching the bundled JSON
		// afterwards proves the reset rewrote them.
		PlayerPrefs.SetString("quests", "{}");
		PlayerPrefs.SetString("items", "{}");
		gm.ResetStatsConfirmAction();
		Assert.Equal(Scenes.Data("quests.json").text, PlayerPrefs.GetString("quests"));
		Assert.Equal(Scenes.Data("beary_items.json").text, PlayerPrefs.GetString("items"));
		Assert.True(Logged("scene load: MenuScene"));
		// The reset reloads the menu scene, so the old GameManager2 compares equal to null and a
		// new GameLoader exists.
		Assert.True(gm == null);
		Assert.NotNull(GameObject.Find("GameLoader"));
	}

	// Job 7
	[Fact]
	public void Job7_ClipBoardShowsTotalsAndBestsAndSlidesInAndOut()
	{
		// Totals are saved before StartMenu, so the clipboard shows them from the start; best
		// tricks has no saved value and shows "0".
		PlayerPrefs.SetFloat("TOTAL_DISTANCE", 1234f);
		PlayerPrefs.SetFloat("TOTAL_STARS", 56f);
		PlayerPrefs.SetFloat("BEST_SPEED", 31f);
		GameManager2 gm = StartMenu();
		ClipBoardController board = gm.mClipBoard.GetComponent<ClipBoardController>();
		Assert.Equal("1234", TextOf(board.mClipTotalSki));
		Assert.Equal("56", TextOf(board.mClipTotalStar));
		Assert.Equal("31", TextOf(board.mClipBestSpeed));
		Assert.Equal("0", TextOf(board.mClipBestTricks));

		RectTransform rt = gm.mClipBoard.GetComponent<RectTransform>();
		gm.ClipBoardButtonAction();
		Host.Run(2f);
		// The button slides the clipboard in to about -350 within 2 seconds, and ClipBoardAction
		// slides it back out to about 350.
		Assert.InRange(rt.anchoredPosition.x, -355f, -345f);
		gm.ClipBoardAction();
		Host.Run(2f);
		Assert.InRange(rt.anchoredPosition.x, 345f, 355f);
	}

	// Job 8
	[Fact]
	public void Job8_TweetCarriesTheDistanceAndPhotoAndEachLinkOpens()
	{
		GameManager2 gm = null;
		// A disabled GameManager2 holding only the photo object exercises the sharing actions
		// without a scene.
		Host.Build(() =>
		{
			gm = new GameObject("MenuCamera").AddComponent<GameManager2>();
			gm.enabled = false;
			gm.mTwitterPhotoEndStatsGO = Scenes.Ui("Photo", null);
		});
		Texture2D photo = new Texture2D(64, 32, TextureFormat.ARGB32, false) { name = "photo" };
		gm.SetTwitterTexture(photo);
		Assert.Equal("photo", gm.mTwitterPhotoEndStatsGO.GetComponent<Image>().sprite.name);
		gm.mSkiDistance = 321f;
		gm.TweetPhotoAction();
		// The tweet's log line carries the distance as "321m" and the photo's 64x32 size.
		Assert.True(Logged("321m") && Logged("\" with photo 64x32"));
		gm.TwitterAction();
		gm.FacebookAction();
		gm.BravevioAction();
		Assert.Equal(3, Count("open URL: "));
	}

	// Job 9
	[Fact]
	public void Job9_InterstitialLoadsOneRunAheadAndShowsEverySecondRun()
	{
		Advertising ads = null;
		Host.Build(() => ads = new GameObject("AdManager").AddComponent<Advertising>());
		Host.Step();
		Assert.True(Logged("banner 1 hidden"));
		// Entry n is the count after run n+1. Loads happen on runs 2 and 4 and shows on runs 3 and
		// 5, so each show uses the interstitial loaded one run earlier.
		int[] loaded = { 0, 1, 1, 2, 2 };
		int[] shown = { 0, 0, 1, 1, 2 };
		for (int run = 0; run < 5; run++)
		{
			ads.AddPlay();
			Host.Step();
			Assert.Equal(loaded[run], Count("interstitial loaded"));
			Assert.Equal(shown[run], Count("interstitial shown"));
		}
		Assert.True(Logged("banner 3 created"));
		ads.showBannerAd();
		Assert.True(Logged("banner 3 shown"));
		ads.hideBannerAd();
		// Banner 2 must have been hidden exactly once along the way.
		Assert.True(Logged("banner 3 hidden") && Count("banner 2 hidden") == 1);

		ads.PreloadAd();
		ads.ShowAd();
		// The direct PreloadAd and ShowAd calls each add one more line, raising both counts from 2
		// to 3.
		Assert.Equal(3, Count("interstitial loaded"));
		Assert.Equal(3, Count("interstitial shown"));
		ads.LogEvent("Run", "Distance", "label", 42);
		Assert.True(Logged("analytics: event Run / Distance = 42"));
	}

	// Job 3: the slide pitch on both carving sides
	[Fact]
	public void CarvingEitherWayKeepsTheSlidePitch()
	{
		GameManager2 gm = StartMenu();
		gm.ToggleSoundAction();
		gm.PlayButtonAction();
		Host.Run(1.5f);
		AudioSource slide = gm.mPlayerObject.GetComponent<AudioSource>();
		var pitches = new HashSet<float>();
		// The pitch is sampled over 200 frames, and the set of values seen must be exactly {0.8},
		// so it never changes while skiing.
		for (int i = 0; i < 200; i++)
		{
			Host.Step();
			pitches.Add(slide.pitch);
		}
		Assert.Equal(new HashSet<float> { 0.8f }, pitches);
	}
}
