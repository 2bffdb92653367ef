/*
 * Handles a tile's trigger. When something enters, at most once per 2 seconds, a tile on layer 9
 * (the layer RingTileManager gives a current tile) makes its root's RingTileManager2 stop its
 * coroutines and start reloadTile(0f).
 */
using UnityEngine;

public class RingTileController : MonoBehaviour 
{
    #region overrides

    // Use this for initialization
    void Awake(){
        rtm_ = transform.root.GetComponent<RingTileManager2>();
    }

	// Update is called once per frame
	void Update () 
    {
        if (cooldown_ > 0) {
            cooldown_ -= Time.deltaTime;
        }
	}

    void OnTriggerEnter(Collider collider) 
    {
        if (cooldown_ <= 0) 
        {
            cooldown_ = 2;
            if (gameObject.layer == 9 && rtm_ != null) {
                rtm_.StopAllCoroutines();
                rtm_.StartCoroutine(rtm_.reloadTile(0f));
            }
        }
    }

    #endregion

    #region tiletypes
	/// <summary>
	/// RingTileManager reads mEnd to choose which list the next segment's tile comes from.
	/// </summary>
	public enum TileType {FULL, LEFT, RIGHT, CENTER};
    #endregion

    #region properties

    public TileType mStart;
    public TileType mEnd;
    public bool mReversedMountain;

    #endregion
    #region privates/memebers
    private RingTileManager2 rtm_;
    private float cooldown_;
    #endregion
}
