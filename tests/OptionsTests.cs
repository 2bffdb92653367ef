/*
 * Creates OptionsPreferenceItem buttons bound to a PlayerPrefs key and checks their ON/OFF state,
 * label, colour and saved "on"/"off" value. It also checks each option's default and that a new
 * button reads back what an earlier one saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : EngineTest
{
	/// <summary>
	/// Builds a button with an Image and a Text label for the preference, then steps one frame so
	/// the item has read its saved value.
	/// </summary>
	static OptionsPreferenceItem Button(string pref)
	{
		OptionsPreferenceItem item = null;
		Host.Build(() =>
		{
			var go = new GameObject(pref, typeof(RectTransform));
			go.AddComponent<Image>();
			var label = new GameObject("Label", typeof(RectTransform));
			label.AddComponent<Text>();
			label.transform.SetParent(go.transform);
			item = go.AddComponent<OptionsPreferenceItem>();
			item.mToggleText = label;
			item.mPlayerPrefName = pref;
		});
		Host.Step();
		return item;
	}

	// Job 6: a toggle flips ON/OFF, colours the button and saves "on"/"off"; a new button reads it back.
	[Fact]
	public void Job6_ToggleFlipsColoursAndSavesTheOption()
	{
		OptionsPreferenceItem music = Button("OPTION_MUSIC");
		Assert.True(music.mPreferenceOn);
		Assert.Equal("ON", music.mToggleText.GetComponent<Text>().text);
		Assert.Equal("on", PlayerPrefs.GetString("OPTION_MUSIC"));

		music.ToggleOption();
		Assert.False(music.mPreferenceOn);
		Assert.Equal("OFF", music.mToggleText.GetComponent<Text>().text);
		// When off, the button's green channel is 12/255.
		Assert.Equal(12f / 255f, music.GetComponent<Image>().color.g, 4);
		Assert.Equal("off", PlayerPrefs.GetString("OPTION_MUSIC"));

		Assert.False(Button("OPTION_MUSIC").mPreferenceOn);
	}

	// Job 6: the options' defaults
	[Fact]
	public void ParticlesStartOffWhileOtherOptionsStartOn()
	{
		// Particles default to off and save "off"; the sound option defaults to on.
		Assert.False(Button("OPTION_PARTICLES").mPreferenceOn);
		Assert.Equal("off", PlayerPrefs.GetString("OPTION_PARTICLES"));
		Assert.True(Button("OPTION_SOUND").mPreferenceOn);
		PlayerPrefs.SetString("OPTION_PARTICLES", "on");
		Assert.True(Button("OPTION_PARTICLES").mPreferenceOn);
		Assert.Equal("on", PlayerPrefs.GetString("OPTION_PARTICLES"));
	}
}
