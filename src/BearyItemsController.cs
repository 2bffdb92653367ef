using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class BearyItemsController : MonoBehaviour {

	public TextAsset mJSONBearyItems;
	string itemsJSON_;

	public AudioClip mCurrentItemAudio;
	public AudioClip mCompletedItemsAudio;
	itemName currentItemType_;
	public GameManager2 mGM;
	public Mesh mBearySunglassesMesh;
	public GameObject mBearyGO;

	public GameObject mBearyItemsContainer;
	public BearyCollectible mBearyCollectible;

	//serialized data dictionary
	Dictionary<string, object> items_ = new Dictionary<string, object>();

	//lists of GameObjects
	List<GameObject> collectedItems_ = new List<GameObject>();
	public List<GameObject> missingItems_ = new List<GameObject>();
	List<GameObject> itemGOs_ = new List<GameObject> ();

	public enum itemName
	{
		BEARY_SUNGLASSES,
		STEVE_DEER,
		STEVES_SUNGLASSES,
		REMOTE,
		PHIL_POSTER,
		BOOMBOX,
		LEFT_SPEAKER,
		MIKE_POSTER,
		RIGHT_SPEAKER,
		MUG,
		BRUCE_POSTER,
		LAVA_LAMP,
		CASETTE,
		CLOCK,
		AXE,
		COUNT
	}

	IEnumerator Start () {
		// The first run has no saved "items", so the bundled JSON seeds PlayerPrefs. Later runs
		// load the saved progress.
		if(PlayerPrefs.GetString("items") == string.Empty)
		{
			itemsJSON_ = mJSONBearyItems.text;
			PlayerPrefs.SetString("items",itemsJSON_);
		}
		else
		{
			itemsJSON_ = PlayerPrefs.GetString("items");
		}

		// MiniJSON returns whole numbers as long, hence the long casts below.
		items_ = Json.Deserialize(itemsJSON_) as Dictionary<string, object>;

		foreach(Transform item in mBearyItemsContainer.transform)
		{
			itemGOs_.Add(item.gameObject);
		}
		// COUNT marks "no current item yet".
		currentItemType_ = itemName.COUNT;

		foreach(Dictionary<string, object> itemData in (List<object>)items_["items"])
		{
			// The sunglasses have no object in the container. Completing them swaps the bear's
			// mesh instead.
			if((long)itemData["itemType"] == (int)itemName.BEARY_SUNGLASSES) //special case to start off simple for new players
			{
				if((long)itemData["completed"] == 1)
				{
					mBearyGO.GetComponent<SkinnedMeshRenderer>().sharedMesh = mBearySunglassesMesh;
				}
				else
				{
					// Overrides any item picked earlier, so unfinished sunglasses always come
					// first.
					currentItemType_ = itemName.BEARY_SUNGLASSES;
				}
			}
			else
			{
				foreach(GameObject itemGO in itemGOs_)
				{
					if((long)itemData["itemType"] == (int)itemGO.GetComponent<BearyItem>().mItemName)
					{
						if((long)itemData["completed"] == 1)
						{
							itemGO.SetActive(true);
							collectedItems_.Add(itemGO);
						}
						else 
						{
							// Otherwise the first uncompleted entry, in saved order, becomes the
							// current item and supplies the dialog clip.
							if(currentItemType_ == itemName.COUNT)
							{
								currentItemType_ = itemGO.GetComponent<BearyItem>().mItemName;
								mCurrentItemAudio = itemGO.GetComponent<BearyItem>().mItemDialog;
							}
							missingItems_.Add(itemGO);
						}
					}
				}
			}

			//break capable, to not cause a hitch on the very first load
			yield return null;
		}

		// When every item is complete, the track collectible is hidden and the completion audio is
		// used.
		if(currentItemType_ != itemName.COUNT)
		{
			mBearyCollectible.GetComponent<BearyCollectible>().SwitchToItem(currentItemType_);
		}
		else
		{
			mBearyCollectible.gameObject.SetActive(false);
			mCurrentItemAudio = mCompletedItemsAudio;
		}
	}

	public void NextMissingItem()
	{
		mGM.bearySpeachCooldown_ = 0.0f;
		
		//update saved data
		foreach(Dictionary<string, object> itemData in (List<object>)items_["items"])
		{
			if((long)itemData["itemType"] == (int)itemName.BEARY_SUNGLASSES) //special case to start off simple for new players
			{
				// Compared as text because "completed" is a long after loading but an int after
				// this method sets it.
				if(itemData["completed"].ToString() == "0")
				{
					// Each completion is saved at once, so progress survives quitting mid-run.
					itemData["completed"] = 1;
					string json = Json.Serialize(items_);
					PlayerPrefs.SetString("items",json);
					mGM.mBearySunglasses = true;
					mBearyGO.GetComponent<SkinnedMeshRenderer>().sharedMesh = mBearySunglassesMesh;
				}
			}
			else
			{
				if(itemData["completed"].ToString() == "0")
				{
					// Completes the current item and enables it at zero scale for GameManager2 to
					// grow. The next uncompleted entry then becomes current, and the method
					// returns.
					if((long)itemData["itemType"] == (int)currentItemType_)
					{
						itemData["completed"] = 1;
						string json = Json.Serialize(items_);
						PlayerPrefs.SetString("items", json);
						//enable it
						foreach(GameObject itemGO in itemGOs_)
						{
							if(currentItemType_ == itemGO.GetComponent<BearyItem>().mItemName)
							{
								itemGO.SetActive(true);
								itemGO.transform.localScale = Vector3.zero;
								mGM.mItemToScale = itemGO;
							}
						}
					}
					else
					{
						//set up nextitem for a later trip
						foreach(GameObject itemGO in itemGOs_)
						{
							if((long)itemData["itemType"] == (int)itemGO.GetComponent<BearyItem>().mItemName)
							{
								mCurrentItemAudio = itemGO.GetComponent<BearyItem>().mItemDialog;
								currentItemType_ = itemGO.GetComponent<BearyItem>().mItemName;
								return;
							}
						}
					}
				}
			}
		}

		// No missing item is left: as in Start, the track collectible is hidden and the
		// completion audio is used.
		currentItemType_ = itemName.COUNT;
		mBearyCollectible.gameObject.SetActive(false);
		mCurrentItemAudio = mCompletedItemsAudio;
	}

	public void RepositionItemOnTrack()
	{
		mBearyCollectible.SwitchToItem(currentItemType_);
		mBearyCollectible.Reposition();
	}

	// Update is called once per frame
	void Update () {
	}

	public void ResetAllItems()
	{
		// Rewrites the saved data and the item data that later saves write. The loaded objects
		// keep their state until Start runs again.
		itemsJSON_ = mJSONBearyItems.text;
		PlayerPrefs.SetString("items",itemsJSON_);
		items_ = Json.Deserialize(itemsJSON_) as Dictionary<string, object>;
	}
}
