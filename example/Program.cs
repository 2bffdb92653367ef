/*
 * Plays one scripted session against Host and prints a trace to the console. Main registers the
 * scenes and loads the menu, then alternates calls to GameManager2's button handlers with Play,
 * which steps frames and polls every Watch. Each Watch prints a text only when it changes. Waits
 * work on log positions: a caller records Host.Log.Count before an action, then LogHas and
 * PlayUntil look only at entries written after it. Print folds runs of "plays ui_increase" lines
 * into one line with a count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game headless and plays one scripted session, doing the engine's part: it loads the
/// menu scene, steps frames, presses keys and calls the UI buttons' handlers as a player's clicks
/// would. It prints a trace of what a player would see and hear, with the simulated time, and exits
/// non-zero if the engine caught any exception.
/// </summary>
public static class Program
{
	/// <summary>
	/// Prints a labelled text each time it changes, at most once per Every seconds of simulated
	/// time.
	/// </summary>
	sealed class Watch
	{
		public string Label;
		public Func<string> Source;
		public double Every;
		string last_;
		/// <summary>
		/// Starting at double.MinValue lets the first non-null value print whatever Every is.
		/// </summary>
		double lastAt_ = double.MinValue;

		public void Poll()
		{
			string text = Source();
			// Three cases are skipped: a null text (nothing to show), the value already printed,
			// and a change that comes inside the throttle window. A skipped change still prints on
			// a later poll if the text still differs from last_ by then, so values in between can
			// go unseen.
			if (text == null || text == last_ || Host.Now - lastAt_ < Every)
				return;
			last_ = text;
			lastAt_ = Host.Now;
			Host.Print(Label + ": " + text);
		}
	}

	static readonly List<Watch> watches_ = new List<Watch>();
	static GameManager2 gm_;
	static int ticks_;
	static string tickLine_;
	static int runs_;

	/// <summary>
	/// Holds back each "plays ui_increase" line and keeps only the newest one. When a different
	/// line arrives it writes that held line first, tagged with how many arrived. Example: three
	/// such lines then "x" give one line ending "(tick x3)", then "x".
	/// </summary>
	static void Print(string line)
	{
		if (line.Contains("plays ui_increase"))
		{
			ticks_++;
			tickLine_ = line;
			return;
		}
		if (ticks_ > 0)
		{
			Console.WriteLine(tickLine_.Replace("plays ui_increase", "plays ui_increase (tick x" + ticks_ + ")"));
			ticks_ = 0;
		}
		Console.WriteLine(line);
	}

	static void Follow(string label, GameObject go, double every = 0)
	{
		// The lambda looks up the Text again on every poll, so it reads the current text. It
		// yields null, and so prints nothing, when the object is null or has no Text in its
		// children.
		watches_.Add(new Watch { Label = label, Source = () => go == null || go.GetComponentInChildren<Text>() == null ? null : go.GetComponentInChildren<Text>().text, Every = every });
	}

	static void Play(float seconds, bool tapping = false)
	{
		// Frames are rounded, so a length that is not a whole number of frames gains or loses up
		// to half a frame. A tap is pressed before the middle frame's Step and released after it,
		// so it lasts exactly one frame; with 60 frames it falls on i = 30.
		int frames = (int)Math.Round(seconds / Host.FrameTime);
		for (int i = 0; i < frames; i++)
		{
			bool tap = tapping && i == frames / 2;
			if (tap)
				Host.PressMouse();
			Host.Step();
			if (tap)
				Host.ReleaseMouse();
			foreach (Watch w in watches_)
				w.Poll();
		}
	}

	static bool PlayUntil(Func<bool> done, float seconds)
	{
		// Checks before each frame, so a condition already true costs no frames. The final done()
		// reports the state after the last frame; callers ignore the result.
		for (float t = 0f; t < seconds; t += Host.FrameTime)
		{
			if (done())
				return true;
			Play(Host.FrameTime);
		}
		return done();
	}

	static bool LogHas(string text, int from)
	{
		for (int i = from; i < Host.Log.Count; i++)
			if (Host.Log[i].Contains(text))
				return true;
		return false;
	}

	static void Say(string line) { Host.Print("> " + line); }

	/// <summary>The colour grading look and the fog, while a run is on.</summary>
	static string Sky()
	{
		// A null result makes the sky watch print nothing, so the look is reported only while the
		// skier's MoveCharacter is enabled.
		if (Camera.main == null || !gm_.mPlayerObject.GetComponent<MoveCharacter>().enabled)
			return null;
		Texture lut = Camera.main.GetComponent<AmplifyColorEffect>().LutTexture;
		return (lut == null ? "sunny" : lut.name) + string.Format(", fog density {0:0.000}", RenderSettings.fogDensity);
	}

	/// <summary>Loads the menu scene and plays until the menu has slid in and Beary has greeted.</summary>
	static void StartGame()
	{
		// Clearing first lets StartGame run again after a stats reset without each label being
		// reported twice.
		watches_.Clear();
		gm_ = GameObject.Find("MenuCamera").GetComponent<GameManager2>();
		Follow("loading", GameObject.Find("LoadingPercentage"), 0.2);
		Follow("disclaimer", gm_.mLoadingDisclaimer);
		Follow("HUD distance", gm_.mHudDistText, 2.0);
		Follow("HUD stars", gm_.mHudStarText);
		Follow("end stats distance", gm_.mSkiing, 0.5);
		Follow("end stats airtime", gm_.mFlying, 0.5);
		Follow("end stats top speed", gm_.mSpeed, 0.5);
		Follow("end stats stars", gm_.mStars, 0.5);
		Follow("countdown", gm_.mCountDownNum);
		watches_.Add(new Watch { Label = "sky", Source = Sky });
		// Only a greeting logged after this point ends the wait; an older one from an earlier
		// start does not count.
		int from = Host.Log.Count;
		PlayUntil(() => LogHas("bearyGreeting", from), 30f);
		Play(3.5f);
	}

	/// <summary>Taps for a while, then lets the skier leave the slope, and plays until the crash has been counted up on the end stats.</summary>
	static void FinishRun(float tappingSeconds, int from)
	{
		// Taps in one-second chunks and stops early once End Stats appears. With tappingSeconds 0
		// the loop never runs, so the run is left to end without taps.
		for (float t = 0f; t < tappingSeconds && !LogHas("screen End Stats", from); t += 1f)
			Play(1f, true);
		if (!LogHas("screen End Stats", from))
			Say("no more taps: the skier carves off the side of the slope");
		// The ui_confirm sound is waited for, up to 60 s, as the sign that the count-up on the end
		// stats has finished.
		PlayUntil(() => LogHas("plays ui_confirm", from), 60f);
		Play(3f);
		runs_++;
		var quests = new List<string>();
		foreach (Text t in gm_.mCurrentQuestsList.GetComponentsInChildren<Text>())
			quests.Add(t.text);
		Say("current quests: " + string.Join("; ", quests));
	}

	public static int Main()
	{
		Host.Printer = Print;
		Host.Reset();
		Scenes.Register();
		Host.LoadScene(Scenes.MENU);
		StartGame();

		Say("options: music off, then on");
		gm_.ToggleMusicAction();
		Say("music option " + gm_.mOptionMusic.GetComponentInChildren<Text>().text + ", saved " + PlayerPrefs.GetString("OPTION_MUSIC"));
		gm_.ToggleMusicAction();
		Say("music option " + gm_.mOptionMusic.GetComponentInChildren<Text>().text + ", saved " + PlayerPrefs.GetString("OPTION_MUSIC"));

		Say("Space: play, tapping about once a second to carve");
		Host.Press(KeyCode.Space);
		// Space is held for exactly one frame, so the game sees a single press.
		Play(Host.FrameTime);
		Host.Release(KeyCode.Space);
		FinishRun(24f, Host.Log.Count);

		Say("Continue: back to the cottage");
		gm_.ContinueButtonAction();
		Play(6f);

		Say("Play again, then pause");
		gm_.PlayButtonAction();
		Play(6f, true);
		gm_.PauseGame();
		Play(1f);
		Say("paused: time scale " + Time.timeScale);
		gm_.ResumeGame();
		Play(2f);
		Say("resumed: time scale " + Time.timeScale);
		Play(2f, true);
		Say("pause, then restart from the pause menu");
		gm_.PauseGame();
		Play(0.5f);
		// Recorded before RestartPushed, so FinishRun's waits also count what the restart itself
		// logs.
		int restartedAt = Host.Log.Count;
		gm_.RestartPushed();
		FinishRun(0f, restartedAt);

		Say("Replay");
		gm_.ReplayButtonAction();
		Play(5f);
		FinishRun(10f, Host.Log.Count);

		Say("the clipboard slides in");
		gm_.ContinueButtonAction();
		Play(6f);
		gm_.ClipBoardAction();
		Play(1f);
		ClipBoardController board = gm_.mClipBoard.GetComponent<ClipBoardController>();
		Say("clipboard: total " + board.mClipTotalSki.GetComponent<Text>().text + " m, " + board.mClipTotalStar.GetComponent<Text>().text
			+ " stars; best " + board.mClipBestSki.GetComponent<Text>().text + " m, speed " + board.mClipBestSpeed.GetComponent<Text>().text);
		gm_.ClipBoardButtonAction();
		Play(1f);

		Say("share the photo, open the links");
		gm_.TweetPhotoAction();
		gm_.TwitterAction();
		gm_.FacebookAction();
		gm_.BravevioAction();

		Say("reset stats");
		gm_.ResetStatsConfirmAction();
		StartGame();

		Host.Print(string.Format("session over: {0} runs, best distance {1} m, total stars {2}, {3} exceptions caught",
			runs_, PlayerPrefs.GetFloat("BEST_DISTANCE"), PlayerPrefs.GetFloat("TOTAL_STARS"), Host.ExceptionCount));
		// The exit code is 1 when the engine caught any exception, whatever the trace shows.
		return Host.ExceptionCount == 0 ? 0 : 1;
	}
}
