/*
 * Runs a tabbed options screen. Each Switch method highlights one of three tabs and shows only
 * that section's two panels, hiding the others and the reset-stats prompt. Start builds both tab
 * colors before opening Settings, so the colors exist before any switch runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuController : MonoBehaviour 
{
	public GameObject mSettingsPanel;
    public GameObject mSettingsPanel2;
    public GameObject mSettingsTab;

	public GameObject mHelpPanel;
    public GameObject mHelpPanel2;
    public GameObject mHelpTab;

    public GameObject mCreditsPanel;
    public GameObject mCreditsPanel2;
    public GameObject mCreditsTab;

    public GameObject mResetStatsPanel;
    
	private Color tabOn_;
	private Color tabOff_;

	// Use this for initialization
	void Start () 
	{
		// Channels are written as 0–255 values divided by 255 because Color takes components from
		// 0 to 1.
		tabOff_ = new Color(33f/255f, 2f/255f, 47f/255f);
		tabOn_ = new Color(90f/255f, 0f/255f, 129f/255f);
		SwitchToSettings ();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void SwitchToSettings()
	{
        mSettingsTab.GetComponent<Image>().color = tabOn_;
        mHelpTab.GetComponent<Image>().color = tabOff_;
        mCreditsTab.GetComponent<Image>().color = tabOff_;

		// Every panel field is set on each switch, so the result does not depend on which section
		// was open before.
		mHelpPanel.SetActive(false);
        mHelpPanel2.SetActive(false);
		mCreditsPanel.SetActive (false);
        mCreditsPanel2.SetActive(false);
		mSettingsPanel.SetActive (true);
        mSettingsPanel2.SetActive(true);
        mResetStatsPanel.SetActive(false);
	}

	public void SwitchToHelp()
	{
        mSettingsTab.GetComponent<Image>().color = tabOff_;
        mHelpTab.GetComponent<Image>().color = tabOn_;
        mCreditsTab.GetComponent<Image>().color = tabOff_;

        mHelpPanel.SetActive(true);
        mHelpPanel2.SetActive(true);
		mCreditsPanel.SetActive (false);
        mCreditsPanel2.SetActive(false);
        mSettingsPanel.SetActive (false);
        mSettingsPanel2.SetActive(false);
    	mResetStatsPanel.SetActive(false);
    }

	public void SwitchToCredits()
	{
        mSettingsTab.GetComponent<Image>().color = tabOff_;
        mHelpTab.GetComponent<Image>().color = tabOff_;
        mCreditsTab.GetComponent<Image>().color = tabOn_;

        mHelpPanel.SetActive(false);
        mHelpPanel2.SetActive(false);
		mCreditsPanel.SetActive (true);
        mCreditsPanel2.SetActive(true);
		mSettingsPanel.SetActive (false);
        mSettingsPanel2.SetActive(false);
        mResetStatsPanel.SetActive(false);
	}

    /// <summary>
    /// Leaves the tab colors as they were, so the last highlighted tab stays lit while only the
    /// prompt is shown.
    /// </summary>
    public void SwitchToResetStatsPrompt()
    {
        mHelpPanel.SetActive(false);
        mHelpPanel2.SetActive(false);
        mCreditsPanel.SetActive(false);
        mCreditsPanel2.SetActive(false);
        mSettingsPanel.SetActive(false);
        mSettingsPanel2.SetActive(false);
        mResetStatsPanel.SetActive(true);
    }
}
