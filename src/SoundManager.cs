/*
 * Plays one-shot sound effects through a single AudioSource it adds to its own object at Awake,
 * and exposes itself through the static instance. Collision and trigger callbacks map the other
 * object's name to a clip and volume; names with no case play nothing. Voice lines are picked at
 * random from two lists, and Mute switches the source between silent and 0.2 volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance = null;

	public AudioSource SFX;
	public List<AudioClip> mBearyThanks_ = new List<AudioClip>();
	public List<AudioClip> mBearyEncourage_ = new List<AudioClip>();

	public AudioClip snowLand;
	public AudioClip treeHit;
	public AudioClip rockHit;
	public AudioClip collectibleHit;
	public AudioClip rampHit;
	public AudioClip liftHit;
	public AudioClip flagHit;
	public AudioClip hutHit;

	public AudioClip tronHit1;
	public AudioClip tronHit2;
	public AudioClip tronHit3;
	public AudioClip tronHit4;
		
	public AudioClip fenceHit;

	public AudioClip bearyGreeting;

	public AudioClip bearyGotItem;

	bool muted_ = false;
	public bool Muted{
		get{
			return muted_;
		}
	}

	// Use this for initialization
	void Awake () {
		// The last SoundManager to wake becomes instance; the added AudioSource replaces whatever
		// SFX held from the inspector.
		instance = this;
		SFX = gameObject.AddComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PlayThanks(){
		// Random.Range with ints excludes the upper bound, so any clip in the list can play; the
		// list must hold at least one clip.
		SFX.PlayOneShot( mBearyThanks_[ Random.Range(0, mBearyThanks_.Count) ] );
	}

	public void PlayEncourage(){
		SFX.PlayOneShot( mBearyEncourage_[ Random.Range(0, mBearyEncourage_.Count) ] );
	}

	/// <summary>
	/// Set by other code; the ground landing sound plays only while this is true and then clears
	/// it, so one landing gives one sound.
	/// </summary>
	public bool wasFlying = false;

	void  OnTriggerEnter ( Collider collider  ){

		string name = collider.gameObject.name;

		// Names starting with Star, such as "Star (Clone)", all collapse to Star; shorter names
		// skip the Substring so it can't throw.
		if(name.Length >= 4 && name.Substring(0, 4) == "Star"){
			name = "Star";
		}

		switch(name) {
		case "Star":
			SFX.PlayOneShot(collectibleHit, 0.3f);
			break;

		case "BearyCollectible":
			SFX.PlayOneShot(bearyGotItem, 0.5f);
			break;

	}

	}


	void  OnCollisionEnter ( Collision collision  ){
		// Names must match exactly, including clone suffixes and numbered copies like "tron_cube
		// 1".
		switch( collision.gameObject.name ) {
			case "ground":
				if(wasFlying){
					SFX.PlayOneShot( snowLand , 1.0f);
					wasFlying = false;
				}
				break;
				
			case "Tree2Collider":
				SFX.PlayOneShot( treeHit , 1.0f);
				break;

			case "Tree (Clone)":
				SFX.PlayOneShot( treeHit , 1.0f);
				break;

			case "mountain":
				SFX.PlayOneShot( rockHit , 1.0f);
				break;

			case "Large_Cliff":
				SFX.PlayOneShot( rockHit , 1.0f);
				break;

			case "Collectible":
				SFX.PlayOneShot( collectibleHit , 0.7f);
				break;

			case "Ramp":
				SFX.PlayOneShot( rampHit , 1.0f);
				break;

			case "SkiLift":
				SFX.PlayOneShot( liftHit , 1.0f);
				break;

			case "SlalomFlag":
				SFX.PlayOneShot( flagHit , 0.75f);
				break;

			case "SlalomFlag2":
				SFX.PlayOneShot( flagHit , 0.75f);
				break;

			case "Hut":
				SFX.PlayOneShot( treeHit , 1.0f);
				break;

			case "HutJump":
				SFX.PlayOneShot( snowLand , 0.75f);
				break;

			case "Fence":
				SFX.PlayOneShot(fenceHit, 1.0f );
				break;

			case "tron_palm":
				SFX.PlayOneShot(tronHit1, 1.0f);
				break;

			case "tron_palm 1":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;

			case "tron_palm 2":
				SFX.PlayOneShot(tronHit3, 1.0f);
				break;

			case "tron_ramp":
				SFX.PlayOneShot(tronHit3, 1.0f);
				break;



			case "tron_cube":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;

			case "tron_cube 1":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;

			case "tron_cube 2":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;

			case "tron_pyramid":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;

			case "tron_pyramid 1":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;

			case "tron_pyramid 2":
				SFX.PlayOneShot(tronHit4, 1.0f);
				break;


			case "Tron_Arch":
				SFX.PlayOneShot(tronHit3, 1.0f);
				break;

			case "tron_rocks":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;

			case "tron_rocks 1":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;

			case "tron_rocks 2":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;



			case "tron_tower":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;

			case "tron_tower 1":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;

			case "tron_tower 2":
				SFX.PlayOneShot(tronHit2, 1.0f);
				break;


		}
	}

	public void Mute(bool toggle){

		if(toggle){
			SFX.volume = 0.0f;
		} else {
			SFX.volume = 0.2f;
		}

		// muted_ is derived from the volume just set, so Muted is true only after Mute(true).
		if (SFX.volume == 0.0f){
			muted_ = true;
		} else {
			muted_ = false;
		}
	}

}
