using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a reset engine and ends by checking that no script threw.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		Host.Printer = null;
	}

	public virtual void Dispose()
	{
		Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Log.FindAll(l => l.Contains("EXCEPTION"))));
	}

	/// <summary>Reads a field that the game keeps to itself.</summary>
	protected static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	protected static bool Logged(string text)
	{
		return Host.Log.Exists(l => l.Contains(text));
	}

	protected static int Count(string text)
	{
		return Host.Log.FindAll(l => l.Contains(text)).Count;
	}

	protected static string TextOf(GameObject go)
	{
		return go.GetComponentInChildren<Text>().text;
	}

	/// <summary>Loads the menu scene and plays until the menu has slid in and Beary has greeted.</summary>
	protected static GameManager2 StartMenu(Action eachFrame = null)
	{
		Scenes.Register();
		Host.LoadScene(Scenes.MENU);
		Assert.True(Host.RunUntil(() =>
		{
			if (eachFrame != null)
				eachFrame();
			return Logged("plays bearyGreeting");
		}, 30f));
		Host.Run(3.5f);
		return GameObject.Find("MenuCamera").GetComponent<GameManager2>();
	}

	protected static void Tap()
	{
		Host.PressMouse();
		Host.Step();
		Host.ReleaseMouse();
	}

	/// <summary>Taps once a second for a while, then lets the skier carve off the slope and waits for the end stats' confirm sound.</summary>
	protected static void SkiUntilCrash(float tappingSeconds)
	{
		int from = Host.Log.Count;
		for (float t = 0f; t < tappingSeconds && !Logged("screen End Stats"); t += 1f)
		{
			Tap();
			Host.Run(0.98f);
		}
		Assert.True(Host.RunUntil(() => Host.Log.FindIndex(from, l => l.Contains("plays ui_confirm")) >= 0, 60f));
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		foreach (Transform child in parent.transform)
			if (child.name == name)
				return child.gameObject;
		return null;
	}

	protected static RingWorldGenerator Ring()
	{
		return GameObject.Find("RingTileManager").GetComponent<RingWorldGenerator>();
	}
}
