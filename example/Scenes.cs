/*
 * Builds, in code, the objects each scene needs and the prefabs GameManager2 and
 * RingWorldGenerator spawn. Register gives Host one builder per scene name. BuildMenu makes
 * canvases and widgets with the Ui and Label helpers, then sets them into the fields of
 * GameLoader, OptionsMenuController, ClipBoardController, TutorialController and GameManager2;
 * several fields on different components point at the same object. BuildPlayer, BuildCottage and
 * BuildRingTile build prefabs through Host.Prefab. Every position on the planet goes through
 * Surface, and Place moves it into a piece's frame whose origin lies on the surface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes and their prefabs the way the scene files would hold them: the menu scene,
/// loaded first, and the game scene that GameLoader loads additively. Art is a blank placeholder.
/// The track is the outside of a planet of radius GROUND_RADIUS around the origin; a ring tile
/// covers 11.25 degrees of it, and the skier moves towards +x at the top of its tile.
/// </summary>
public static class Scenes
{
	public const string MENU = "MenuScene";
	public const string GAME = "Arcade Ski";
	public const float GROUND_RADIUS = 288.5f;
	/// <summary>
	/// Every Ui and Label goes on UI_LAYER, and every canvas but GlobalCanvas on HIDDEN_UI_LAYER.
	/// Everything on a ring tile except its trigger goes on HIDDEN_LAYER, and the trigger on
	/// ACTIVE_LAYER.
	/// </summary>
	public const int UI_LAYER = 5;
	public const int HIDDEN_UI_LAYER = 11;
	public const int ACTIVE_LAYER = 9;
	public const int HIDDEN_LAYER = 10;
	/// <summary>
	/// 360 / 11.25 = 32 tiles make one lap; at GROUND_RADIUS one tile spans about 56.6 m of
	/// surface.
	/// </summary>
	const float TILE_ANGLE = 11.25f;
	/// <summary>
	/// 1.875 degrees, about 9.4 m of surface per column, so six columns fill a tile.
	/// </summary>
	const float COLUMN_ANGLE = TILE_ANGLE / 6f;
	/// <summary>
	/// Rows sit at z = 18, 0 and -18, so the three rows span about 54 m across the slope.
	/// </summary>
	const float ROW_WIDTH = 18f;

	public static void Register()
	{
		Host.RegisterScene(MENU, BuildMenu);
		Host.RegisterScene(GAME, BuildGame);
	}

	// Helpers ------------------------------------------------------------------------------------

	public static GameObject Child(string name, GameObject parent)
	{
		// The new object sits at its parent's origin with identity rotation and unit scale, or at
		// the scene root when parent is null.
		GameObject go = new GameObject(name);
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		// The local values are reset after SetParent, so the child takes none of the offset it had
		// before being parented.
		if (parent == null)
			return;
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	/// <summary>A UI object with an Image of the given alpha.</summary>
	public static GameObject Ui(string name, GameObject parent, float x = 0f, float y = 0f, float alpha = 1f)
	{
		// Every Ui object gets a RectTransform, the UI layer and an Image, so anchoredPosition
		// places it relative to its parent.
		GameObject go = new GameObject(name, typeof(RectTransform));
		Attach(go, parent);
		go.layer = UI_LAYER;
		((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
		// The tint is white, so alpha alone sets visibility; alpha 0 keeps the object active but
		// unseen.
		go.AddComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
		return go;
	}

	public static GameObject Label(string name, GameObject parent, string text = "")
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		Attach(go, parent);
		go.layer = UI_LAYER;
		// Unlike Ui, a Label has a Text and no Image; the Follow watches in Program find this Text
		// through GetComponentInChildren.
		go.AddComponent<Text>().text = text;
		return go;
	}

	/// <summary>
	/// Only the name is set; the sound shows up in the trace under that name.
	/// </summary>
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	static Material Mat(string name) { return new Material { name = name }; }
	static Texture2D Tex(string name) { return new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = name }; }

	public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
	{
		SphereCollider s = go.AddComponent<SphereCollider>();
		s.radius = radius;
		// A trigger sphere senses overlaps (pickups, tile triggers); a solid one blocks the skier.
		s.isTrigger = trigger;
		return s;
	}

	static MeshRenderer Mesh(GameObject go, Material material = null)
	{
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		// Without a material the renderer keeps its default.
		if (material != null)
			mr.material = material;
		return mr;
	}

	/// <summary>Puts an object on the planet's surface at an angle ahead (degrees) and across (z) in its parent's frame, "up" pointing away from the centre.</summary>
	public static void Surface(GameObject go, float angle, float z, float height = 0f)
	{
		// Angle 0 puts the object at (0, r, z), the top of the planet; positive angles move it
		// towards +x.
		double a = angle * Math.PI / 180.0;
		float r = GROUND_RADIUS + height;
		go.transform.localPosition = new Vector3(r * (float)Math.Sin(a), r * (float)Math.Cos(a), z);
		// Rotating by -angle about z turns local up outward: at 90 degrees the position is (r, 0,
		// z), and (0, 1, 0) turns to (1, 0, 0).
		go.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
	}

	static void SetLayer(GameObject go, int layer)
	{
		// Recurses through the whole hierarchy, so nested meshes and colliders change layer with
		// their root.
		go.layer = layer;
		foreach (Transform child in go.transform)
			SetLayer(child.gameObject, layer);
	}

	public static TextAsset Data(string file)
	{
		// Reads the named file from a Data folder next to the program; File.ReadAllText throws if
		// the file is not there.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file))) { name = file };
	}

	// The menu scene ------------------------------------------------------------------------------

	static void BuildMenu()
	{
		// Scene objects that other components look up; none of the fields below refer to them,
		// except GameManager2's mAdManager.
		new GameObject("SpriteToolBox").AddComponent<SpriteToolBox>();
		GameObject ads = new GameObject("AdManager");
		ads.AddComponent<Advertising>();

		// GlobalCanvas alone starts on the visible UI layer; the rest wait on HIDDEN_UI_LAYER
		// until the game moves them.
		GameObject global = Canvas("GlobalCanvas", UI_LAYER);
		GameObject menu = Canvas("MainMenuCanvas", HIDDEN_UI_LAYER);
		GameObject hud = Canvas("HUDCanvas", HIDDEN_UI_LAYER);
		GameObject endStats = Canvas("EndStatsCanvas", HIDDEN_UI_LAYER);
		GameObject pause = Canvas("PauseCanvas", HIDDEN_UI_LAYER);
		GameObject tutorialCanvas = Canvas("TutorialCanvas", HIDDEN_UI_LAYER);

		GameObject background = Ui("BackgroundImage", global);
		// Shadow, loading screen, triangle and logo start at alpha 0, present but unseen.
		GameObject shadow = Ui("UIShadow", global, 0f, 0f, 0f);
		GameObject loadingScreen = Ui("LoadingScreen", global, 0f, -300f, 0f);
		GameObject percentage = Label("LoadingPercentage", loadingScreen, "0%");
		GameObject disclaimer = Label("LoadingDisclaimer", global);
		GameObject triangle = Ui("Triangle", global, 0f, -400f, 0f);
		GameObject logo = Ui("Logo", triangle, 0f, 600f, 0f);
		GameObject cornerLoading = Ui("CornerLoading", global, 300f, 0f);

		// Menu: options first, so they have read their saved values when GameManager2 starts.
		GameObject menuGrid = Ui("MenuGrid", menu, 0f, -500f);
		GameObject playButton = Ui("PlayButton", menuGrid);
		GameObject creditsButton = Ui("CreditsButton", menuGrid);
		GameObject settingsButton = Ui("SettingsButton", menuGrid);
		GameObject twitterButton = Ui("TwitterButton", menuGrid);
		GameObject facebookButton = Ui("FacebookButton", menuGrid);
		GameObject optionButton = Ui("OptionsButton", menuGrid);
		GameObject settings = Ui("SettingsPanel", menuGrid);
		var options = new Dictionary<string, GameObject>();
		// Each pref name is both the button's object name and the PlayerPrefs key its
		// OptionsPreferenceItem reads; Program reads OPTION_MUSIC back after a toggle.
		foreach (string pref in new[] { "OPTION_MUSIC", "OPTION_SOUND", "OPTION_PARTICLES", "OPTION_ANALYTICS", "OPTION_COLOURFX", "OPTION_HD" })
		{
			GameObject button = Ui(pref, settings);
			OptionsPreferenceItem item = button.AddComponent<OptionsPreferenceItem>();
			item.mToggleText = Label("State", button);
			item.mPlayerPrefName = pref;
			// Kept by key so GameManager2's option fields can be set to these same buttons further
			// down.
			options[pref] = button;
		}
		// The panels and tabs are plain Ui objects under MenuGrid; only SettingsPanel holds the
		// option buttons.
		OptionsMenuController omc = Ui("OptionsMenu", menuGrid).AddComponent<OptionsMenuController>();
		omc.mSettingsPanel = settings;
		omc.mSettingsPanel2 = Ui("SettingsPanel2", menuGrid);
		omc.mSettingsTab = Ui("SettingsTab", menuGrid);
		omc.mHelpPanel = Ui("HelpPanel", menuGrid);
		omc.mHelpPanel2 = Ui("HelpPanel2", menuGrid);
		omc.mHelpTab = Ui("HelpTab", menuGrid);
		omc.mCreditsPanel = Ui("CreditsPanel", menuGrid);
		omc.mCreditsPanel2 = Ui("CreditsPanel2", menuGrid);
		omc.mCreditsTab = Ui("CreditsTab", menuGrid);
		omc.mResetStatsPanel = Ui("ResetStatsPanel", menuGrid);

		GameObject clipBoardButton = Ui("ClipBoardButton", menu, 500f, -300f);
		GameObject clipBoard = Ui("ClipBoard", menu, 350f, -100f);
		// One Label per total and per best; Program reads TotalSki, TotalStars, BestSki and
		// BestSpeed after opening the clipboard.
		ClipBoardController cbc = clipBoard.AddComponent<ClipBoardController>();
		cbc.mClipTotalSki = Label("TotalSki", clipBoard);
		cbc.mClipTotalStar = Label("TotalStars", clipBoard);
		cbc.mClipTotalAir = Label("TotalAir", clipBoard);
		cbc.mClipBestSki = Label("BestSki", clipBoard);
		cbc.mClipBestStars = Label("BestStars", clipBoard);
		cbc.mClipBestAir = Label("BestAir", clipBoard);
		cbc.mClipBestSpeed = Label("BestSpeed", clipBoard);
		cbc.mClipBestTricks = Label("BestTricks", clipBoard);

		// HUD and tutorial
		GameObject cornerHudScore = Ui("CornerHudScore", hud, -260f, -80f);
		// Both start at "0"; Program watches them through GameManager2's mHudDistText and
		// mHudStarText.
		GameObject hudDist = Label("HudDistance", cornerHudScore, "0");
		GameObject hudStars = Label("HudStars", cornerHudScore, "0");
		GameObject airtime = Ui("Airtime", hud, -200f, 0f);
		Label("AirtimeValue", airtime, "0");
		GameObject topText = Label("TopText", hud);
		TutorialController tutorial = new GameObject("TutorialController").AddComponent<TutorialController>();
		tutorial.mTutorialCanvas = tutorialCanvas;
		tutorial.mInstructions = Ui("Instructions", tutorialCanvas, 0f, 0f, 0f);
		// The two hints start 1800 units off to either side of the tutorial canvas.
		tutorial.mTapAnywhere = Ui("TapAnywhere", tutorialCanvas, -1800f, 100f);
		tutorial.mSwitchDirection = Ui("SwitchDirection", tutorialCanvas, 1800f, -100f);
		tutorial.mPawUp = Ui("PawUp", tutorialCanvas);
		tutorial.mPawDown = Ui("PawDown", tutorialCanvas);
		tutorial.mFingerInput = Ui("FingerInput", tutorialCanvas);
		// The paws and finger start inactive, so nothing shows them until the tutorial turns them
		// on.
		tutorial.mPawUp.SetActive(false);
		tutorial.mPawDown.SetActive(false);
		tutorial.mFingerInput.SetActive(false);

		// End stats
		GameObject[] stats = new GameObject[4];
		string[] statNames = { "Skiing", "Flying", "Speed", "Stars" };
		for (int i = 0; i < 4; i++)
		{
			// Four panels 300 apart from x = -450: at -450, -150, 150 and 450, all at y = 200.
			stats[i] = Ui(statNames[i], endStats, -450f + 300f * i, 200f);
			// Zero scale collapses each panel until it is scaled up; the Label inside holds the
			// value the end-stats watches read.
			stats[i].transform.localScale = Vector3.zero;
			Label(statNames[i] + "Value", stats[i], "0");
		}
		GameObject continueButton = Ui("ContinueButton", endStats, -800f, -55f, 0f);
		GameObject playEndStats = Ui("PlayButtonEndStats", endStats, 760f, -1500f, 0f);
		GameObject photoFrame = Ui("TwitterPhotoFrame", endStats, 0f, 1500f);
		GameObject photo = Ui("TwitterPhoto", photoFrame);
		GameObject currentQuests = Ui("CurrentQuests", endStats, -600f, -300f);
		// The quest lists stack their entries vertically; FinishRun reads every Text under
		// CurrentQuests.
		currentQuests.AddComponent<VerticalLayoutGroup>();
		GameObject completedQuests = Ui("CompletedQuests", menu, 0f, -600f);
		completedQuests.AddComponent<VerticalLayoutGroup>();

		// Pause
		GameObject cornerPause = Ui("CornerPause", global, 80f, 80f);
		GameObject cornerSwitch = Ui("CornerSwitch", global, 200f, -200f);
		GameObject pauseBear = Ui("PauseBear", pause, 0f, 300f, 0f);
		GameObject resumeButton = Ui("ResumeButton", pause, 0f, -200f, 0f);
		GameObject restartButton = Ui("RestartButton", pause, 300f, -200f, 0f);
		// Starts at "3" and inactive; the countdown watch prints only the texts it reads.
		GameObject countDown = Label("CountDown", global, "3");
		countDown.SetActive(false);

		// Built into the menu scene itself, not as a prefab, and handed to GameManager2 as
		// mBearyItemGO.
		GameObject beary = BuildBearyCollectible();

		// The loader
		GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
		// The loader gets the same objects as GameManager2 below, so both act on one set of
		// widgets.
		loader.mLoadingScreen = loadingScreen;
		loader.mLoadingPercentage = percentage;
		loader.mLoadingDisclaimer = disclaimer;
		loader.mLogo = logo;
		loader.mUIShadow = shadow;
		loader.mBackgroundImage = background;
		loader.mTriangle = triangle;
		loader.mPlayButton = playButton;
		loader.mCreditsButton = creditsButton;
		loader.mSettingsButton = settingsButton;
		loader.mTwitterButton = twitterButton;
		loader.mFacebookButton = facebookButton;
		loader.mGlobalCanvas = global;
		loader.mMainMenuCanvas = menu;

		// The menu camera: music first, then the game manager.
		GameObject menuCamera = new GameObject("MenuCamera");
		menuCamera.AddComponent<AudioSource>();
		GameObject music = Child("Music", menuCamera);
		music.AddComponent<AudioSource>();
		MusicController mc = music.AddComponent<MusicController>();
		mc.mMenuMusic = Clip("menu_music");
		mc.mGameLoop1 = Clip("game_loop");

		// Added after the music child, as the existing comment above requires; the rest of this
		// method only fills its fields.
		GameManager2 gm = menuCamera.AddComponent<GameManager2>();
		gm.googleAnalytics = menuCamera.AddComponent<GoogleAnalyticsV3>();
		gm.mAdManager = ads;
		gm.mPlayerPrefab = BuildPlayer();
		gm.mCottagePrefab = BuildCottage();
		gm.mBearyItemGO = beary;
		gm.uiIncrease = Clip("ui_increase");
		gm.uiConfirm = Clip("ui_confirm");
		gm.mScreenShotRenderTexture = new RenderTexture(512, 256, 16) { name = "ScreenShotTexture" };
		// Both fields are one render texture, and mRenderPanel and mTwitterPhotoEndStatsGO are one
		// photo object.
		gm.mRenderTex = gm.mScreenShotRenderTexture;
		gm.mRenderPanel = photo;
		gm.mTwitterPhotoEndStatsGO = photo;
		gm.mTwitterPhotoFrameEndStats = photoFrame;
		gm.mLogo = logo;
		gm.mTriangle = triangle;
		gm.mUIShadow = shadow;
		gm.mLoadingDisclaimer = disclaimer;
		gm.mBackgroundImage = background;
		gm.mCornerLoading = cornerLoading;
		gm.mContinueButton = continueButton;
		gm.mEndStatsCanvas = endStats;
		gm.mPlayButton = playButton;
		gm.mCreditsButton = creditsButton;
		gm.mSettingsButton = settingsButton;
		gm.mTwitterButton = twitterButton;
		gm.mFacebookButton = facebookButton;
		gm.mMainMenuCanvas = menu;
		gm.mMenuGrid = menuGrid;
		gm.mGlobalCanvas = global;
		gm.mResumeButton = resumeButton;
		gm.mCornerPause = cornerPause;
		gm.mCornerSwitch = cornerSwitch;
		gm.mPauseBear = pauseBear;
		gm.mRestartButton = restartButton;
		gm.mCountDownNum = countDown;
		gm.mPauseCanvas = pause;
		gm.mPlayButonEndStats = playEndStats;
		gm.mCornerHudScore = cornerHudScore;
		gm.mHudDistText = hudDist;
		gm.mHudStarText = hudStars;
		gm.mClipBoardButton = clipBoardButton;
		gm.mClipBoard = clipBoard;
		gm.mHUDCanvas = hud;
		gm.mTutorialControllerGO = tutorial.gameObject;
		gm.mSkiing = stats[0];
		gm.mFlying = stats[1];
		gm.mSpeed = stats[2];
		gm.mStars = stats[3];
		gm.mCurrentQuestsList = currentQuests;
		gm.mCompletedQuestsList = completedQuests;
		// Each sprite wraps its own 4x4 texture, whole and pivoted at its centre; QuestManager
		// gets separate copies in BuildGame.
		gm.mQuestSprite = Sprite.Create(Tex("quest"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		gm.mQuestCompleteSprite = Sprite.Create(Tex("quest_complete"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		gm.mOptionButton = optionButton;
		gm.mOptionMusic = options["OPTION_MUSIC"];
		gm.mOptionSound = options["OPTION_SOUND"];
		gm.mOptionParticle = options["OPTION_PARTICLES"];
		gm.mOptionAnalytics = options["OPTION_ANALYTICS"];
		gm.mOptionColourFX = options["OPTION_COLOURFX"];
		gm.mOptionHD = options["OPTION_HD"];
		gm.mTopText = topText;
		gm.mAirtime = airtime;
	}

	static GameObject Canvas(string name, int layer)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.layer = layer;
		return go;
	}

	/// <summary>The item that Beary wants, laid on the track: one child per item, shown by SwitchToItem.</summary>
	static GameObject BuildBearyCollectible()
	{
		GameObject beary = new GameObject("BearyCollectible");
		// The tag and the 2.5 m trigger sphere are what the skier meets on the track.
		beary.tag = "BearyItem";
		beary.AddComponent<BearyCollectible>();
		Sphere(beary, 2.5f, true);
		// One child for each itemName below COUNT, all raised 1.22 m and hidden by Item.
		for (int i = 0; i < (int)BearyItemsController.itemName.COUNT; i++)
			Item((BearyItemsController.itemName)i, beary).transform.localPosition = new Vector3(0f, 1.22f, 0f);
		return beary;
	}

	/// <summary>One of Beary's items, hidden until shown.</summary>
	static BearyItem Item(BearyItemsController.itemName name, GameObject parent)
	{
		// Named after the enum value; Mesh gives it a renderer.
		GameObject item = Child(name.ToString(), parent);
		BearyItem bi = item.AddComponent<BearyItem>();
		bi.mItemName = name;
		Mesh(item);
		// Deactivated last, after the component and renderer are in place.
		item.SetActive(false);
		return bi;
	}

	/// <summary>Beary's cottage: Beary and the shelf of collected items, all hidden until earned.</summary>
	static GameObject BuildCottage()
	{
		// A prefab from Host, so it is not placed in the scene here.
		GameObject cottage = Host.Prefab("Cottage");
		BearyItemsController bic = cottage.AddComponent<BearyItemsController>();
		bic.mJSONBearyItems = Data("beary_items.json");
		bic.mCompletedItemsAudio = Clip("beary_all_done");
		bic.mCurrentItemAudio = Clip("beary_wants_sunglasses");
		bic.mBearySunglassesMesh = new UnityEngine.Mesh { name = "beary_sunglasses" };
		bic.mBearyGO = Child("Beary", cottage);
		bic.mBearyGO.AddComponent<SkinnedMeshRenderer>().sharedMesh = new UnityEngine.Mesh { name = "beary" };
		bic.mBearyItemsContainer = Child("Items", cottage);
		// Starts at 1, so value 0 gets no shelf item. Each dialog clip is named "beary_wants_"
		// plus the lowercased enum name.
		for (int i = 1; i < (int)BearyItemsController.itemName.COUNT; i++)
		{
			var name = (BearyItemsController.itemName)i;
			Item(name, bic.mBearyItemsContainer).mItemDialog = Clip("beary_wants_" + name.ToString().ToLower());
		}
		return cottage;
	}

	/// <summary>The skier: a small sphere whose mass and drag keep the speed near MoveCharacter's aim.</summary>
	static GameObject BuildPlayer()
	{
		GameObject player = Host.Prefab("Player");
		Rigidbody rb = player.AddComponent<Rigidbody>();
		// With mass 1 and drag 0.5 the speed settles where MoveCharacter's push balances the drag;
		// frozen rotation keeps the sphere upright.
		rb.mass = 1f;
		rb.drag = 0.5f;
		rb.freezeRotation = true;
		Sphere(player, 0.5f);
		AudioSource slide = player.AddComponent<AudioSource>();
		slide.clip = Clip("slide_loop");
		slide.loop = true;
		SoundManager sm = player.AddComponent<SoundManager>();
		foreach (string clip in new[] { "snowLand", "treeHit", "rockHit", "collectibleHit", "rampHit", "liftHit", "flagHit", "hutHit", "tronHit1", "tronHit2", "tronHit3", "tronHit4", "fenceHit", "bearyGreeting", "bearyGotItem" })
			typeof(SoundManager).GetField(clip).SetValue(sm, Clip(clip));
		sm.mBearyThanks_.Add(Clip("beary_thanks"));
		sm.mBearyEncourage_.Add(Clip("beary_encourage"));

		MoveCharacter move = player.AddComponent<MoveCharacter>();
		// Kept disabled until a run starts; Program's sky watch uses this flag to tell whether a
		// run is on.
		move.enabled = false;

		GameObject camera = Child("Main Camera", player);
		// The MainCamera tag is what lets Camera.main find this camera, which Sky reads the colour
		// grading from.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraShaker>();
		// Sky reads LutTexture from this component and reports a null one as "sunny".
		camera.AddComponent<AmplifyColorEffect>().BlendAmount = 0.5f;

		move.mPlayerAnimated = Child("Dude", player);
		move.mAnimatedDude = Child("Animated", move.mPlayerAnimated);
		move.mAnimatedDude.AddComponent<Animator>();
		GameObject body = Child("Body", move.mAnimatedDude);
		Mesh(body);
		move.mPlayerRagdoll = Child("Ragdoll", player);
		// One ragdoll bone per mirrored part (the animated root and its body), each with a
		// Rigidbody and RagdollGravity pointing back at that part and at the player.
		foreach (Transform part in new[] { move.mAnimatedDude.transform, body.transform })
		{
			GameObject bone = Child(part.name + "Bone", move.mPlayerRagdoll);
			bone.AddComponent<Rigidbody>();
			RagdollGravity rg = bone.AddComponent<RagdollGravity>();
			rg.mMirror = part.gameObject;
			rg.mDudeParent = player;
		}
		// The ragdoll starts off, so only the animated figure is active at first.
		move.mPlayerRagdoll.SetActive(false);
		move.mPlayerShadow = Child("Shadow", player);
		Mesh(move.mPlayerShadow);

		move.mScreenshotCamera = Child("ScreenshotCamera", player);
		// Renders into its own 512x256 texture, not the screen, and starts inactive.
		move.mScreenshotCamera.AddComponent<Camera>().targetTexture = new RenderTexture(512, 256, 16) { name = "photo" };
		move.mScreenshotCamera.AddComponent<ScreenShotCameraController>();
		move.mScreenshotLogo = Ui("ScreenshotLogo", move.mScreenshotCamera);
		move.mScreenshotCamera.SetActive(false);

		move.mLeftTrail = Child("LeftTrail", player);
		move.mLeftTrail.AddComponent<TrailRenderer>();
		move.mRightTrail = Child("RightTrail", player);
		move.mRightTrail.AddComponent<TrailRenderer>();
		move.mLeftSnowParticle = Child("LeftSnow", player);
		move.mLeftSnowParticle.AddComponent<ParticleSystem>().loop = true;
		move.mRightSnowParticle = Child("RightSnow", player);
		move.mRightSnowParticle.AddComponent<ParticleSystem>().loop = true;
		// Parented to the camera, unlike the trails and snow, so the storm stays in view.
		move.mSnowStormParticle = Child("SnowStorm", camera);
		move.mSnowStormParticle.AddComponent<ParticleSystem>().loop = true;
		move.mSnowStormParticle.AddComponent<AudioSource>().volume = 0.4f;
		move.mBackground1 = Child("Background1", camera);
		move.mBackground2 = Child("Background2", camera);
		move.mBackground3 = Child("Background3", camera);
		move.mBackground4 = Child("Background4", camera);
		foreach (GameObject bg in new[] { move.mBackground1, move.mBackground2, move.mBackground3, move.mBackground4 })
			Mesh(bg, Mat(bg.name));
		move.mHudBackground = Tex("hud_background");
		move.mHudSkin = new GUISkin();
		move.mSunsetLUT = Tex("lut_sunset");
		move.mNightLUT = Tex("lut_night");
		move.mTronLUT = Tex("lut_tron");
		return player;
	}

	// The game scene --------------------------------------------------------------------------------

	static void BuildGame()
	{
		// The skier never touches what sits on the hidden layer.
		Physics.IgnoreLayerCollision(0, HIDDEN_LAYER, true);

		MaterialsController materials = new GameObject("MaterialsController").AddComponent<MaterialsController>();
		materials.mTreeMaterial1 = Mat("tree1");
		materials.mTreeMaterial2 = Mat("tree2");
		materials.mTreeMaterial3 = Mat("tree3");

		GameObject manager = new GameObject("RingTileManager");
		// The three tiles are separate prefabs; the first is also the start tile.
		RingWorldGenerator rwg = manager.AddComponent<RingWorldGenerator>();
		rwg.mTile = BuildRingTile("RingTile1");
		rwg.mTile2 = BuildRingTile("RingTile2");
		rwg.mTile3 = BuildRingTile("RingTile3");
		rwg.mStartTile = rwg.mTile;

		QuestManager qm = manager.AddComponent<QuestManager>();
		// Level 1 and quests.json from the Data folder; the quest box prefab holds an Image and a
		// QuestText label.
		qm.mQuestLevel = 1;
		qm.mJSONQuests = Data("quests.json");
		qm.mQuestSprite = Sprite.Create(Tex("quest"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		qm.mQuestCompleteSprite = Sprite.Create(Tex("quest_complete"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		GameObject box = Host.Prefab("QuestBox");
		box.AddComponent<Image>();
		Label("QuestText", box);
		qm.mQuestBoxPrefab = box;
	}

	/// <summary>
	/// One ring tile. Its pieces start hidden; RingTileManager2 lays one per grid cell from its
	/// containers. The trigger that reloads a tile is first touched just after the skier enters the
	/// tile three before it, so the three tiles shown at a restart are not reloaded again on the
	/// same lap, and the tile four behind, which the reload hides, has been left.
	/// </summary>
	public static GameObject BuildRingTile(string name)
	{
		// Built as a prefab; every piece below stays hidden until it is laid, through the layer
		// change at the end.
		GameObject tile = Host.Prefab(name);
		RingTileManager2 rtm = tile.AddComponent<RingTileManager2>();

		GameObject trigger = Child("TileTrigger", tile);
		// 33 m past that boundary: the skier (0.5 m) first touches the 32 m sphere just after crossing it.
		Surface(trigger, -TILE_ANGLE / 2f - 3f * TILE_ANGLE + (float)(33.0 / GROUND_RADIUS * 180.0 / Math.PI), 0f);
		trigger.AddComponent<RingTileController>();
		Sphere(trigger, 32f, true);

		rtm.mGround = Child("ground", tile);
		// The ground collider is the whole planet as one sphere at the tile's origin, so a skier
		// on any tile stands on it.
		Sphere(rtm.mGround, GROUND_RADIUS);
		rtm.mTronGround = Child("TronGround", tile);
		// The tron ground carries its own planet-sized sphere in a child.
		Sphere(Child("ground", rtm.mTronGround), GROUND_RADIUS);
		rtm.mTree = Child("Trees", tile);
		for (int i = 0; i < 2; i++)
		{
			GameObject tree = Child("Tree", rtm.mTree);
			// Two trees at -3 and +3 degrees, at z = 38 and -38, outside the 54 m band the rows
			// cover.
			Surface(tree, -3f + 6f * i, i == 0 ? 38f : -38f);
			TreeController tc = tree.AddComponent<TreeController>();
			tc.mTreeGO = Child("TreeMesh", tree);
			Mesh(tc.mTreeGO);
		}
		rtm.mMountain = Child("Mountains", tile);
		GameObject mountain = Child("mountain", rtm.mMountain);
		Surface(mountain, 0f, 50f);
		Sphere(mountain, 8f);
		rtm.mTronArch = Child("TronArch", tile);
		GameObject arch = Child("Tron_Arch", rtm.mTronArch);
		Surface(arch, 0f, -45f);
		Sphere(arch, 4f);
		rtm.mStartLine = Child("StartLine", tile);
		GameObject banner = Child("StartBanner", rtm.mStartLine);
		// The start banner floats 4 m up, 4 degrees before the tile centre.
		Surface(banner, -4f, 0f, 4f);
		Mesh(banner);

		// 18 slots in row-major order (index row * 6 + col), named "row_col".
		for (int row = 0; row < 3; row++)
			for (int col = 0; col < 6; col++)
			{
				GameObject slot = Child(row + "_" + col, tile);
				// Column centres run from -4.6875 to 4.6875 degrees; row 0 is at z = 18, row 2 at
				// z = -18.
				Surface(slot, -TILE_ANGLE / 2f + COLUMN_ANGLE * (col + 0.5f), (1 - row) * ROW_WIDTH);
				rtm.mTileSlots.Add(slot);
			}

		rtm.m3x6SlalomContainer = Child("3x6Slalom", tile);
		GameObject slalom = Child("Slalom", rtm.m3x6SlalomContainer);
		Surface(slalom, 0f, 0f);
		for (int i = 0; i < 3; i++)
			Obstacle(i % 2 == 0 ? "SlalomFlag" : "SlalomFlag2", slalom, 0.4f, -3f + 3f * i, i % 2 == 0 ? 22f : -22f);
		StarLine(slalom, 0f);
		rtm.m3x6EasyContainer = Child("3x6Easy", tile);
		GameObject easy = Child("Easy", rtm.m3x6EasyContainer);
		Surface(easy, 0f, 0f);
		StarLine(easy, -2f);
		MultiStarController chain = easy.AddComponent<MultiStarController>();
		for (int i = 0; i < 3; i++)
			chain.mStars.Add(Star(easy, 1f + 1.5f * i, 0f));

		rtm.m1x1Container = Child("1x1", tile);
		// Seven pieces: three trees, one hut, two stars and one ramp.
		string[] singles = { "Tree2Collider", "Tree2Collider", "Hut", "Star", "Star", "Tree2Collider", "Ramp" };
		foreach (string s in singles)
		{
			GameObject piece = Child("Piece1x1", rtm.m1x1Container);
			if (s == "Star")
				Star(piece, 0f, 0f);
			else if (s == "Ramp")
				Obstacle("Ramp", piece, 2.5f, 0f, 0f, -4.5f);
			else
				Obstacle(s, piece, 1f, 0f, 0f);
		}
		rtm.m2x1Container = Child("2x1", tile);
		for (int i = 0; i < 5; i++)
		{
			GameObject piece = Child("Piece2x1", rtm.m2x1Container);
			Obstacle("Fence", piece, 1f, 0f, 0f);
			// Two fences one row apart, at z = 0 and 18, so a piece covers two rows.
			Obstacle("Fence", piece, 1f, 0f, ROW_WIDTH);
		}
		rtm.m3x1Container = Child("3x1", tile);
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Child("Piece3x1", rtm.m3x1Container);
			// Lifts at z = 24 and -24, just beyond the outer rows.
			Obstacle("SkiLift", piece, 1f, 0f, ROW_WIDTH + 6f);
			Obstacle("SkiLift", piece, 1f, 0f, -ROW_WIDTH - 6f);
		}
		rtm.m1x3Container = Child("1x3", tile);
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Child("Piece1x3", rtm.m1x3Container);
			Obstacle("Hut", piece, 2f, 0f, 0f);
			Star(piece, -COLUMN_ANGLE, 0f);
			// A hut of radius 2 with a star one column before and after it.
			Star(piece, COLUMN_ANGLE, 0f);
		}
		rtm.m2x3Container = Child("2x3", tile);
		// Same low-bump layout as the ramp: radius 3 lowered by 5.5 leaves the top 0.5 m above the
		// surface.
		Obstacle("Large_Cliff", Child("Piece2x3", rtm.m2x3Container), 3f, 0f, 0f, -5.5f);
		rtm.mTronContainer = Child("Tron", tile);
		for (int i = 0; i < 8; i++)
		{
			GameObject piece = Child("TronPiece", rtm.mTronContainer);
			GameObject cube = Obstacle(i % 2 == 0 ? "tron_cube" : "tron_pyramid", piece, 0.8f, 0f, 0f);
			Mesh(cube);
			// Even pieces get a cube with GridCubeController, odd ones a pyramid with
			// GridObjectFlicker: four of each.
			if (i % 2 == 0)
				cube.AddComponent<GridCubeController>();
			else
				cube.AddComponent<GridObjectFlicker>();
		}

		// Every direct child but the trigger is hidden along with its whole subtree; the trigger
		// alone is active.
		foreach (Transform child in tile.transform)
			if (child.gameObject != trigger)
				SetLayer(child.gameObject, HIDDEN_LAYER);
		trigger.layer = ACTIVE_LAYER;
		return tile;
	}

	/// <summary>A solid sphere standing on the surface, at an angle and z within its piece.</summary>
	static GameObject Obstacle(string name, GameObject piece, float radius, float angle, float z, float height = 0f)
	{
		GameObject go = Child(name, piece);
		// Lifting by the radius rests the sphere on the surface; a negative height sinks it.
		Place(go, angle, z, radius + height);
		Sphere(go, radius);
		return go;
	}

	/// <summary>Places on the surface in a piece's own frame, whose origin is on the surface.</summary>
	static void Place(GameObject go, float angle, float z, float height)
	{
		Surface(go, angle, z, height);
		// Subtracting the radius takes away the piece's own height, so angle 0 at height h lands
		// at (0, h, z). At 4 degrees and height 0.5 it lands near (20.16, -0.20, z), dropping with
		// the curve.
		go.transform.localPosition -= new Vector3(0f, GROUND_RADIUS, 0f);
	}

	/// <summary>A star: a trigger tagged Collectible with the pyramid that is pulled in.</summary>
	static GameObject Star(GameObject piece, float angle, float z)
	{
		GameObject star = Child("Star", piece);
		star.tag = "Collectible";
		Place(star, angle, z, 0.5f);
		// The pickup sphere is centred 0.5 m up, with the pulled-in pyramid 1.22 m above it.
		Sphere(star, 2.5f, true);
		Collectible c = star.AddComponent<Collectible>();
		c.mPyramidGO = Child("Pyramid", star);
		c.mPyramidGO.transform.localPosition = new Vector3(0f, 1.22f, 0f);
		Mesh(c.mPyramidGO);
		return star;
	}

	/// <summary>A line of stars across the slope, close enough that a skier on it always meets one.</summary>
	static void StarLine(GameObject piece, float angle)
	{
		// Nine stars from z = -24 to 24. A 2.5 m trigger plus the skier's 0.5 m reaches 3 m, which
		// matches half the 6 m spacing, so the reach has no gaps from -27 to 27.
		for (float z = -24f; z <= 24f; z += 6f)
			Star(piece, angle, z);
	}
}
