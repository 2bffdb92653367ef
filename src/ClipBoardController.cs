/*
 * Fills eight UI Text labels with lifetime totals and personal bests read from PlayerPrefs, once
 * when the component starts and again whenever UpdateClipBoard is called from elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClipBoardController : MonoBehaviour {

	public GameObject mClipTotalSki;
	public GameObject mClipTotalStar;
	public GameObject mClipTotalAir;
	public GameObject mClipBestSki;
	public GameObject mClipBestStars;
	public GameObject mClipBestAir;
	public GameObject mClipBestSpeed;
	public GameObject mClipBestTricks;

	private void Start () {

		UpdateClipBoard ();
	}

	private void Update () {

	}// End of Update


	/// <summary>
	/// Each key is read as a float, so a key that was never saved shows as 0; values are printed
	/// with float.ToString in the current culture, so 12.5 may appear as 12,5 on some locales and
	/// fractions are not rounded.
	/// </summary>
	public void UpdateClipBoard () {

		mClipTotalSki.GetComponent<Text>().text = PlayerPrefs.GetFloat("TOTAL_DISTANCE").ToString();
		mClipTotalStar.GetComponent<Text>().text = PlayerPrefs.GetFloat("TOTAL_STARS").ToString();
		mClipTotalAir.GetComponent<Text>().text = PlayerPrefs.GetFloat("TOTAL_AIR").ToString();

		mClipBestSki.GetComponent<Text>().text = PlayerPrefs.GetFloat("BEST_DISTANCE").ToString();
		mClipBestStars.GetComponent<Text>().text = PlayerPrefs.GetFloat("BEST_STARS").ToString();
		mClipBestAir.GetComponent<Text>().text = PlayerPrefs.GetFloat("BEST_AIR").ToString();
		mClipBestSpeed.GetComponent<Text>().text = PlayerPrefs.GetFloat("BEST_SPEED").ToString();
		mClipBestTricks.GetComponent<Text>().text = PlayerPrefs.GetFloat("BEST_TRICKS").ToString();


	}

}// End of Class
