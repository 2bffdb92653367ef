/*
 * Runs UI fades, moves, scaling and a 3-2-1 countdown as coroutines on the instance set in Awake,
 * so the static helpers fail until that object has woken. All animations step by spriteDeltaTime_,
 * the scaled time between the last two fixed steps, rather than frame time. Each helper starts a
 * new coroutine and returns at once; these helpers never stop a running one, so two calls on the
 * same object compete.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class SpriteToolBox : MonoBehaviour {
	
	const float MULTIPLIER = 2.0f;
	
	public static SpriteToolBox instance;

	
	static float spriteDeltaTime_;
	static float lastTimeStamp_ = 0.0f;
	public static float mSpriteDeltaTime = 0.0f;

	// Use this for initialization
	void Awake( ) {

		instance = this;
		// The timestamp is static while Time.timeSinceLevelLoad restarts on each level load, so it
		// is reset here to keep the first delta from going negative.
		lastTimeStamp_ = 0.0f;
	}

	// Use this for initialization
	void Start( ) {
	}
	
	// Update is called once per frame
	void Update ( ) {
	}

	void FixedUpdate ( ) {
		// While Time.timeScale is 0 FixedUpdate doesn't run, so the last computed delta keeps
		// being used each frame, which lets the countdown progress during a pause.
		spriteDeltaTime_ = Time.timeSinceLevelLoad - lastTimeStamp_;
		mSpriteDeltaTime = spriteDeltaTime_;
		lastTimeStamp_ = Time.timeSinceLevelLoad;

	}
		
	public static void FadeInSprite(GameObject theSpriteGO, float timeMultiplier)
	{

		instance.StartCoroutine(FadeInSpriteCoroutine(theSpriteGO, timeMultiplier));
	}
	
	static IEnumerator FadeInSpriteCoroutine(GameObject theSpriteGO, float timeMultiplier)
	{
		Image image = theSpriteGO.GetComponent<Image>();
		Color color = image.color;

		while( color.a < 1.0f ) {
			color = image.color;
			// Lerping toward 1.1 instead of 1 lets alpha pass 1 and end the loop; e.g. alpha 0,
			// delta 0.02 and multiplier 1 move 0.04 of the way, to 0.044.
			color.a = Mathf.Lerp(color.a, 1.1f, spriteDeltaTime_ * timeMultiplier * MULTIPLIER );
			if(color.a > 1.0f) {
				color.a = 1.0f;
			}
			image.color = color;
			yield return null;
		}
	}
	
	
	
	public static void FadeOutSprite(GameObject theSpriteGO, float timeMultiplier)
	{
		instance.StartCoroutine(FadeOutSpriteCoroutine(theSpriteGO, timeMultiplier));
	}
	
	static IEnumerator FadeOutSpriteCoroutine(GameObject theSpriteGO, float timeMultiplier)
	{
		Image image = theSpriteGO.GetComponent<Image>();
		Color color = image.color;
		
		while( color.a > 0.0f ) {
			color = image.color;
			color.a = Mathf.Lerp(color.a, -0.1f, spriteDeltaTime_ * timeMultiplier * MULTIPLIER );
			if(color.a < 0.0f) {
				color.a = 0.0f;
			}
			image.color = color;
			yield return null;
		}
	}

	public static float GetSpriteAlpha(GameObject theSpriteGO){
		return theSpriteGO.GetComponent<Image>().color.a;
	}
	
	
	public static void MoveSprite(GameObject theSpriteGO, float xCoord, float yCoord, float timeMultiplier)
	{
		instance.StartCoroutine(MoveSpriteCoroutine(theSpriteGO, xCoord, yCoord, timeMultiplier));
	}
	
	static IEnumerator MoveSpriteCoroutine(GameObject theSpriteGO, float xCoord, float yCoord, float timeMultiplier)
	{
		RectTransform rt = theSpriteGO.GetComponent<RectTransform>();
		Vector2 currentPos = rt.anchoredPosition;
		Vector2 destinationPos = new Vector2(xCoord, yCoord);



		// Stops within 5 units of the target without snapping to it, so the final position can be
		// off by up to 5.
		while( (currentPos - destinationPos).magnitude > 5.0f ) {
			currentPos.x = Mathf.Lerp(currentPos.x, destinationPos.x, spriteDeltaTime_ * timeMultiplier * MULTIPLIER );
			currentPos.y = Mathf.Lerp(currentPos.y, destinationPos.y, spriteDeltaTime_ * timeMultiplier * MULTIPLIER );
			rt.anchoredPosition = currentPos;
			yield return null;
		}
	}
	
	public static void ScaleSprite(GameObject theSpriteGO, float scale, float timeMultiplier)
	{
		// MULTIPLIER is applied here and again in the coroutine, so scaling runs at timeMultiplier
		// times 4.
		instance.StartCoroutine(ScaleSpriteCoroutine(theSpriteGO, scale, timeMultiplier * MULTIPLIER));
	}
	
	static IEnumerator ScaleSpriteCoroutine(GameObject theSpriteGO, float scale, float timeMultiplier)
	{
		RectTransform rt = theSpriteGO.GetComponent<RectTransform>();
		Vector3 currentScale = rt.localScale;
		Vector3 desiredScale = new Vector3(scale, scale, scale);



		while( (currentScale - desiredScale).magnitude > 0.05f ) {
			currentScale.x = Mathf.Lerp(currentScale.x, desiredScale.x, spriteDeltaTime_ * timeMultiplier * MULTIPLIER );
			// Only x is interpolated; y and z copy it, so a non-uniform starting scale becomes
			// uniform on the first step.
			currentScale.y = currentScale.x;
			currentScale.z = currentScale.x;
			rt.localScale = currentScale;
			yield return null;
		}


	}

	public static void ResumeCountDown(GameObject theNumberGO) {
		instance.StartCoroutine(CountDownCoroutine(theNumberGO));
	}

	static IEnumerator CountDownCoroutine(GameObject theNumberGO) {

		Text numText = theNumberGO.GetComponent<Text>();

		numText.text = "3";
		theNumberGO.SetActive(true);

		float timer = 0.5f;
		// Each digit stays for 0.5 seconds of spriteDeltaTime_; then the label shows 0,
		// Time.timeScale returns to 1 and the label hides.
		while( timer > 0.0f) {
			timer -= spriteDeltaTime_;
			yield return null;
		}

		numText.text = "2";
		timer = 0.5f;
		while( timer > 0.0f) {
			timer -= spriteDeltaTime_;
			yield return null;
		}

		numText.text = "1";
		timer = 0.5f;
		while( timer > 0.0f) {
			timer -= spriteDeltaTime_;
			yield return null;
		}
		numText.text = "0";

		Time.timeScale = 1.0f;

		theNumberGO.SetActive(false);

		yield return null;
	}


}
