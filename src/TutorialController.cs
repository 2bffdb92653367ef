/*
 * Plays a scripted tutorial: it moves the canvas to the UI layer, slides two labels to x = 0, then
 * animates a paw and finger while sending taps to the MoveCharacter on the main camera's parent.
 * Afterwards it fades the instructions, slides the labels off to either side and moves the canvas
 * to layer 11. Waits use WaitForSeconds, so they follow Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

	const int UI_LAYER = 5;
	const int HIDDEN_UI_LAYER = 11;

	public GameObject mTutorialCanvas;
	public GameObject mInstructions;
	public GameObject mTapAnywhere;
	public GameObject mSwitchDirection;

	public GameObject mPawUp;
	public GameObject mPawDown;
	public GameObject mFingerInput;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartTutorial(){
		mTutorialCanvas.layer = UI_LAYER;

		StartCoroutine(TapTapGo());
	}

	public void TutorialOff(){
		// Needs the main camera to have a parent carrying MoveCharacter.
		Camera.main.transform.parent.GetComponent<MoveCharacter>().TutorialPush(false);
		Camera.main.transform.parent.GetComponent<MoveCharacter>().TutorialPush(false);
	}

	/// <summary>
	/// Timeline from start: TutorialPush(true) at 0.5 and 1.2 seconds, TutorialPush(false) at 2.4,
	/// paws hidden at 2.6, canvas hidden at 3.1.
	/// </summary>
	public IEnumerator TapTapGo(){

		mTutorialCanvas.layer = UI_LAYER;

		mPawUp.SetActive(true);
		

		Color col = mInstructions.GetComponent<Image>().color;
		col.a = 0.7f;
		mInstructions.GetComponent<Image>().color = col;
		mInstructions.SetActive(true);

		// Only x changes; y is read back so each label keeps its height.
		SpriteToolBox.MoveSprite(
			mTapAnywhere, 
			0, 
			mTapAnywhere.GetComponent<RectTransform>().anchoredPosition.y, 
			4.0f);
		SpriteToolBox.MoveSprite(
			mSwitchDirection, 
			0, 
			mSwitchDirection.GetComponent<RectTransform>().anchoredPosition.y, 
			4.0f);

		yield return new WaitForSeconds(0.5f);

		mPawUp.SetActive(false);
		mPawDown.SetActive(true);
		mFingerInput.SetActive(true);

		Camera.main.transform.parent.GetComponent<MoveCharacter>().TutorialPush(true);

		yield return new WaitForSeconds(0.2f);
		mFingerInput.SetActive(false);
		mPawUp.SetActive(true);
		mPawDown.SetActive(false);

		yield return new WaitForSeconds(0.5f);

		mPawUp.SetActive(false);
		mPawDown.SetActive(true);
		mFingerInput.SetActive(true);

		Camera.main.transform.parent.GetComponent<MoveCharacter>().TutorialPush(true);

		yield return new WaitForSeconds(0.2f);
		mFingerInput.SetActive(false);
		mPawUp.SetActive(true);
		mPawDown.SetActive(false);

		yield return new WaitForSeconds(1.0f);

		mPawUp.SetActive(false);
		mPawDown.SetActive(true);
		mFingerInput.SetActive(true);

		Camera.main.transform.parent.GetComponent<MoveCharacter>().TutorialPush(false);

		yield return new WaitForSeconds(0.2f);
		mFingerInput.SetActive(false);
		mPawUp.SetActive(false);
		mPawDown.SetActive(false);

		SpriteToolBox.FadeOutSprite(mInstructions, 7.0f );
		// The slide stops within 5 units, and the canvas hides 0.5 seconds later whether or not it
		// has finished.
		SpriteToolBox.MoveSprite(
			mTapAnywhere, 
			-1800, 
			mTapAnywhere.GetComponent<RectTransform>().anchoredPosition.y, 
			4.0f);
		SpriteToolBox.MoveSprite(
			mSwitchDirection, 
			1800, 
			mSwitchDirection.GetComponent<RectTransform>().anchoredPosition.y, 
			4.0f);

		yield return new WaitForSeconds(0.5f);


		mTutorialCanvas.layer = HIDDEN_UI_LAYER;

		yield return null;

	}
}
