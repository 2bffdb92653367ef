/*
 * Copies this camera's target texture into a new texture once, hands it to the game manager held
 * by the parent's MoveCharacter, then deactivates itself.
 */
using UnityEngine;

public class ScreenShotCameraController : MonoBehaviour {

	public Texture2D mTwitterTexture;


	float counter_ = 40.0f;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// Counts frames: from 40, Update reaches 1 on the 39th frame, when LateUpdate captures;
		// two frames later the object turns off.
		if (counter_ > 0) {
			counter_--;
		} else {

			gameObject.SetActive(false);
		}

	}

	void LateUpdate(){

		if(counter_ == 1){

			RenderTexture.active = GetComponent<Camera>().targetTexture;
			mTwitterTexture = new Texture2D(RenderTexture.active.width, RenderTexture.active.height, TextureFormat.ARGB32, false);
			mTwitterTexture.ReadPixels(new Rect(0, 0, RenderTexture.active.width, RenderTexture.active.height), 0, 0);
			mTwitterTexture.Apply();
			RenderTexture.active = null;

			transform.parent.GetComponent<MoveCharacter>().gm_.SetTwitterTexture(mTwitterTexture);
		}
	}

}
