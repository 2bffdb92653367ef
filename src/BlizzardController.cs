/*
 * Sets the scene's fog density each frame from fogBase_ plus mFogBaseOffset. fogBase_ rises toward
 * 0.08 between 700 and 900 meters traveled and falls back toward 0.01 beyond that.
 */
using UnityEngine;

public class BlizzardController : MonoBehaviour {

	float fogBase_ = 0.01f;
	float fogChange_ = 0.008f;

	//snow level boundaries
	const float BLIZZARD_START = 700.0f;
	const float BLIZZARD_END = 900.0f;

	public float mFogBaseOffset;
	public Vector3 mPlayerPosition;
	public float mMetersTraveled;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(mPlayerPosition.z < 0.0f)
		{
			// Mathf.Lerp clamps t to 0..1, so for z=-5 (t=0.33) density drops by about 0.0026, and
			// from z≈-15.2 it drops by the full 0.008.
			RenderSettings.fogDensity = Mathf.Lerp(fogBase_ + mFogBaseOffset, fogBase_ + mFogBaseOffset - fogChange_, -0.066f * mPlayerPosition.z);
		}
		else
		{
			RenderSettings.fogDensity = fogBase_ + mFogBaseOffset;
		}

		if(mMetersTraveled > BLIZZARD_START && mMetersTraveled < BLIZZARD_END && fogBase_ < 0.08f)
		{
			// At 0.005 per second, going from 0.01 to 0.08 takes about 14 seconds.
			fogBase_ += Time.deltaTime * 0.005f;
		}

		if(mMetersTraveled > BLIZZARD_END && fogBase_ > 0.01f)
		{
			fogBase_ -= Time.deltaTime * 0.005f;
		}
	}
}
