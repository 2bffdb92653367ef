/*
 * Tracks whether the listed stars are collected in list order. Start gives each star's Collectible
 * this controller and its index, and the stars report back through ReportCollected. Update clears
 * progress once all are taken, or after 10 seconds with no next star.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiStarController : MonoBehaviour 
{
    private int sequence_;
    private float timer_;
    public List<GameObject> mStars = new List<GameObject>();

    // Use this for initialization
    void Start () {
        for (int i = 0; i < mStars.Count; i++) {
            mStars [i].GetComponentInChildren<Collectible> ().mMultiStar = this;
            mStars [i].GetComponentInChildren<Collectible> ().mMultiStarIndex = i;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (sequence_ == mStars.Count) {
            sequence_ = 0;
        }
        if (timer_ > 0) {
            timer_ -= Time.deltaTime;
        } else if (timer_ <= 0 && sequence_ > 0) {
            sequence_ = 0;
        }
    }
	
	/// <summary>
	/// A star whose index matches sequence_ advances it; any other index resets it, so collecting
	/// index 2 first leaves sequence_ at 0.
	/// </summary>
	public void ReportCollected(int i) {
        if (i == sequence_)
        {
            sequence_++;
            timer_ = 10f;
        }
        else
        {
            sequence_ = 0;
            timer_ = 0;
        }
    }
}
