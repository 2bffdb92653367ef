using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off button whose state is stored in PlayerPrefs under mPlayerPrefName as "on" or "off".
/// </summary>
public class OptionsPreferenceItem : MonoBehaviour 
{
    public GameObject mToggleText;
	public bool mPreferenceOn;
    public string mPlayerPrefName;

	// Use this for initialization
	void Start () 
    {
        // The state is set to the opposite of the wanted one, then ToggleOption flips it, updates
        // the look and saves it.
        if (PlayerPrefs.GetString(mPlayerPrefName) == "off") {
            mPreferenceOn = true;
            ToggleOption();
        } else {
            // With nothing stored, particles default to off and every other option defaults to
            // on; a stored "on" stays on.
            if (mPlayerPrefName == "OPTION_PARTICLES" && PlayerPrefs.GetString(mPlayerPrefName) != "on") {
                mPreferenceOn = true;
            } else {
                mPreferenceOn = false;
            }
            ToggleOption();
        }
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

	/// <summary>
	/// Flips the state and writes the new value straight to PlayerPrefs.
	/// </summary>
	public void ToggleOption()
	{
		if (mPreferenceOn)
		{
			mPreferenceOn = false;
			gameObject.GetComponent<Image>().color = new Color(61f/255f, 12f/255f, 82f/255f);
			mToggleText.GetComponent<Text>().text = "OFF";
            PlayerPrefs.SetString(mPlayerPrefName,"off");

		} else 
		{
			mPreferenceOn = true;
			gameObject.GetComponent<Image>().color = new Color(129f/255f, 13f/255f, 180f/255f);
			mToggleText.GetComponent<Text>().text = "ON";
            PlayerPrefs.SetString(mPlayerPrefName,"on");

		}
	}
}
