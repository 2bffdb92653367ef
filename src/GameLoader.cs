using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameLoader : MonoBehaviour {

	public GameObject		mLoadingScreen;
	public GameObject		mLoadingPercentage;
	public GameObject		mLoadingDisclaimer;

	public GameObject		mLogo;
	public GameObject		mUIShadow;
	public GameObject		mBackgroundImage;
	public GameObject		mTriangle;
	public GameObject		mPlayButton;
	public GameObject		mCreditsButton;
	public GameObject		mSettingsButton;
	public GameObject		mTwitterButton;
	public GameObject		mFacebookButton;

	// Panels
	public GameObject		mGlobalCanvas;
	public GameObject		mMainMenuCanvas;

	// Use this for initialization
	IEnumerator Start () {

		yield return new WaitForSeconds(1f);

		SpriteToolBox.MoveSprite(mLoadingScreen, 0f, 0f, 3f);
		SpriteToolBox.FadeInSprite(mLoadingScreen, 2f);
		SpriteToolBox.FadeInSprite(mUIShadow, 0.75f);

		Text loading = mLoadingPercentage.GetComponent<Text>();
		Text disclaimer = mLoadingDisclaimer.GetComponent<Text>();

		disclaimer.text = "Cooling down";

		yield return new WaitForSeconds(1f);

		// Load scene ASYNCHRONOUSLY
		AsyncOperation async = Application.LoadLevelAdditiveAsync("Arcade Ski"); // Loads additive so that we can use SpriteToolBox to handle it without going to Null
		// Holds the loaded scene back until the title sequence has played, so activation happens
		// at the end of Start.
		async.allowSceneActivation = false;


		// Start playing music
		GameObject.Find("MenuCamera").GetComponentInChildren<MusicController>().PlayIntro();


		// Report to Google analytics
		GoogleAnalytics.StartTracking();
		GoogleAnalytics.Client.SendScreenHit("Loading Screen");



		// With activation off, progress stops at 0.9, so the loop must test below 0.9 rather than
		// 1.
		while (async.progress < 0.9f) {

			// Example: progress 0.456 shows as 45%.
			loading.text =  ((int)(async.progress * 100)).ToString() + "%";

			// Make funny disclaimers
			if(async.progress > 0.7f)
			{
				disclaimer.text = "Lacing up";
			}
			else if(async.progress > 0.07f)
			{
				disclaimer.text = "Looking for goggles";
			}

			yield return null;
		}

		// Shows the final value, normally 90%, since the loop exits before drawing it.
		loading.text =  ((int)(async.progress * 100)).ToString() + "%";


		// Halt
		yield return new WaitForSeconds(0.5f);

		// Waits for the fade-in begun earlier to reach full alpha before starting the fade-out.
		while (mLoadingScreen.GetComponent<Image>().color.a < 1f) {
			yield return new WaitForSeconds (0.1f);
		}


		// Begin fadeout loading screen
		SpriteToolBox.MoveSprite(mLoadingScreen, 0f, 30f, 3f);
		SpriteToolBox.FadeOutSprite(mLoadingScreen, 5f);
		// Hides the percentage at once rather than fading it.
		mLoadingPercentage.GetComponent<Text>().color = Vector4.zero;

		// The loading screen must be fully transparent before the logo appears.
		while(mLoadingScreen.GetComponent<Image>().color.a > 0f) {
			yield return null;
		}



		// Display main logo
		mLogo.transform.SetParent(mTriangle.transform);
		SpriteToolBox.MoveSprite(mLogo, 0f, 200f, 3f);
		SpriteToolBox.FadeInSprite(mLogo, 2f);
		SpriteToolBox.FadeInSprite(mTriangle, 4f);
		SpriteToolBox.MoveSprite(mTriangle, 0f, 50f, 2f);

		disclaimer.text = "Waiting for it to snow";

		// End of game initialization, start the engine!!
		yield return new WaitForSeconds(1.5f);


		// UI can shine no more!
		Destroy(mLoadingScreen);
		async.allowSceneActivation = true;
		
	}// End of Start
	
	// Update is called once per frame
	void Update () {
		
	}// End of update
	
}// End of class
