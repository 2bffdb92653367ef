/*
 * Runs the scene's screen flow between a start/menu screen, active play, a pause overlay and an
 * end-of-run stats screen. Canvases are shown or hidden by moving them between two layers, and UI
 * elements are animated through SpriteToolBox. Start waits for the ring tile manager object, then
 * fromLoaderToGameManager waits for world generation before RestartGame builds a player on
 * mStartingRingTile and LoaderToBearyCottage shows the menu. Button handlers stop running
 * coroutines, set gameState_ and start one transition coroutine, gated on the player's
 * MoveCharacter being disabled. EndStats sends run figures to analytics, counts the stats up, and
 * rebuilds the world and player behind the stats screen for the next run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager2 : MonoBehaviour {
	
	/// <summary>
	/// Update reads this state to decide whether Space starts a run and whether input skips the
	/// stats count-up.
	/// </summary>
	public enum GameState { START, MENU, GAME, ENDSTATS, SETTINGS};
	private GameState gameState_;
	public GoogleAnalyticsV3 googleAnalytics;

	public GameObject mAdManager;
	public GameObject mPlayerObject;
	public GameObject mPlayerPrefab;
	public GameObject mCottagePrefab;
	public GameObject mCottageObject;
	private BearyItemsController bic_;
	public GameObject mBearyItemGO;
	public GameObject mItemToScale;

	/// <summary>
	/// Runs of 1 to 20 metres count as quick restarts: the world is not regenerated and
	/// mStartingRingTile stays put. A distance of 0 or over 20 (for example 25) advances the tile
	/// in GUItoEndStats and regenerates the world in RestartGame.
	/// </summary>
	public const int QUICK_RESTART_DISTANCE = 20;

	/// <summary>
	/// Seconds the switch button stays on screen after a run starts before Update slides it away.
	/// </summary>
	private const  float SWITCH_BUTTON_UPTIME = 10.0f;

	/// <summary>
	/// Layer 5 is Unity's built-in UI layer; canvases are shown by being put on it and hidden by
	/// being moved to HIDDEN_UI_LAYER, not by being deactivated.
	/// </summary>
	private const int UI_LAYER = 5;
	private const int HIDDEN_UI_LAYER = 11;
	/// <summary>
	/// Index into rwg_.ringTiles_ where the cottage and the player are placed. It wraps from 31
	/// back to 0 and must stay below the tile count.
	/// </summary>
	public static int mStartingRingTile;
	public bool mBearySunglasses;

	public AudioClip uiIncrease;
	public AudioClip uiConfirm;

	public float mSkiDistance;
	public float mFlyDistance;
	public float mTopSpeed;
	public float mStarsCollected;
	public float mTricksCount;
	/// <summary>
	/// Shared animated counter for all four end stats. statsIncrementerInt_ holds its truncated
	/// value and statsIncrementerCounter_ the last whole number a tick sound was played for.
	/// </summary>
	private float statsIncrementer_;
	private int statsIncrementerInt_;
	private int statsIncrementerCounter_;

	private float screenHeightWidth_;
	public RenderTexture mScreenShotRenderTexture;
	private Texture2D twitterPhotoTexture_;
	private Sprite twitterPhotoSprite_;
	public GameObject mTwitterPhotoEndStatsGO;
	public GameObject mTwitterPhotoFrameEndStats;
	
	public int mReloadCounter;
	private bool twitterPhotoTaken_ = true;
	public RenderTexture mRenderTex;
	public GameObject mRenderPanel;
	public bool mBonusRound;

	public GameObject mLogo;
	public GameObject mTriangle;
	public GameObject mUIShadow;
	public GameObject mLoadingDisclaimer;
	public GameObject mBackgroundImage;
	public GameObject mCornerLoading;

	//END STATS
	public GameObject mContinueButton;
	public GameObject mEndStatsCanvas;
	public GameObject mPlayButton;
	public GameObject mCreditsButton;
	public GameObject mSettingsButton;

	public GameObject mTwitterButton;
	public GameObject mFacebookButton;


	// MENU
	public GameObject mMainMenuCanvas;
	public GameObject mMenuGrid;
	public GameObject mGlobalCanvas;

	//PAUSE MENU
	public GameObject mResumeButton;
	public GameObject mCornerPause;
	public GameObject mCornerSwitch;
	public GameObject mPauseBear;
	public GameObject mRestartButton;
	public GameObject mCountDownNum;
	public GameObject mPauseCanvas;
	public GameObject mPlayButonEndStats;

	//HUD
	public GameObject mCornerHudScore;
	public GameObject mHudDistText;
	public GameObject mHudStarText;

	//CLIPBOARD
	public GameObject mClipBoardButton;
	public GameObject mClipBoard;

	public GameObject mHUDCanvas;
	public  GameObject mTutorialControllerGO;

	//RING STUFS
	private RingWorldGenerator rwg_;


	//END STATS

	public GameObject mSkiing;
	public GameObject mFlying;
	public GameObject mSpeed;
	public GameObject mStars;


	
	private QuestManager qm_;
	
	public GameObject mCurrentQuestsList;
	public GameObject mCompletedQuestsList;
	public GameObject mQuest1;
	public GameObject mQuest2;
	public GameObject mQuest3;
	
	public Sprite mQuestSprite;
	public Sprite mQuestCompleteSprite;
	private List<object> quests_ = new List<object>();
	/// <summary>
	/// Seconds until the cottage item line may play again. It is set to 30 after playing, and
	/// Update counts it down.
	/// </summary>
	public float bearySpeachCooldown_ = 0.0f;

	//MAIN MENU
	public GameObject mOptionButton;
	/// <summary>
	/// Debounce for the options button: 0.2 s after each accepted press.
	/// </summary>
	private float optionsButtonCooldown_;
	/// <summary>
	/// True while the menu grid is raised to show the options.
	/// </summary>
	private bool optionsUp_;
	public GameObject mOptionMusic;
	public GameObject mOptionSound;
	public GameObject mOptionParticle;
	public GameObject mOptionAnalytics;
	public GameObject mOptionColourFX;
	public GameObject mOptionHD;
	
	private MusicController mc_;
	
	
	//SETTINGS
	public GameObject mTopText;


	public GameObject mAirtime;

	/// <summary>
	/// Debounce shared by the clipboard open and close actions.
	/// </summary>
	private float clipBoardButtonCooldown_;

	/// <summary>
	/// Positive values count down. The first frame at or below 0 (but above -1) hides the button
	/// and sets -2, so the slide-out happens once. For example, 10 reaches 0 after ten seconds and
	/// is then parked at -2.
	/// </summary>
	private float switchButtonCooldown;


	/// <summary>
	/// menuLoaded_ lets Space start a run in the START state. endScreenLoaded_ stays false for the
	/// whole stats screen, so input can skip the count-up.
	/// </summary>
	private bool menuLoaded_;
	private bool endScreenLoaded_;
	// Use this for initialization
	IEnumerator Start () {
		// Music mute follows the stored music preference before anything else runs.
		mc_ = transform.GetComponentInChildren<MusicController>();

		if(mOptionMusic.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
			mc_.Mute(false);
		else
			mc_.Mute(true);

		mHudDistText.GetComponent<Text>().text = "0";
		mHudStarText.GetComponent<Text>().text = "0";

		// The HUD stays hidden until GUItoGame puts it on the UI layer.
		mHUDCanvas.layer = HIDDEN_UI_LAYER;


		mBearySunglasses = false;

		// The first run of a session starts on tile 1.
		mStartingRingTile = 1;
		
		// The cottage's items controller and the collectible are linked in both directions here.
		// RestartGame later parents the cottage to the starting tile.
		mCottageObject = (GameObject)Instantiate(mCottagePrefab, Vector3.zero, Quaternion.identity);
		bic_ = mCottageObject.GetComponent<BearyItemsController>();
		bic_.mBearyCollectible = mBearyItemGO.GetComponent<BearyCollectible>();
		bic_.mGM = this;
		mBearyItemGO.GetComponent<BearyCollectible>().mBIC = bic_;
		
		// Polls once per frame until an object named RingTileManager exists, because the generator
		// and quest manager are read from it below.
		while(GameObject.Find ("RingTileManager") == null)
			yield return null;

		Destroy(GameObject.Find("GameLoader"));

		gameState_ = GameState.START;
		GoogleAnalytics.Client.SendScreenHit("Game Stats");

		GameObject rtl = GameObject.Find("RingTileManager");
		rwg_ = rtl.transform.GetComponent<RingWorldGenerator>();
		qm_ = rtl.transform.GetComponent<QuestManager>();
		
		screenHeightWidth_ = Screen.height + Screen.width;
		StartCoroutine(fromLoaderToGameManager());
		
	}
	
	IEnumerator fromLoaderToGameManager(){

		// The menu canvas becomes visible while the world is still generating.
		mMainMenuCanvas.layer = UI_LAYER;

		// RestartGame indexes rwg_.ringTiles_, so it must wait until generation reports done.
		while(!rwg_.mDoneGenerating)
			yield return null;
		statsIncrementer_ = 0.0f;
		
		RestartGame();

		mLoadingDisclaimer.GetComponent<Text>().text = "It's snowing!!"; 
		yield return new WaitForSeconds(2);

		SpriteToolBox.FadeOutSprite(mBackgroundImage, 4.0f);

		mLoadingDisclaimer.GetComponent<Text>().text = "Ready to go!";
		yield return new WaitForSeconds(0.5f);
		mLoadingDisclaimer.SetActive(false);
		Destroy(mLoadingDisclaimer);

		// Passes false because RestartGame has already run above.
		StartCoroutine(LoaderToBearyCottage(false));
	}

	// Update is called once per frame
	void Update () {

		// For example, ResumeGame adds 4 to a parked -2, giving 2. Two seconds later the value
		// falls through 0 and the button hides again.
		if(switchButtonCooldown > 0.0f)
			switchButtonCooldown -= Time.deltaTime;
		else if(switchButtonCooldown <= 0.0f && switchButtonCooldown > -1.0f)
		{
			switchButtonCooldown = -2.0f;
			SpriteToolBox.MoveSprite(mCornerSwitch, 200.0f, -200.0f, 4.0f);
		}

		// Each debounce timer only counts down while positive. A press is accepted once its timer
		// is at or below 0.
		if(clipBoardButtonCooldown_ > 0.0f)
			clipBoardButtonCooldown_ -= Time.deltaTime;

		
		if(optionsButtonCooldown_ > 0.0f)
			optionsButtonCooldown_ -= Time.deltaTime;
		
		
		if(bearySpeachCooldown_ > 0.0f)
			bearySpeachCooldown_ -= Time.deltaTime;
		

		// && binds tighter than ||, so Space starts play in START only once the menu has loaded,
		// but at any time in MENU.
		if(GameState.START == gameState_ && menuLoaded_ || gameState_ == GameState.MENU)		
		{
			if (Input.GetKeyDown (KeyCode.Space)) {
				PlayButtonAction();
				
			}
		}
		
		// While the stats count up, a click, Start, Submit or Space jumps the counter to the ski
		// distance, so the count-up loop in GUItoEndStats finishes on its next pass. A zero
		// distance needs no skip, because that loop's first pass already ends it.
		if (gameState_ == GameState.ENDSTATS && !endScreenLoaded_) {
		if (Input.GetMouseButton(0) || Input.GetButton("Start") || Input.GetButton("Submit") || Input.GetKeyDown (KeyCode.Space)) {
					if(mSkiDistance != 0.0)
						statsIncrementer_ = mSkiDistance;
				}
			}
	}

	/// <summary>
	/// Starts a run from the menu. It acts only while the player's MoveCharacter is disabled, so
	/// presses during a run do nothing.
	/// </summary>
	public void PlayButtonAction(){
		if (mPlayerObject!=null && !mPlayerObject.GetComponent<MoveCharacter>().enabled) {
			// Stopping both this object's and SpriteToolBox's coroutines cancels any menu
			// animation still running, so it does not fight GUItoGame's moves.
			SpriteToolBox.instance.StopAllCoroutines();
			StopAllCoroutines();

			mPlayerObject.GetComponent<MoveCharacter>().enabled = true;
			mPlayerObject.GetComponent<MoveCharacter>().gm_ = this;
			if(mBonusRound){
				mPlayerObject.GetComponent<MoveCharacter>().activateBonusRound();
			}
			StartCoroutine(GUItoGame());
		
			
			gameState_ = GameState.GAME;
			GoogleAnalytics.Client.SendScreenHit("Game");
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so one of the three captions is
	/// chosen. Each is shared with the texture that SetTwitterTexture last stored.
	/// </summary>
	public void TweetPhotoAction(){
		string tweet;
		switch(Random.Range (0, 3)){
		case 0:
			tweet = "Just chillin'. " + mSkiDistance.ToString() + "m #ArcadeSkidaddle";
			UM_ShareUtility.TwitterShare(tweet, twitterPhotoTexture_);
			break;
		case 1:
			tweet = "Stayin' Rad! " + mSkiDistance.ToString() + "m #ArcadeSkidaddle";
			UM_ShareUtility.TwitterShare(tweet, twitterPhotoTexture_);
			break;
		case 2:
			tweet = "Gnarly crash. " + mSkiDistance.ToString() + "m #ArcadeSkidaddle";
			UM_ShareUtility.TwitterShare(tweet, twitterPhotoTexture_);
			break;
		default:
			tweet = "Gnarly crash. " + mSkiDistance.ToString() + "m #ArcadeSkidaddle";
			UM_ShareUtility.TwitterShare(tweet, twitterPhotoTexture_);
			break;
		}
	}

	/// <summary>
	/// Leaves the stats screen for the menu, under the same MoveCharacter-disabled gate as
	/// PlayButtonAction.
	/// </summary>
	public void ContinueButtonAction(){
		if (mPlayerObject!=null && !mPlayerObject.GetComponent<MoveCharacter>().enabled) {
			SpriteToolBox.instance.StopAllCoroutines();
			StopAllCoroutines();


			StartCoroutine(EndStatstoBearyCottage());
			
			gameState_ = GameState.MENU;
			GoogleAnalytics.Client.SendScreenHit("Menu");
		}
	}

	/// <summary>
	/// Goes from the stats screen straight into a new run. EndStatstoGame re-enables the player
	/// itself.
	/// </summary>
	public void ReplayButtonAction(){
		if (mPlayerObject!=null && !mPlayerObject.GetComponent<MoveCharacter>().enabled) {
			SpriteToolBox.instance.StopAllCoroutines();
			StopAllCoroutines();


			StartCoroutine(EndStatstoGame());
			
			
			gameState_ = GameState.GAME;
			GoogleAnalytics.Client.SendScreenHit("Game");
		}
	}

	/// <summary>
	/// Opens the clipboard by sliding its button off to x 500 and the board in to x -350.
	/// ClipBoardAction reverses both moves.
	/// </summary>
	public void ClipBoardButtonAction(){
		if(clipBoardButtonCooldown_ <= 0.0f)
		{
		SpriteToolBox.instance.StopAllCoroutines();
		SpriteToolBox.MoveSprite(mClipBoardButton, 500.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 5.0f);
		SpriteToolBox.MoveSprite(mClipBoard, -350.0f, mClipBoard.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);
		clipBoardButtonCooldown_ = 0.2f;
		}
	}
	
	public void OptionsButtonAction(){
		
		if(optionsButtonCooldown_ <= 0.0f)
		{
			SpriteToolBox.instance.StopAllCoroutines();
			
			// Toggles the menu grid between y 200 (closed) and y 850 (options shown). Opening the
			// options also clears the clipboard and its button out of the way.
			if(optionsUp_)
			{
				optionsUp_ = false;
				SpriteToolBox.MoveSprite(mMenuGrid, mMenuGrid.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 2.0f);
				
				SpriteToolBox.MoveSprite(mClipBoardButton, 100.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 5.0f);
			}
			else
			{
				optionsUp_ = true;
				SpriteToolBox.MoveSprite(mMenuGrid, mMenuGrid.GetComponent<RectTransform>().anchoredPosition.x, 850.0f, 2.0f);
				
				SpriteToolBox.MoveSprite(mClipBoardButton, 500.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 5.0f);
				SpriteToolBox.MoveSprite(mClipBoard, 350.0f, mClipBoard.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);
			}
			
			optionsButtonCooldown_ = 0.2f;
		}
	}

	public void ClipBoardAction(){
		if(clipBoardButtonCooldown_ <= 0.0f)
		{
			SpriteToolBox.instance.StopAllCoroutines();
			SpriteToolBox.MoveSprite(mClipBoardButton, 100.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);
			SpriteToolBox.MoveSprite(mClipBoard, 350.0f, mClipBoard.GetComponent<RectTransform>().anchoredPosition.y, 5.0f);
			clipBoardButtonCooldown_ = 0.2f;
		}
	}

	public void FacebookAction(){
		Application.OpenURL("https://www.facebook.com/pages/Bravevio/000000000000000");
	}

	public void TwitterAction(){
		Application.OpenURL("http://twitter.com/bravevio");
	}

	public void BravevioAction(){
		Application.OpenURL("http://bravevio.example");
	}

	/// <summary>
	/// Flips the stored preference, then mutes or unmutes the music controller to match.
	/// </summary>
	public void ToggleMusicAction(){
		mOptionMusic.GetComponent<OptionsPreferenceItem>().ToggleOption();
		if(mOptionMusic.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
			mc_.Mute(false);
		else
			mc_.Mute(true);
	}
	
	/// <summary>
	/// Applies only to the current player. RestartGame reapplies the mute to each new player it
	/// creates.
	/// </summary>
	public void ToggleSoundAction(){
		mOptionSound.GetComponent<OptionsPreferenceItem>().ToggleOption();
		
		if(!mOptionSound.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
		{
			mPlayerObject.GetComponent<SoundManager>().Mute(true);
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<AudioSource>().volume = 0.0f;
		}
		else
		{
			mPlayerObject.GetComponent<SoundManager>().Mute(false);
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<AudioSource>().volume = 0.4f;
		}
		
	}
	
	/// <summary>
	/// Starts or stops snow particle emission on the current player. RestartGame disables it again
	/// for new players when the option is off.
	/// </summary>
	public void ToggleParticlesAction(){
		
		mOptionParticle.GetComponent<OptionsPreferenceItem>().ToggleOption();
		
		if(!mOptionParticle.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
		{
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<ParticleSystem>().enableEmission = false;
		}
		else
		{
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<ParticleSystem>().enableEmission = true;
		}
		
	}
	/// <summary>
	/// Enables or disables the colour grading effect on the main camera.
	/// </summary>
	public void ToggleColourFXAction(){
		
		mOptionColourFX.GetComponent<OptionsPreferenceItem>().ToggleOption();
		
		if(!mOptionColourFX.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
			Camera.main.GetComponent<AmplifyColorEffect>().enabled = false;
		else
			Camera.main.GetComponent<AmplifyColorEffect>().enabled = true;
	}
	public void ToggleHDAction(){
		
		mOptionHD.GetComponent<OptionsPreferenceItem>().ToggleOption();
		
		if(!mOptionHD.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
		{
		}
	}

	/// <summary>
	/// Clears quest and item progress, then reloads MenuScene so every object starts over.
	/// </summary>
	public void ResetStatsConfirmAction()
	{
		qm_.ResetAllQuests();
		bic_.ResetAllItems();
		Application.LoadLevel("MenuScene");
	}
	

	public void ToggleAnalyticsAction(){
		
		mOptionAnalytics.GetComponent<OptionsPreferenceItem>().ToggleOption();
		
	}

	/// <summary>
	/// Moves from the menu to play: shows the HUD and slides the menu away. After a delay it brings
	/// in the corner controls and moves the cottage off the track.
	/// </summary>
	IEnumerator GUItoGame()
	{
		mHUDCanvas.layer = UI_LAYER;

		SpriteToolBox.instance.StopAllCoroutines();

		SpriteToolBox.FadeOutSprite(mUIShadow, 4.0f);
		SpriteToolBox.FadeOutSprite(mTriangle, 4.0f);
		SpriteToolBox.MoveSprite(mTriangle, 0.0f, 50.0f, 2.0f);
		// The logo is reparented under the grid so it slides away with the grid.
		mLogo.transform.SetParent(mMenuGrid.transform);
		mLogo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 886.0f);
		SpriteToolBox.MoveSprite(mMenuGrid, mMenuGrid.GetComponent<RectTransform>().anchoredPosition.x, -500.0f, 2.0f);
		SpriteToolBox.MoveSprite(mClipBoardButton, 500.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);
		SpriteToolBox.MoveSprite(mClipBoard, 350.0f, mClipBoard.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);

		// The menu canvases are hidden only after a frame ends, once the slide animations have
		// started.
		yield return new WaitForEndOfFrame();

		menuLoaded_ = false;
		mMainMenuCanvas.layer = HIDDEN_UI_LAYER;
		mGlobalCanvas.layer = HIDDEN_UI_LAYER;
		mTutorialControllerGO.GetComponent<TutorialController>().StartTutorial();


		// Corner controls come in three seconds into the run. The switch button then gets
		// SWITCH_BUTTON_UPTIME seconds before Update hides it.
		yield return new WaitForSeconds(3.0f);

		SpriteToolBox.MoveSprite(mCornerPause, -80.0f, -80.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerSwitch, -200.0f, 200.0f, 4.0f);
		switchButtonCooldown = SWITCH_BUTTON_UPTIME;
		SpriteToolBox.MoveSprite(mCornerHudScore, 260.0f, -80.0f, 4.0f);
		yield return new WaitForSeconds(1.0f);
		
		// RestartGame sets this local position back to zero for the next run.
		mCottageObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1000.0f);

	}

	/// <summary>
	/// withReload true rebuilds the world and player here. false means the caller has already
	/// called RestartGame.
	/// </summary>
	public IEnumerator LoaderToBearyCottage(bool withReload)
	{
		SpriteToolBox.instance.StopAllCoroutines();
		
		mClipBoard.GetComponent<ClipBoardController>().UpdateClipBoard();

		mMainMenuCanvas.layer = UI_LAYER;
		mPauseCanvas.layer = HIDDEN_UI_LAYER;
		
		// WaitForSeconds uses scaled time, so if this runs while paused (timeScale 0), the time
		// scale must be restored before any wait can finish.
		if(Time.timeScale == 0.0f)
		{
			HidePauseItems();
			Time.timeScale = 1.0f;
		}
		
		if(withReload)
		{
			
			statsIncrementer_ = 0.0f;
			RestartGame();
			yield return new WaitForSeconds(1);
			
			SpriteToolBox.FadeOutSprite(mBackgroundImage, 4.0f);
		}
		
		SpriteToolBox.FadeOutSprite(mUIShadow, 4.0f);

		mLogo.transform.SetParent(mMenuGrid.transform);
		SpriteToolBox.MoveSprite( mLogo, 0.0f, 886.0f, 2.0f);
		SpriteToolBox.FadeInSprite( mLogo, 4.0f);
		
		yield return new WaitForSeconds(0.2f);
		
		SpriteToolBox.FadeOutSprite(mTriangle, 4.0f);
		SpriteToolBox.MoveSprite(mTriangle, 0.0f, 150.0f, 2.0f);
		
		

		SpriteToolBox.MoveSprite(mMenuGrid, mMenuGrid.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 2.0f);
		SpriteToolBox.MoveSprite(mClipBoardButton, 100.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);

		// SoundManager.instance may be null, in which case the greeting is skipped.
		if(SoundManager.instance != null)
			SoundManager.instance.SFX.PlayOneShot(SoundManager.instance.bearyGreeting);
		
		// From here on, Space in the START state starts a run.
		menuLoaded_ = true;
		



		yield return new WaitForSeconds(3.0f);
		if(SoundManager.instance != null)
			SoundManager.instance.SFX.PlayOneShot(bic_.mCurrentItemAudio);

		yield return null;
	}
	/// <summary>
	/// Shows the end-of-run stats screen, counts the figures up, checks quests, and rebuilds the
	/// world behind the screen before the buttons appear.
	/// </summary>
	IEnumerator GUItoEndStats()
	{
		mGlobalCanvas.layer = UI_LAYER;

		mAirtime.GetComponent<RectTransform>().anchoredPosition = new Vector3(-200.0f,0.0f);
		
		// Uses the same distance rule as RestartGame, so advancing the tile and regenerating the
		// world always happen together. For example, tile 31 becomes 32, which wraps to 0.
		if(mSkiDistance == 0.0f || mSkiDistance > QUICK_RESTART_DISTANCE)
		{
			mStartingRingTile ++;
			if(mStartingRingTile >  31)
				mStartingRingTile = 0;
		}
		SpriteToolBox.instance.StopAllCoroutines();
		
		// Same unpause step as LoaderToBearyCottage, since this screen can be reached from the
		// pause menu.
		if(Time.timeScale == 0.0f)
		{
			HidePauseItems();
			Time.timeScale = 1.0f;
		}
		
		SpriteToolBox.MoveSprite(mCornerPause, 80.0f, 80.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerSwitch, 200.0f, -200.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerHudScore, -260.0f, -80.0f, 4.0f);

		mEndStatsCanvas.gameObject.layer = UI_LAYER;
		menuLoaded_ = false;

		statsIncrementer_ = 0.0f;



		
		yield return new WaitForSeconds(0.5f);
		
		mHUDCanvas.layer = HIDDEN_UI_LAYER;

		SpriteToolBox.FadeInSprite(mUIShadow, 3.0f);
		
		SpriteToolBox.FadeInSprite(mBackgroundImage, 2.0f);
		
		// The four stat cards scale in 0.1 s apart, each text starting at "0".
		SpriteToolBox.ScaleSprite(mSkiing, 1.0f, 10.0f);
		Text skiingVal = mSkiing.GetComponentInChildren<Text>();
		skiingVal.text = "0";
		yield return new WaitForSeconds(0.1f);
		
		SpriteToolBox.ScaleSprite(mFlying, 1.0f, 10.2f);
		Text flyingVal = mFlying.GetComponentInChildren<Text>();
		flyingVal.text = "0";
		yield return new WaitForSeconds(0.1f);
		
		SpriteToolBox.ScaleSprite(mSpeed, 1.0f, 10.4f);
		Text speedVal = mSpeed.GetComponentInChildren<Text>();
		speedVal.text = "0";
		yield return new WaitForSeconds(0.1f);
		
		SpriteToolBox.ScaleSprite(mStars, 1.0f, 10.6f);
		Text starsVal = mStars.GetComponentInChildren<Text>();
		starsVal.text = "0";
		yield return new WaitForSeconds(0.1f);


		SpriteToolBox.MoveSprite(mCurrentQuestsList, 600.0f, mCurrentQuestsList.GetComponent<RectTransform>().anchoredPosition.y, 6.0f);


		yield return new WaitForSeconds(0.1f);
		
		SpriteToolBox.MoveSprite(mTwitterPhotoFrameEndStats, mTwitterPhotoFrameEndStats.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 4.0f);

		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.MoveSprite(mCornerLoading, 0.0f, 0.0f, 4.0f);
		yield return new WaitForSeconds(0.5f);




		// One counter eases toward mSkiDistance + 1 with a Lerp factor of deltaTime*2. Aiming one
		// past the distance lets it actually cross mSkiDistance instead of only approaching it.
		// Each stat shows the counter until it passes that stat's own value, then the exact value.
		// For example, with ski 120 and stars 8, the stars text stops at 8 while the distance
		// keeps counting.
		do{
			statsIncrementer_ = Mathf.Lerp(statsIncrementer_, mSkiDistance + 1.0f, Time.deltaTime * 2);
			statsIncrementerInt_ = (int)statsIncrementer_;
			
			// The tick plays only when the whole-number part rises, not on every frame.
			if(!SoundManager.instance.Muted && statsIncrementerCounter_ < statsIncrementerInt_)
			{
				GetComponent<AudioSource>().clip = uiIncrease;
				GetComponent<AudioSource>().volume = 0.5f;
				GetComponent<AudioSource>().Play();
			}
			statsIncrementerCounter_ = statsIncrementerInt_;
			
			if(statsIncrementer_ < mSkiDistance)
			{
				skiingVal.text = ((int)statsIncrementer_).ToString();
			}
			else
				skiingVal.text = mSkiDistance.ToString();
			
			if(statsIncrementer_ < mFlyDistance)
			{
				flyingVal.text = ((int)statsIncrementer_).ToString();
			}
			else
				flyingVal.text = mFlyDistance.ToString();
			
			if(statsIncrementer_ < mTopSpeed)
			{
				speedVal.text = ((int)statsIncrementer_).ToString();
			}
			else
				speedVal.text = mTopSpeed.ToString();
			
			if(statsIncrementer_ < mStarsCollected)
			{
				starsVal.text = ((int)statsIncrementer_).ToString();
			}
			else
				starsVal.text = mStarsCollected.ToString();
			
			yield return null;
		}
		while(statsIncrementer_<mSkiDistance);

		if(statsIncrementer_ >= mSkiDistance)
		{
			GetComponent<AudioSource>().clip = uiConfirm;
			GetComponent<AudioSource>().PlayDelayed(0.05f);
		}




		// The quest check is started on the quest manager, so it runs there and is not cut short
		// by StopAllCoroutines on this object.
		qm_.StartCoroutine(qm_.checkQuests());
		
		// The next run's world and player are built while the stats are still on screen.
		RestartGame();

		// Waits until the background has fully faded in, so the rebuild happens behind it.
		while(SpriteToolBox.GetSpriteAlpha(mBackgroundImage) < 1.0f)
		{
			yield return null;
		}
		
		
		// Runs that regenerated the world get an extra half second before the buttons slide in.
		if(mSkiDistance == 0.0f || mSkiDistance > QUICK_RESTART_DISTANCE)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		SpriteToolBox.MoveSprite(mCornerLoading, 300.0f, 0.0f, 4.0f);
		SpriteToolBox.FadeInSprite(mContinueButton, 2.0f);
		SpriteToolBox.MoveSprite(mContinueButton, -15.0f, -55.0f, 2.0f);
		SpriteToolBox.FadeInSprite(mPlayButonEndStats, 2.0f);
		SpriteToolBox.MoveSprite(mPlayButonEndStats, 760.0f, -270.0f, 2.0f);
	}
	/// <summary>
	/// Tears down the stats screen and returns to the menu. If an item was just earned, it plays a
	/// pop on that item; otherwise a voice line plays.
	/// </summary>
	public IEnumerator EndStatstoBearyCottage()
	{
		SpriteToolBox.instance.StopAllCoroutines();
		
		mMainMenuCanvas.layer = UI_LAYER;
		mPauseCanvas.layer = HIDDEN_UI_LAYER;
		mClipBoard.GetComponent<ClipBoardController>().UpdateClipBoard();
		
		SpriteToolBox.FadeOutSprite(mBackgroundImage, 1.0f);
		SpriteToolBox.FadeOutSprite(mContinueButton, 2.0f);
		SpriteToolBox.MoveSprite(mContinueButton, -800.0f, -55.0f, 2.0f);
		SpriteToolBox.FadeOutSprite(mPlayButonEndStats, 2.0f);
		SpriteToolBox.MoveSprite(mPlayButonEndStats, 760.0f, -1500.0f, 2.0f);
		
		SpriteToolBox.ScaleSprite(mSkiing, 0.0f, 10.0f);
		SpriteToolBox.MoveSprite(mCurrentQuestsList, -600.0f, mCurrentQuestsList.GetComponent<RectTransform>().anchoredPosition.y, 6.0f);
		SpriteToolBox.MoveSprite(mTwitterPhotoFrameEndStats, mTwitterPhotoFrameEndStats.GetComponent<RectTransform>().anchoredPosition.x, 1500.0f, 4.0f);
		
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mFlying, 0.0f, 10.2f);
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mSpeed, 0.0f, 10.4f);
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mStars, 0.0f, 10.6f);
		
		
		SpriteToolBox.FadeOutSprite(mUIShadow, 4.0f);
		SpriteToolBox.FadeOutSprite(mBackgroundImage, 4.0f);
		
		
		// The stats canvas is hidden only once the shadow has faded to 0.15 alpha.
		while(SpriteToolBox.GetSpriteAlpha(mUIShadow) > 0.15f)
		{
			yield return null;
		}
		
		
		mEndStatsCanvas.gameObject.layer = HIDDEN_UI_LAYER;


		SpriteToolBox.MoveSprite(mMenuGrid, mMenuGrid.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 2.0f);
		SpriteToolBox.MoveSprite(mClipBoardButton, 100.0f, mClipBoardButton.GetComponent<RectTransform>().anchoredPosition.y, 2.0f);
		
		// The pop eases the scale toward 1.4 until it passes 1.2, then toward 0.9 until it is at
		// or below 1.0. It then snaps to 1 and clears mItemToScale, so the pop plays once. At 60
		// fps the factor is 0.1, so a scale of 1.0 steps to 1.04, then about 1.076.
		if(mItemToScale != null)
		{

			if(SoundManager.instance != null)
				SoundManager.instance.PlayThanks();
			
			float scale = mItemToScale.transform.localScale.x;
			while(mItemToScale.transform.localScale.x < 1.2)
			{		
				
				scale = Mathf.Lerp(scale, 1.4f, Time.deltaTime*6.0f);
				mItemToScale.transform.localScale = new Vector3(scale,scale,scale);
				yield return null;
			}
			
			while(mItemToScale.transform.localScale.x > 1.0f)
			{		
				
				scale = Mathf.Lerp(scale, 0.9f, Time.deltaTime*6.0f);
				mItemToScale.transform.localScale = new Vector3(scale,scale,scale);
				yield return null;
			}
			
			mItemToScale.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			mItemToScale = null;
			
			yield return new WaitForSeconds(1.5f);
		}
		else if(!mBearySunglasses)
		{
			// Plays the item line at most once every 30 s; in between, an encouragement line plays
			// instead.
			if(bearySpeachCooldown_ <= 0.0f)
			{	
				if(SoundManager.instance != null)
					SoundManager.instance.SFX.PlayOneShot(bic_.mCurrentItemAudio);
				
				bearySpeachCooldown_ = 30.0f;
			}
			else
			{
				if(SoundManager.instance != null)
					SoundManager.instance.PlayEncourage();
				
			}
		}
		
		// The sunglasses thanks plays once, after which the flag is cleared.
		if(mBearySunglasses)
		{
			if(SoundManager.instance != null)
				SoundManager.instance.PlayThanks();
			
			mBearySunglasses = false;
			
			yield return new WaitForSeconds(1.5f);
		}
		// Marks the menu as ready, and ends the stats screen so Update stops treating input as a
		// skip.
		menuLoaded_ = true;
		
		
		gameState_ = GameState.MENU;
		GoogleAnalytics.Client.SendScreenHit("Menu");
		endScreenLoaded_ = true;
	}
	/// <summary>
	/// Same teardown as EndStatstoBearyCottage, but it re-enables the player itself and then starts
	/// GUItoGame instead of showing the menu.
	/// </summary>
	public IEnumerator EndStatstoGame()
	{
		SpriteToolBox.instance.StopAllCoroutines();
		
		mPauseCanvas.layer = HIDDEN_UI_LAYER;
		mClipBoard.GetComponent<ClipBoardController>().UpdateClipBoard();
		
		SpriteToolBox.FadeOutSprite(mBackgroundImage, 1.0f);
		SpriteToolBox.FadeOutSprite(mContinueButton, 2.0f);
		SpriteToolBox.MoveSprite(mContinueButton, -800.0f, -55.0f, 2.0f);
		SpriteToolBox.FadeOutSprite(mPlayButonEndStats, 2.0f);
		SpriteToolBox.MoveSprite(mPlayButonEndStats, 760.0f, -1500.0f, 2.0f);
		
		SpriteToolBox.ScaleSprite(mSkiing, 0.0f, 10.0f);
		SpriteToolBox.MoveSprite(mCurrentQuestsList, -600.0f, mCurrentQuestsList.GetComponent<RectTransform>().anchoredPosition.y, 6.0f);
		SpriteToolBox.MoveSprite(mTwitterPhotoFrameEndStats, mTwitterPhotoFrameEndStats.GetComponent<RectTransform>().anchoredPosition.x, 1500.0f, 4.0f);
		
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mFlying, 0.0f, 10.2f);
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mSpeed, 0.0f, 10.4f);
		yield return new WaitForSeconds(0.1f);
		SpriteToolBox.ScaleSprite(mStars, 0.0f, 10.6f);
		
		
		SpriteToolBox.FadeOutSprite(mUIShadow, 4.0f);
		SpriteToolBox.FadeOutSprite(mBackgroundImage, 4.0f);
		
		
		while(SpriteToolBox.GetSpriteAlpha(mUIShadow) > 0.15f)
		{
			yield return null;
		}
		
		
		mEndStatsCanvas.gameObject.layer = HIDDEN_UI_LAYER;
		
		
		if(mItemToScale != null)
		{
			

			if(SoundManager.instance != null)
				SoundManager.instance.PlayThanks();
			
			float scale = mItemToScale.transform.localScale.x;
			while(mItemToScale.transform.localScale.x < 1.2)
			{		
				
				scale = Mathf.Lerp(scale, 1.4f, Time.deltaTime*6.0f);
				mItemToScale.transform.localScale = new Vector3(scale,scale,scale);
				yield return null;
			}
			
			while(mItemToScale.transform.localScale.x > 1.0f)
			{		
				
				scale = Mathf.Lerp(scale, 0.9f, Time.deltaTime*6.0f);
				mItemToScale.transform.localScale = new Vector3(scale,scale,scale);
				yield return null;
			}
			
			mItemToScale.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			mItemToScale = null;
			
			
			yield return new WaitForSeconds(0.5f);
			// Player control returns only after the pop animation and a further half second.
			mPlayerObject.GetComponent<MoveCharacter>().enabled = true;
			mPlayerObject.GetComponent<MoveCharacter>().gm_ = this;
			if(mBonusRound){
				mPlayerObject.GetComponent<MoveCharacter>().activateBonusRound();
			}
		}
		else
		{
			mPlayerObject.GetComponent<MoveCharacter>().enabled = true;
			mPlayerObject.GetComponent<MoveCharacter>().gm_ = this;
			if(mBonusRound){
				mPlayerObject.GetComponent<MoveCharacter>().activateBonusRound();
			}
		}

		if(mBearySunglasses)
		{
			if(SoundManager.instance != null)
				SoundManager.instance.PlayThanks();
			
			mBearySunglasses = false;
			
			yield return new WaitForSeconds(0.5f);
		}
		if(bearySpeachCooldown_ <= 0.0f)
		{	
			if(SoundManager.instance != null)
				SoundManager.instance.SFX.PlayOneShot(bic_.mCurrentItemAudio);
			
			
			bearySpeachCooldown_ = 30.0f;
		}
		else
		{
			if(SoundManager.instance != null)
				SoundManager.instance.PlayEncourage();
			
		}
		
		StartCoroutine(GUItoGame());
	}

	/// <summary>
	/// Freezes the game with timeScale 0 and shows the pause overlay. The corner controls leave by
	/// the same moves GUItoEndStats uses.
	/// </summary>
	public void PauseGame(){

		SpriteToolBox.instance.StopAllCoroutines();
		
		// Hides any resume countdown still showing, in case pause is pressed during one.
		mCountDownNum.SetActive(false);
		
		mPlayerObject.GetComponent<MoveCharacter>().TutorialPush(false);


		SpriteToolBox.MoveSprite(mCornerPause, 80.0f, 80.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerSwitch, 200.0f, -200.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerHudScore, -260.0f, -80.0f, 4.0f);

		Time.timeScale = 0.0f;
		mPauseCanvas.layer = UI_LAYER;

		SpriteToolBox.FadeInSprite(mUIShadow, 2.0f);
		
		// The player's audio source is switched off. ResumeGame switches it back on.
		mPlayerObject.GetComponent<AudioSource>().enabled = false;
		
		SpriteToolBox.FadeInSprite(mPauseBear, 4.0f);
		SpriteToolBox.MoveSprite(mPauseBear, mPauseBear.GetComponent<RectTransform>().anchoredPosition.x, 150.0f, 2.0f);
		
		SpriteToolBox.FadeInSprite(mResumeButton, 4.0f);
		SpriteToolBox.MoveSprite(mResumeButton, mResumeButton.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 2.0f);
		
		SpriteToolBox.FadeInSprite(mRestartButton, 4.0f);
		SpriteToolBox.MoveSprite(mRestartButton, mRestartButton.GetComponent<RectTransform>().anchoredPosition.x, 200.0f, 3);
	}
	
	/// <summary>
	/// Slides the pause bear and buttons off. Both ResumeGame and the transitions that leave a
	/// paused game call it.
	/// </summary>
	public void HidePauseItems(){


		SpriteToolBox.FadeOutSprite(mPauseBear, 4.0f);
		SpriteToolBox.MoveSprite(mPauseBear, mPauseBear.GetComponent<RectTransform>().anchoredPosition.x, 300.0f, 2.0f);
		
		SpriteToolBox.FadeOutSprite(mResumeButton, 4.0f);
		SpriteToolBox.MoveSprite(mResumeButton, mResumeButton.GetComponent<RectTransform>().anchoredPosition.x, -200.0f, 2.0f);
		
		SpriteToolBox.FadeOutSprite(mRestartButton, 4.0f);
		SpriteToolBox.MoveSprite(mRestartButton, mRestartButton.GetComponent<RectTransform>().anchoredPosition.x, -200.0f, 3);
	}
	
	public void ResumeGame(){

		SpriteToolBox.instance.StopAllCoroutines();

		SpriteToolBox.FadeOutSprite(mUIShadow, 1.0f);
		
		// The player's audio source, turned off by PauseGame, is turned back on.
		mPlayerObject.GetComponent<AudioSource>().enabled = true;
		
		HidePauseItems();
		
		SpriteToolBox.ResumeCountDown(mCountDownNum);



		StartCoroutine(hidePauseUI());

		SpriteToolBox.MoveSprite(mCornerPause, -80.0f, -80.0f, 4.0f);
		SpriteToolBox.MoveSprite(mCornerSwitch, -200.0f, 200.0f, 4.0f);
		// Adds four seconds to the switch button timer, so the button shows again after a resume.
		// See the trace in Update.
		switchButtonCooldown+= 4.0f;
		SpriteToolBox.MoveSprite(mCornerHudScore, 260.0f, -80.0f, 4.0f);
	}

	/// <summary>
	/// The short delay lets the pause items start leaving before their canvas is hidden.
	/// </summary>
	IEnumerator hidePauseUI(){
		yield return new WaitForSeconds(0.1f);
		
		mPauseCanvas.layer = HIDDEN_UI_LAYER;
	}
	
	/// <summary>
	/// Ends the run from the pause menu: MoveCharacter handles its own restart, then EndStats shows
	/// the stats screen.
	/// </summary>
	public void RestartPushed(){
		mPlayerObject.GetComponent<MoveCharacter>().RestartPushed();
		
		StartCoroutine(hidePauseUI());
		
		EndStats ();
	}
	
	
	/// <summary>
	/// Replaces the player and re-seats the cottage, the item and the bonus flag on the starting
	/// tile. The world is regenerated only for zero-length or long runs.
	/// </summary>
	public void RestartGame(){

		if(mPlayerObject != null){
			Destroy(mPlayerObject);
		}
		
		if(mSkiDistance == 0 || mSkiDistance > QUICK_RESTART_DISTANCE)
		{
			rwg_.RestartGame();
		}
		mCottageObject.transform.SetParent(rwg_.ringTiles_[mStartingRingTile].transform);
		mCottageObject.transform.localPosition = Vector3.zero;
		mCottageObject.transform.localEulerAngles = Vector3.zero;

		// The bonus flag comes from the starting tile. PlayButtonAction and EndStatstoGame
		// activate the bonus round from it.
		if(rwg_.ringTiles_[mStartingRingTile].GetComponent<RingTileManager2>().BonusRound){
			mBonusRound = true;
		}
		else{
			mBonusRound = false;
		}


		// The item goes difficulty + 3 tiles ahead of the start, wrapped once. For example, start
		// 30 and difficulty 2 with 32 tiles gives 35, then 3. A single subtraction only works
		// while the offset is smaller than the tile count.
		int i = mStartingRingTile + mBearyItemGO.GetComponent<BearyCollectible>().mDifficulty + 3;
		if(i >= rwg_.ringTiles_.Count){
			i -= rwg_.ringTiles_.Count;
		}
		
		mBearyItemGO.transform.SetParent(rwg_.ringTiles_[i].transform);

		bic_.RepositionItemOnTrack();
		
		mPlayerObject = (GameObject)Instantiate(mPlayerPrefab, Vector3.zero, mPlayerPrefab.transform.rotation);
		mPlayerObject.GetComponent<MoveCharacter>().mHudScore = mHudDistText.GetComponent<Text>();
		mPlayerObject.GetComponent<MoveCharacter>().mHudStars = mHudStarText.GetComponent<Text>();
		
		// New players are muted, or have particles or the colour effect turned off, here when
		// those options are off.
		if(!mOptionSound.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
		{
			mPlayerObject.GetComponent<SoundManager>().Mute(true);
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<AudioSource>().volume = 0.0f;
		}
		if(!mOptionParticle.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
		{
			mPlayerObject.GetComponent<MoveCharacter>().mSnowStormParticle.GetComponent<ParticleSystem>().enableEmission = false;
		}
		if(!mOptionColourFX.GetComponent<OptionsPreferenceItem>().mPreferenceOn)
			Camera.main.GetComponent<AmplifyColorEffect>().enabled = false;
		
		// The player is placed at a fixed local offset on the starting tile and turned 90 degrees
		// about y.
		mPlayerObject.transform.SetParent(rwg_.ringTiles_[mStartingRingTile].transform);
		mPlayerObject.transform.localPosition = new Vector3(-10.0f, 290.0f, -5.0f);
		mPlayerObject.transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
	}
	
	
	
	
	/// <summary>
	/// Marks the run over and reports distance, airtime and collected stars as analytics events.
	/// Convert.ToInt16 rounds to the nearest integer and throws OverflowException above 32767.
	/// </summary>
	public void EndStats(){
		gameState_ = GameState.ENDSTATS;
		GoogleAnalytics.Client.SendScreenHit("End Stats");

		GoogleAnalytics.Client.SendEventHit("Run Complete", "Distance", System.DateTime.UtcNow.ToString(), System.Convert.ToInt16(mSkiDistance));

		GoogleAnalytics.Client.SendEventHit("Run Complete", "Airtime", System.DateTime.UtcNow.ToString(), System.Convert.ToInt16(mFlyDistance));

		GoogleAnalytics.Client.SendEventHit("Run Complete", "Skiramids", System.DateTime.UtcNow.ToString(), System.Convert.ToInt16(mStarsCollected));

		endScreenLoaded_ = false;

		// Counts the run toward the ad manager's play tally.
		mAdManager.GetComponent<Advertising>().AddPlay();

		// Stops any running transition before the stats screen starts.
		StopAllCoroutines();
		
		StartCoroutine("GUItoEndStats");
		
	}
	
	
	/// <summary>
	/// Keeps the texture for TweetPhotoAction and shows it on the stats screen as a sprite covering
	/// the whole texture, with its pivot at the centre.
	/// </summary>
	public void SetTwitterTexture(Texture2D texture){
		twitterPhotoTexture_ = texture;
		
		Debug.Log ("Generating Sprite");
		
		twitterPhotoSprite_ = Sprite.Create(texture, 
		                                new Rect(0,0,texture.width,texture.height), 
		                                new Vector2(0.5f,0.5f));
		
		mTwitterPhotoEndStatsGO.GetComponent<Image>().sprite = twitterPhotoSprite_;
	}
}
