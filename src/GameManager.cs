/*
 * Runs the game flow as a small state machine. The start screen fades in, and a press moves to
 * GAME and restarts the world and player behind a cover fade. An outside call to EndStats switches
 * to ENDSTATS and plays a count-up of the ski distance, and clicking the start button fades out
 * and restarts again. Coroutines animate the shared opacity and counter fields over frames, while
 * Update reads input and uses gameState_ and the loaded flags to gate each transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	public enum GameState {
		START, GAME, ENDSTATS, SETTINGS
	};
	
	/// <summary>
	/// Font size at full scale; Recalculate multiplies it by the height factor, so a 720-pixel-high
	/// screen gets about 74.9.
	/// </summary>
	private const	float STARTING_FONT_SIZE = 104;
	
	public GameObject		mPlayerObject;
	public GameObject		mPlayerPrefab;

	public AudioClip uiIncrease;
	public AudioClip uiConfirm;
		
	// Game state
	public float			mSkiDistance;
	public float			mFlyDistance;
	public float			mTopSpeed;
	public float			mStarsCollected;
	private float statsIncrementer_;
	private int statsIncrementerInt_;
	private int statsIncrementerCounter_;

	private float			screenHeightWidth_;

	private GameState gameState_;
	// Used only in Restart disable list
	public int mReloadCounter;
	private bool characterRestarted_;
	private bool startScreenLoaded_;
	private bool endScreenLoaded_;

	
	// POINTERS //
	
	// Main camera for the intro
	public GameObject		mIntroCamera;
	
	
	// UI screens -------------------------------------	
	// Main bounding box panel
	private Rect			boundingBox_;
	private Rect			shadowPanel_;
	public Texture2D		mShadowTex;
	public Texture2D		mCoverTex;
	public Texture2D		mCornerShadowTex;
	private float			coverOpacity_;
	
	// LOGO //
	private Rect 			logoPanel_;
	public Texture2D		mLogoTex;
	private float			logoOpacity_;
	
	// UI //
	private Rect			startPromptPanel_;
	public GUISkin			mHudSkin;
	private float			fontSize_;
	
	// QUESTS //
	private Rect			questPanel_;
	private Rect			questPanel2_;
	private Rect			questPanel3_;
	public Texture2D		mQuestTex;
	public Texture2D		mQuestCompleteTex;
	private List<object>	quests_ = new List<object>();
	private QuestManager	qm_;
	private int[]			questResults_;


	// HAMBURGER //
	private Rect		cornerPanel_;
	public Texture2D	mCornerX;
	public Texture2D	mCornerPause;
	private bool		paused_;

	
	// START BUTTON
	private Rect		startButtonPanel_;
	public Texture2D	mStartButtonTex;
	private float		startButtonOpacity_;
	
	
	// RESULTS UI //
	// Score variables
	private Rect	skiingScorePanel_;
	private Rect	flyingScorePanel_;
	private Rect	speedScorePanel_;
	private Rect	starsScorePanel_;
	
	private Rect	skiingScoreLabel_;
	private Rect	flyingScoreLabel_;
	private Rect	speedScoreLabel_;
	private Rect	starsScoreLabel_;
	
	private Rect	skiingScoreTitle_;
	private Rect	flyingScoreTitle_;
	private Rect	speedScoreTitle_;
	private Rect	starsScoreTitle_;
	public	Texture2D	mScoreCircleTex;
	
	// Control for fadein fadeout effect
	private	float	shadowOpacity_ = 1.0f;
	private	float	scoreOpacity_;
	private float	flyingScoreOpacity;
	private float	speedScoreOpacity;
	private float	starsScoreOpacity;


	
	// Use this for initialization
	void Start () {
		gameState_ = GameState.START;
		screenHeightWidth_ = Screen.height + Screen.width;
		
		qm_ = this.transform.GetComponent<QuestManager>();
		
		Recalculate();
		StartCoroutine("loadStartScreen");

	}// End of Start
	
	// Update is called once per frame
	void Update () {
		
		// See if we need to reset for some reason
		if(screenHeightWidth_ != Screen.height + Screen.width)
		{
			// Width and height are folded into one sum, so a change that swaps them, such as
			// 1920x1080 to 1080x1920, keeps the sum and does not trigger a recalculation.
			Recalculate();
			screenHeightWidth_ = Screen.height + Screen.width;
		}
		
		// Check if player has pressed for START
		if(gameState_ == GameState.START && startScreenLoaded_)
		{
			// The mouse check tests a held button while Space uses key-down, but in either case
			// the state switch below stops a second start on the next frame.
			if(Input.GetMouseButton(0) || Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Space))
			{
				StartCoroutine("hideStartScreen");
				gameState_ = GameState.GAME;
			}
		}
		
		if (gameState_ == GameState.GAME) {
			if (checkClicked(cornerPanel_) && !paused_) {
				paused_ = true;
			}
		}
		
		// Check if player has pressed for RESTART
		if(gameState_ == GameState.ENDSTATS && !endScreenLoaded_) {
			// Clicking inside the box after the counter has passed 10, or pressing Start, Submit
			// or Space, jumps the counter to mSkiDistance, which ends the count-up loop in
			// loadEndStats at its next check.
			if (checkClicked(boundingBox_) && statsIncrementer_ > 10.0f) {
				statsIncrementer_ = mSkiDistance;
			}
			if(Input.GetButton("Start") || Input.GetButton("Submit") || Input.GetKeyDown(KeyCode.Space)) {
				statsIncrementer_ = mSkiDistance;
			}
		}
		
		if(gameState_ == GameState.ENDSTATS && endScreenLoaded_)
		{
			// endScreenLoaded_ becomes true only when loadEndStats finishes, so restart input is
			// ignored while the results are still animating.
			if(checkClicked(startButtonPanel_) || Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Space))
			{
				startButtonOpacity_ = 0.5f;
				gameState_ = GameState.GAME;
				StartCoroutine("restartGame");
			}

		}

	}// End of update
	
	/// <summary>
	/// Fades the score and the start button out at twice the frame time while the cover rises, so
	/// from full opacity this takes about half a second. The world restart then happens under the
	/// cover before the shadow and the cover fade away.
	/// </summary>
	IEnumerator restartGame() {
		
		while(scoreOpacity_ > 0f)
		{
			startButtonOpacity_ -= Time.deltaTime * 2f;
			scoreOpacity_ -= Time.deltaTime * 2f;
			coverOpacity_ += Time.deltaTime * 2f;
			yield return null;
		}
		
		startButtonOpacity_ = 0f;
		RestartGame();
		
		mReloadCounter = 0;
		
		while(shadowOpacity_ > 0f)
		{
			shadowOpacity_ -= Time.deltaTime * 2f;
			coverOpacity_ -= Time.deltaTime * 2f;
			yield return null;
		}
		
		endScreenLoaded_ = false;// End of restartGame
	}
	
	
	
	/// <summary>
	/// Covers the screen at one unit per second, turns off the intro camera and restarts the game
	/// while it is hidden. After the frame ends, it fades the logo, shadow and cover out together
	/// at double speed.
	/// </summary>
	IEnumerator hideStartScreen() {
		while(coverOpacity_ < 1f)
		{
			coverOpacity_ += Time.deltaTime;
			yield return null;
		}
		
		mIntroCamera.gameObject.SetActive(false);
		RestartGame();
		
		yield return new WaitForEndOfFrame();
		
		while(logoOpacity_ > 0f)
		{
			logoOpacity_ -= Time.deltaTime * 2f;
			shadowOpacity_ -= Time.deltaTime * 2f;
			coverOpacity_ -= Time.deltaTime * 2f;
			yield return null;
		}
		
		startScreenLoaded_ = false;
	}// End of hideStartScreen
	
	IEnumerator loadStartScreen() {
		while(logoOpacity_ < 1f)
		{
			logoOpacity_ += Time.deltaTime;
			yield return null;
		}
		
		startScreenLoaded_ = true;
	}// End of loadStartScreen
	
	IEnumerator loadEndStats() {

		// Quest text is read before the animation and again after checkQuests is started, and
		// questResults_ is cleared for the new round.
		quests_ = qm_.getQuestsText();
		questResults_ = null;
		
		yield return new WaitForSeconds(0.5f);
		
		while(shadowOpacity_ < 1f)
		{
			shadowOpacity_ += Time.deltaTime * 8f;
			yield return null;
		}
		
		while(scoreOpacity_ < 1f)
		{
			scoreOpacity_ += Time.deltaTime * 8f;
			yield return null;
		}

		while(statsIncrementer_ < mSkiDistance) {
			
			// Lerping toward mSkiDistance plus one lets the value actually pass the target, since
			// lerping toward the target itself would only keep closing in on it. For example, with
			// a target of 100 and a frame time of 0.016, t is 0.032 and the first step goes from 0
			// to 3.23.
			statsIncrementer_ = Mathf.Lerp(statsIncrementer_, mSkiDistance + 1.0f, Time.deltaTime * 2f);
			statsIncrementerInt_ = (int)statsIncrementer_;

			// A tick plays only on frames where the integer part rises, for example from 3 to 6
			// when the value moves from 3.23 to 6.36.
			if (statsIncrementerCounter_ < statsIncrementerInt_) {
				GetComponent<AudioSource>().clip = uiIncrease;
				GetComponent<AudioSource>().volume = 0.5f;
				GetComponent<AudioSource>().Play();
			}

			statsIncrementerCounter_ = statsIncrementerInt_; 

			yield return null;
		}

		if (statsIncrementer_ >= mSkiDistance) {
			GetComponent<AudioSource>().clip = uiConfirm;
			GetComponent<AudioSource>().PlayDelayed(0.05f);
		}
		
		while(startButtonOpacity_ < 1f)
		{
			startButtonOpacity_ += Time.deltaTime * 2f;
			yield return null;
		}
		
		// checkQuests runs as a coroutine on the QuestManager itself, so its lifetime is tied to
		// that component rather than to this one.
		qm_.StartCoroutine(qm_.checkQuests());
		quests_ = qm_.getQuestsText();
		endScreenLoaded_ = true;	
	}// End of loadEndStats
	
	
	
	
	/// <summary>
	/// Resets the count-up, destroys the current player, restarts the ring world and spawns a fresh
	/// player at height 290 with the prefab's rotation, then sets GAME.
	/// </summary>
	public void RestartGame() {
		
		statsIncrementer_ = 0f;
		statsIncrementerCounter_ = 0;
		Destroy(mPlayerObject);
		
		this.transform.GetComponent<RingWorldGenerator>().RestartGame();
		
		// Spawn player
		mPlayerObject = (GameObject) Instantiate(mPlayerPrefab, new Vector3(0, 290, 0), mPlayerPrefab.transform.rotation);
		
		gameState_ = GameState.GAME;
	}// End of Restart Game
	
	/// <summary>
	/// Entry point for the end of a run: enters ENDSTATS with the button hidden and the end screen
	/// marked as not ready, then starts the results animation.
	/// </summary>
	public void EndStats() {
		
		gameState_ = GameState.ENDSTATS;
		startButtonOpacity_ = 0.0f;
		endScreenLoaded_ = false;
		
		StartCoroutine("loadEndStats");
	}// End of EndStats
	
	
	
	// Responsive UI recalculation
	private void Recalculate() {
		
		float width = 0f;
		float height = 0f;
		
		// Lets check the y value of the screen acording to the reference
		float resX = 1000;
		float resY = 1600;
		
		// Screen height divided by 1000 gives the scale for fixed-size elements, capped at 1: a
		// 720-high screen gives 0.72 and a 1080-high one gives 1.
		float multiplier = Screen.height / resX;
		
		if(multiplier > 1f)
			multiplier = 1f;
		
		// Recalculate shadow box
		shadowPanel_ = new Rect(0,
		                      0,
		                      Screen.width,
		                      Screen.height);
		
		
		
		// Recalculate main bounding box --------
		height = Screen.height * 700 / 1000;
		// The main box is 70 percent of the screen height, computed in integer arithmetic, and
		// twice as wide as it is high, centred on the screen. At 1920x1080 it is 1512 by 756 at
		// (204, 162).
		width = 1400 * height / 700;
		
		boundingBox_ = new Rect((Screen.width-width)/2,
		                      (Screen.height-height)/2,
		                      width,
		                      height);
		
		
		// Recalculate LOGO --------
		height = 680 * multiplier;
		width = 680 * multiplier;
		
		logoPanel_ = new Rect(Screen.width/2 - width/2,
		                      Screen.height/2 - height/2,
		                      width,
		                      height);
		
		
		// Recalculate START BUTTON --------
		height = 210 * multiplier;
		width = 500 * multiplier;
		
		// The start button sits in the bottom-right corner of the main box.
		startButtonPanel_ = new Rect(boundingBox_.x + boundingBox_.width - width,
		                             boundingBox_.y + boundingBox_.height - height,
		                             width,
		                             height);


		//Score Panels
		height = 310 * multiplier;
		width = 310 * multiplier;
		float x5 = 50 * multiplier;
		float y5 = 10 * multiplier;
		
		skiingScorePanel_ = new Rect(boundingBox_.x,
		                             boundingBox_.y + y5,
		                             width,
		                             height);

		// Each score panel is offset from the box's left edge by whole panel widths plus 50-unit
		// gaps, so the four sit side by side; at scale 1 their x offsets are 0, 360, 720 and 1080.
		flyingScorePanel_ = new Rect(boundingBox_.x + (width + x5),
		                             boundingBox_.y + y5,
		                             width,
		                             height);
		                             
		speedScorePanel_ = new Rect(boundingBox_.x + (width + x5) * 2,
		                            boundingBox_.y + y5,
		                            width,
		                            height);

		starsScorePanel_ = new Rect(boundingBox_.x + (width + x5) * 3,
		                            boundingBox_.y + y5,
		                            width,
		                            height);
		
		
		// Recalculate RESULTS COUNTERS PANELS
		float x = 15 * multiplier;
		float y = 90 * multiplier;
		height = 112 * multiplier;
		width = 270 * multiplier;
		
		// Font Size
		fontSize_ = STARTING_FONT_SIZE * multiplier;
		
		skiingScoreLabel_ = new Rect(skiingScorePanel_.x + x,
		                             skiingScorePanel_.y + y,
		                             width,
		                             height);

		flyingScoreLabel_ = new Rect(flyingScorePanel_.x + x,
		                             flyingScorePanel_.y + y,
		                             width,
		                             height);

		speedScoreLabel_ = new Rect(speedScorePanel_.x + x,
		                            speedScorePanel_.y + y,
		                            width,
		                            height);

		starsScoreLabel_ = new Rect(starsScorePanel_.x + x,
		                            starsScorePanel_.y + y,
		                            width,
		                            height);

		// Titles
		y = 80 * multiplier;

		skiingScoreTitle_ = new Rect(skiingScoreLabel_.x,
		                             skiingScoreLabel_.y + y,
		                             width,
		                             height);
		flyingScoreTitle_ = new Rect(flyingScoreLabel_.x,
		                             flyingScoreLabel_.y + y,
		                             width,
		                             height);

		speedScoreTitle_ = new Rect(speedScoreLabel_.x,
		                            speedScoreLabel_.y + y,
		                            width,
		                            height);
		starsScoreTitle_ = new Rect(starsScoreLabel_.x,
		                            starsScoreLabel_.y + y,
		                            width,
		                            height);

		
		

		
		
		// Recalculate QUESTS PANELS	
		height = 60 * multiplier;
		width = 795 * multiplier;
		float ms = 14 * multiplier;
		
		// The three quest rows are stacked upward from the bottom of the box, each one row height
		// plus a 14-unit gap above the next; the lowest row is lifted only 2 units.
		questPanel_ = new Rect(boundingBox_.x,
		                       boundingBox_.y + boundingBox_.height - (height * 3 + ms * 2),
		                       width,
		                       height);
		
		questPanel2_ = new Rect(boundingBox_.x,
		                        boundingBox_.y + boundingBox_.height - (height * 2 + ms),
		                        width,
		                        height);
		
		questPanel3_ = new Rect(boundingBox_.x,
		                        boundingBox_.y + boundingBox_.height - (height + 2*multiplier),
		                        width,
		                        height);
		
		// Recalculate CORNER PANELS
		height = 111 * multiplier;
		width = 118 * multiplier;
		
		cornerPanel_ = new Rect(0,
		                         0,
		                        width,
		                        height);
		
	}// End of Recalculate
	
	void OnGUI() {
		
	}// End of onGUI



	/// <summary>
	/// GUI-style rectangles have their origin at the top-left, while Input.mousePosition starts at
	/// the bottom-left, so the y bounds are flipped through Screen.height. Edges are excluded, and
	/// the result is true on every frame the left button is held inside the rectangle, not only on
	/// the first press.
	/// </summary>
	bool checkClicked(Rect button) {

		if (Input.mousePosition.x > button.x) {
						if (Input.mousePosition.x < button.x + button.width) {
								if (Input.mousePosition.y < Screen.height - button.y) {
										if (Input.mousePosition.y > Screen.height - button.y - button.height && Input.GetMouseButton(0)) {
												return true;
										}
								}
						}
				}
		return false;
	}
}// End of Class
