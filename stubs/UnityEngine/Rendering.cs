// Stand-in for the engine's rendering, audio and animation parts. Nothing is drawn or heard: they
// keep the values set on them, and audio prints what plays. Art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal static readonly List<Camera> all_ = new List<Camera>();
		const float FIELD_OF_VIEW = 60f;
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				all_.RemoveAll(c => c.destroyed);
				foreach (Camera c in all_)
					if (c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy && c.gameObject.InScene)
						return c;
				return null;
			}
		}

		/// <summary>A plain perspective projection onto the screen, in pixels from the bottom left.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// Uses a fixed 60-degree field of view, Unity's default camera setting, where Unity
			// projects with the camera's own fieldOfView.
			float f = Screen.height * 0.5f / (float)Math.Tan(FIELD_OF_VIEW * Math.PI / 360.0);
			float z = Math.Abs(p.z) < 1e-4f ? 1e-4f : p.z;
			return new Vector3(Screen.width * 0.5f + p.x / z * f, Screen.height * 0.5f + p.y / z * f, p.z);
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32 }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Copies nothing, so the texture holds no pixels, while Unity reads them from the active
		/// render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture.name };
		}
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;
	}

	public sealed class Mesh : Object { }

	public sealed class GUISkin : Object { }

	public sealed class AudioClip : Object { }

	public sealed class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class MeshRenderer : Renderer
	{
		Material material_;

		public Material material
		{
			get { return material_ ?? (material_ = new Material()); }
			set { material_ = value; }
		}
	}

	public sealed class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static Color fogColor;
		public static float fogDensity;
	}

	/// <summary>Plays on waking unless told not to; alive while playing and for its duration after.</summary>
	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool playOnAwake = true;
		public bool loop;
		public float duration = 1f;
		double startedAt_ = double.NaN;

		internal override void EngineAwake()
		{
			if (playOnAwake && double.IsNaN(startedAt_))
				Play();
		}

		public void Play() { startedAt_ = Time.time; }

		public bool IsAlive(bool withChildren)
		{
			if (!double.IsNaN(startedAt_) && (loop || Time.time - startedAt_ < duration))
				return true;
			if (withChildren)
				foreach (Transform child in transform.children_)
					foreach (ParticleSystem ps in child.GetComponentsInChildren<ParticleSystem>())
						if (ps.IsAlive(false))
							return true;
			return false;
		}
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { values_[name] = value; }
		public float GetFloat(string name) { object v; return values_.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetBool(string name, bool value) { values_[name] = value; }
		public void SetLayerWeight(int layerIndex, float weight) { values_["layer" + layerIndex] = weight; }
	}

	/// <summary>Keeps its settings and prints what it plays.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		static string Name(AudioClip c) { return c == null ? "(no clip)" : c.name; }

		public void Play()
		{
			Host.Print(string.Format("audio: {0} plays {1}{2} at volume {3:0.##}", gameObject.name, Name(clip), loop ? " (loop)" : "", volume));
		}

		public void PlayDelayed(float delay)
		{
			Host.Print(string.Format("audio: {0} plays {1} after {2:0.##} s at volume {3:0.##}", gameObject.name, Name(clip), delay, volume));
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Host.Print(string.Format("audio: {0} plays {1} once at volume {2:0.##}", gameObject.name, Name(clip), volume * volumeScale));
		}

		/// <summary>
		/// Does nothing, since nothing sounds here; Unity stops the playing clip.
		/// </summary>
		public void Stop() { }
	}

	public static class GUI
	{
		public static Color color = Color.white;

		/// <summary>True when mouse button 0 goes down inside the rect (GUI y counts from the top).</summary>
		public static bool Button(Rect position, string text)
		{
			Vector3 m = Input.mousePosition;
			// Unity's IMGUI button reports a click on mouse release and draws the button; this one
			// answers on the press and draws nothing.
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
