using UnityEngine;
using System.Collections;

public class CameraShaker : MonoBehaviour {
	private Vector3 cameraPos_;
	private bool shaking_;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Shake()
	{
		// A shake still in progress is stopped, so its saved position is put back first.
		if(shaking_)
			this.transform.position = cameraPos_;
		StopAllCoroutines();
		StartCoroutine(ShakeScreen());
	}

	/// <summary>
	/// For about 0.1 seconds, each frame offsets the saved position by up to 0.2 on each axis, then
	/// restores it.
	/// </summary>
	IEnumerator ShakeScreen()
	{
		cameraPos_ = this.transform.position;
		shaking_ = true;

		float timer = 0.1f;
		while(timer > 0.0f)
		{
			Vector3 shakeCamera = new Vector3(cameraPos_.x + Random.Range(-0.2f, 0.2f), cameraPos_.y + Random.Range(-0.2f, 0.2f), cameraPos_.z + Random.Range(-0.2f, 0.2f));

			this.transform.position = shakeCamera;
			timer -= Time.deltaTime;
			yield return null;
		}

		this.transform.position = cameraPos_;
		shaking_ = false;

	}
}
