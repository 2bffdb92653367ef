// Stand-in for the engine's services: Time, Input, Screen, Application and AsyncOperation,
// PlayerPrefs, Random and Debug, with the enums that the scripts name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		static float timeScale_ = 1f;

		public static float timeScale
		{
			get { return timeScale_; }
			set { timeScale_ = value < 0f ? 0f : value; }
		}

		/// <summary>The fixed step inside FixedUpdate, else the scaled frame time.</summary>
		public static float deltaTime { get { return Host.inFixed_ ? Host.FixedStep : Host.FrameTime * timeScale_; } }

		public static float time { get { return (float)(Host.inFixed_ ? Host.fixedTime_ : Host.time_); } }

		/// <summary>Scaled time since the last scene load that was not additive.</summary>
		public static float timeSinceLevelLoad { get { return (float)((Host.inFixed_ ? Host.fixedTime_ : Host.time_) - Host.levelLoadTime_); } }
	}

	public enum KeyCode { Space, Escape, Joystick1Button0 }

	public static class Input
	{
		static readonly HashSet<string> held_ = new HashSet<string>();
		static readonly HashSet<string> pressed_ = new HashSet<string>();
		static readonly HashSet<string> down_ = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes_ = new Dictionary<string, float>();

		public static Vector3 mousePosition;

		internal static void Reset()
		{
			held_.Clear();
			pressed_.Clear();
			down_.Clear();
			axes_.Clear();
			mousePosition = Vector3.zero;
		}

		internal static void Press(string name)
		{
			held_.Add(name);
			pressed_.Add(name);
		}

		internal static void Release(string name) { held_.Remove(name); }

		internal static void BeginFrame()
		{
			down_.UnionWith(pressed_);
			pressed_.Clear();
		}

		internal static void EndFrame() { down_.Clear(); }

		public static bool GetKey(KeyCode key) { return held_.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down_.Contains(key.ToString()); }
		public static bool GetMouseButton(int button) { return held_.Contains("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return down_.Contains("mouse" + button); }
		public static bool GetButton(string name) { return held_.Contains("button:" + name); }

		public static float GetAxis(string name)
		{
			float v;
			return axes_.TryGetValue(name, out v) ? v : 0f;
		}
	}

	public enum ScreenOrientation { LandscapeLeft }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal string scene_;
		public bool allowSceneActivation = true;
		public float progress { get; private set; }
		public bool isDone { get; private set; }

		/// <summary>One frame of loading; true when the scene is to be built now.</summary>
		internal bool Advance()
		{
			// Progress climbs a fixed 0.02 a frame, about 45 frames to reach 0.9, instead of
			// following real loading work as in Unity; like Unity, it then waits at 0.9 while
			// allowSceneActivation is false.
			if (progress < 0.9f)
			{
				progress = Math.Min(0.9f, progress + 0.02f);
				return false;
			}
			if (!allowSceneActivation)
				return false;
			progress = 1f;
			isDone = true;
			return true;
		}
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		/// <summary>
		/// The system temp folder, not Unity's per-application data folder.
		/// </summary>
		public static string persistentDataPath = System.IO.Path.GetTempPath();

		public static void LoadLevel(string name)
		{
			Host.Print("scene load: " + name);
			Host.RequestLevel(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Host.Print("scene load (additive, async): " + name);
			return Host.LoadAdditiveAsync(name);
		}

		/// <summary>Prints the address and opens nothing.</summary>
		public static void OpenURL(string url) { Host.Print("open URL: " + url); }
	}

	/// <summary>Kept in memory for the process; missing keys read "" or 0.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		static T Get<T>(string key, T missing)
		{
			object v;
			return values_.TryGetValue(key, out v) && v is T ? (T)v : missing;
		}

		public static string GetString(string key) { return Get(key, ""); }
		public static void SetString(string key, string value) { values_[key] = value; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static void SetInt(string key, int value) { values_[key] = value; }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetFloat(string key, float value) { values_[key] = value; }
	}

	public static class Random
	{
		/// <summary>
		/// A fixed seed makes every run draw the same numbers, while Unity seeds its generator
		/// differently at each start.
		/// </summary>
		static System.Random rng_ = new System.Random(12345);

		public static void InitState(int seed) { rng_ = new System.Random(seed); }

		/// <summary>The whole-number form leaves out max.</summary>
		public static int Range(int min, int max)
		{
			if (max < min)
				return max + 1 + rng_.Next(min - max);
			return max == min ? min : min + rng_.Next(max - min);
		}

		/// <summary>The float form can give both ends.</summary>
		public static float Range(float min, float max) { return min + (float)rng_.NextDouble() * (max - min); }

		public static float RandomRange(float min, float max) { return Range(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print("log: " + message); }
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the ray in the scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum TextAnchor { UpperCenter }
}
