/*
 * Builds one small setup per part with Host.Build and checks its effects. Sound clips are checked
 * per touched object name through the host log, along with music volume and mute, tree colours and
 * looks, grid object visibility, camera shake, fog density, ragdoll pull, particle clean-up and
 * mouse look. Skier wires each SoundManager clip field by reflection to a clip of the same name.
 * Touch overlaps the skier with a named sphere for one frame and returns what the new log lines
 * say was played.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 to 17: sounds and music, trees and colours, grid objects and effects.</summary>
public class PartsTests : EngineTest
{
	/// <summary>
	/// Makes an object at position with a sphere collider of the given radius, as a trigger when
	/// asked.
	/// </summary>
	static GameObject Ball(string name, Vector3 position, float radius, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		Scenes.Sphere(go, radius, trigger);
		return go;
	}

	static SoundManager Skier()
	{
		SoundManager sm = null;
		Host.Build(() =>
		{
			GameObject skier = Ball("Skier", Vector3.zero, 0.5f);
			skier.AddComponent<Rigidbody>();
			sm = skier.AddComponent<SoundManager>();
			foreach (string clip in new[] { "snowLand", "treeHit", "rockHit", "collectibleHit", "rampHit", "liftHit", "flagHit", "fenceHit", "tronHit1", "tronHit2", "tronHit3", "tronHit4", "bearyGotItem" })
				typeof(SoundManager).GetField(clip).SetValue(sm, Scenes.Clip(clip));
			sm.mBearyThanks_.Add(Scenes.Clip("beary_thanks"));
			sm.mBearyEncourage_.Add(Scenes.Clip("beary_encourage"));
		});
		return sm;
	}

	/// <summary>Touches the skier with a named sphere for one frame and returns what was played.</summary>
	static string Touch(string name, bool trigger = false)
	{
		// The log length is noted first, so only lines written by this touch are read.
		int from = Host.Log.Count;
		// The sphere's centre is 1.3 from the skier, less than 0.5 + 0.85 = 1.35, so the two
		// overlap.
		GameObject other = Ball(name, new Vector3(0f, 0f, 1.3f), 0.85f, trigger);
		Host.Step();
		Object.Destroy(other);
		Host.Step();
		string played = "";
		for (int i = from; i < Host.Log.Count; i++)
			played += Host.Log[i].Substring(Host.Log[i].IndexOf("plays") + 6);
		return played;
	}

	// Job 14
	[Fact]
	public void Job14_NamedTouchesPlayTheirClipsAndLandingPlaysOnce()
	{
		SoundManager sm = Skier();
		Assert.Equal("collectibleHit once at volume 0.3", Touch("Star 12", true));
		Assert.Equal("bearyGotItem once at volume 0.5", Touch("BearyCollectible", true));
		Assert.Equal("fenceHit once at volume 1", Touch("Fence"));
		// Touching the ground plays nothing unless wasFlying is set. Then it plays snowLand once
		// and clears the flag, so the next touch is silent again.
		Assert.Equal("", Touch("ground"));
		sm.wasFlying = true;
		Assert.Equal("snowLand once at volume 1", Touch("ground"));
		Assert.False(sm.wasFlying);
		Assert.Equal("", Touch("ground"));

		sm.Mute(true);
		Assert.True(sm.Muted);
		Assert.Equal(0f, sm.SFX.volume);
		sm.Mute(false);
		Assert.False(sm.Muted);
		// Unmuted, the SFX source's volume is 0.2.
		Assert.Equal(0.2f, sm.SFX.volume);
		sm.PlayThanks();
		sm.PlayEncourage();
		Assert.True(Logged("plays beary_thanks") && Logged("plays beary_encourage"));
	}

	// Job 14: SoundManager's names
	[Fact]
	public void SoundNamesMapToTheirClips()
	{
		Skier();
		var names = new Dictionary<string, string>
		{
			{ "Tree2Collider", "treeHit" }, { "Tree (Clone)", "treeHit" }, { "Hut", "treeHit" }, { "HutJump", "snowLand" },
			{ "mountain", "rockHit" }, { "Large_Cliff", "rockHit" }, { "Ramp", "rampHit" }, { "SkiLift", "liftHit" },
			{ "SlalomFlag2", "flagHit" }, { "tron_palm 1", "tronHit2" }, { "tron_ramp", "tronHit3" }, { "tron_pyramid 2", "tronHit4" },
			{ "Tron_Arch", "tronHit3" }, { "tron_tower", "tronHit2" }, { "Tree", "" }, { "tron_cube 3", "" },
		};
		foreach (var pair in names)
			Assert.True(Touch(pair.Key).StartsWith(pair.Value), pair.Key);
		// The shorter name "Sta", touched as a trigger, plays nothing.
		Assert.Equal("", Touch("Sta", true));
	}

	// Job 14: the intro music and its mute
	[Fact]
	public void MusicLoopsTheIntroAtItsVolumeAndFollowsMute()
	{
		MusicController mc = null;
		Host.Build(() =>
		{
			GameObject music = new GameObject("Music");
			music.AddComponent<AudioSource>();
			mc = music.AddComponent<MusicController>();
			mc.mMenuMusic = Scenes.Clip("menu_music");
		});
		Host.Step();
		AudioSource source = mc.GetComponent<AudioSource>();
		mc.PlayIntro();
		Assert.Equal("menu_music", source.clip.name);
		Assert.True(source.loop);
		// The music log line names the object, the clip, looping and the volume.
		Assert.True(Logged("audio: Music plays menu_music (loop) at volume 0.2"));
		Assert.Equal(0.2f, source.volume);
		mc.Mute(true);
		Assert.Equal(0f, source.volume);
		mc.Mute(false);
		Assert.Equal(0.2f, source.volume);
		// Playing the intro again keeps the volume at 0.2.
		mc.PlayIntro();
		Assert.Equal(0.2f, source.volume);
	}

	// Job 15
	[Fact]
	public void Job15_MaterialsStartSunnyAndTreesTakeARandomLook()
	{
		MaterialsController materials = null;
		var trees = new List<TreeController>();
		Material plain = new Material();
		Host.Build(() =>
		{
			materials = new GameObject("Materials").AddComponent<MaterialsController>();
			materials.mTreeMaterial1 = new Material();
			materials.mTreeMaterial2 = new Material();
			materials.mTreeMaterial3 = new Material();
			for (int i = 0; i < 12; i++)
			{
				TreeController tree = new GameObject("Tree").AddComponent<TreeController>();
				tree.mTreeGO = Scenes.Child("TreeMesh", tree.gameObject);
				tree.mTreeGO.AddComponent<MeshRenderer>().material = plain;
				trees.Add(tree);
			}
		});
		// The three tree materials are recoloured when the controller is built, before any frame
		// runs.
		Assert.Equal((Color)new Color32(108, 109, 38, 255), materials.mTreeMaterial1.color);
		Assert.Equal((Color)new Color32(93, 116, 41, 255), materials.mTreeMaterial2.color);
		Assert.Equal((Color)new Color32(33, 82, 78, 255), materials.mTreeMaterial3.color);

		// After one frame each tree has turned itself off, uses the plain material or one of the
		// three, and is scaled between 0.88 and 1.12. Across 12 trees more than one material must
		// appear.
		Host.Step();
		var used = new HashSet<Material>();
		foreach (TreeController tree in trees)
		{
			Assert.False(tree.enabled);
			used.Add(tree.mTreeGO.GetComponent<MeshRenderer>().material);
			Assert.InRange(tree.mTreeGO.transform.localScale.x, 0.88f, 1.12f);
		}
		Assert.Subset(new HashSet<Material> { plain, materials.mTreeMaterial1, materials.mTreeMaterial2, materials.mTreeMaterial3 }, used);
		Assert.True(used.Count > 1);

		Host.Build(() => new GameObject("Materials2").AddComponent<MaterialsController>());
		// The static sunset and night colour lists hold 4 and 3 colours after a second controller
		// is built.
		Assert.Equal(4, MaterialsController.mColorsSunset.Count);
		Assert.Equal(3, MaterialsController.mColorsNight.Count);
	}

	// Job 16
	[Fact]
	public void Job16_GridObjectsFlickerOnNearTheCameraAndHideOffTheActiveLayer()
	{
		MeshRenderer cube = null, nearFlicker = null, farFlicker = null;
		Host.Build(() =>
		{
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// The cube is 10 in front of the camera, and the flickering objects are at 30 and 70.
			cube = Grid<GridCubeController>(new Vector3(0f, 0f, 10f));
			nearFlicker = Grid<GridObjectFlicker>(new Vector3(0f, 0f, 30f));
			farFlicker = Grid<GridObjectFlicker>(new Vector3(0f, 0f, 70f));
		});
		var states = new List<bool>();
		for (int i = 0; i < 15; i++)
		{
			Host.Step();
			states.Add(cube.enabled);
		}
		// Among frames 2 to 11 the cube's renderer is off at least once, so it flickers before
		// settling on.
		Assert.Contains(false, states.GetRange(1, 10));
		Assert.True(cube.enabled && nearFlicker.enabled);
		// At 70 the flicker object stays off, while at 30 it comes on.
		Assert.False(farFlicker.enabled);

		// On the hidden layer the renderer goes off within a frame, and back on the active layer
		// it returns within 0.3 seconds.
		cube.gameObject.layer = Scenes.HIDDEN_LAYER;
		Host.Step();
		Assert.False(cube.enabled);
		cube.gameObject.layer = Scenes.ACTIVE_LAYER;
		Host.Run(0.3f);
		Assert.True(cube.enabled);
	}

	/// <summary>
	/// The renderer starts disabled on the active layer, so any enabling comes from the added T.
	/// </summary>
	static MeshRenderer Grid<T>(Vector3 position) where T : Component, new()
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.layer = Scenes.ACTIVE_LAYER;
		go.transform.position = position;
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.enabled = false;
		go.AddComponent<T>();
		return mr;
	}

	// Job 17
	[Fact]
	public void Job17_CameraShakesThenReturns()
	{
		CameraShaker shaker = null;
		Host.Build(() =>
		{
			shaker = new GameObject("Camera").AddComponent<CameraShaker>();
			shaker.transform.position = new Vector3(1f, 2f, 3f);
		});
		shaker.Shake();
		Vector3 moved = shaker.transform.position;
		Assert.NotEqual(new Vector3(1f, 2f, 3f), moved);
		// The shake moves the camera at most 0.35, and within 0.2 seconds it is back exactly where
		// it started.
		Assert.InRange((moved - new Vector3(1f, 2f, 3f)).magnitude, 0f, 0.35f);
		Host.Run(0.2f);
		Assert.Equal(new Vector3(1f, 2f, 3f), shaker.transform.position);

		// A second shake while one is still going returns to the same place.
		shaker.Shake();
		Host.Step();
		shaker.Shake();
		Host.Run(0.2f);
		Assert.Equal(new Vector3(1f, 2f, 3f), shaker.transform.position);
	}

	// Job 17: the fog bands
	[Fact]
	public void BlizzardFogThinsBehindTheMiddleAndThickensBetween700And900Metres()
	{
		BlizzardController blizzard = null;
		Host.Build(() => blizzard = new GameObject("Blizzard").AddComponent<BlizzardController>());
		blizzard.mPlayerPosition = new Vector3(0f, 0f, -7.5f);
		Host.Step();
		// At z -7.5 the density is 0.01 - 0.008 * 0.495 = 0.00604; at -30 it falls to 0.002, and
		// at z 5 with a 0.01 offset it is 0.02.
		Assert.Equal(0.01f - 0.008f * 0.495f, RenderSettings.fogDensity, 5);
		blizzard.mPlayerPosition = new Vector3(0f, 0f, -30f);
		Host.Step();
		Assert.Equal(0.002f, RenderSettings.fogDensity, 5);
		blizzard.mPlayerPosition = new Vector3(0f, 0f, 5f);
		blizzard.mFogBaseOffset = 0.01f;
		Host.Step();
		Assert.Equal(0.02f, RenderSettings.fogDensity, 5);

		// At 800 metres the fog reaches 0.03 within 2 seconds, and past 900 it eases to 0.025
		// within 1 second.
		blizzard.mMetersTraveled = 800f;
		Host.Run(2f);
		Assert.Equal(0.03f, RenderSettings.fogDensity, 3);
		blizzard.mMetersTraveled = 950f;
		Host.Run(1f);
		Assert.Equal(0.025f, RenderSettings.fogDensity, 3);
	}

	[Fact]
	public void Job17_RagdollPartsArePulledTowardTheCentre()
	{
		Rigidbody part = null;
		Host.Build(() =>
		{
			GameObject dude = new GameObject("Dude");
			dude.transform.position = new Vector3(0f, 100f, 0f);
			dude.AddComponent<Rigidbody>();
			GameObject mirror = Scenes.Child("Arm", dude);
			mirror.transform.localPosition = new Vector3(0f, 1f, 0f);
			GameObject bone = Scenes.Child("ArmBone", dude);
			part = bone.AddComponent<Rigidbody>();
			RagdollGravity rg = bone.AddComponent<RagdollGravity>();
			rg.mMirror = mirror;
			rg.mDudeParent = dude;
		});
		Host.Step();
		// After one frame the bone sits between 0.9 and 1, near the mirror at local height 1.
		Assert.InRange(part.transform.localPosition.y, 0.9f, 1f);
		Host.Run(1f);
		Assert.True(part.velocity.y < -5f);

		// The pull follows game time, not the frame rate: half a game second adds 5.
		float before = part.velocity.y;
		Time.timeScale = 0.5f;
		Host.Run(1f);
		// The range means a pull of about 10 per game second, within 0.5.
		Assert.InRange(part.velocity.y - before, -5.5f, -4.5f);
	}

	[Fact]
	public void Job17_ParticleHoldersGoWhenDoneOrEmptyAndEmissionRestartsAFrameLate()
	{
		GameObject destroyed = null, deactivated = null, holder = null, child = null, fixedUp = null;
		ParticleSystem late = null;
		Host.Build(() =>
		{
			destroyed = Effect("Burst", false);
			deactivated = Effect("Puff", true);
			holder = new GameObject("Holder");
			holder.AddComponent<CFX_AutodestructWhenNoChildren>();
			child = Scenes.Child("Spark", holder);
			fixedUp = new GameObject("Fixed");
			late = Scenes.Child("Snow", fixedUp).AddComponent<ParticleSystem>();
			late.playOnAwake = false;
			fixedUp.AddComponent<CFX_ShurikenThreadFix>();
		});
		// Emission is off before the first frame and on, with the system alive, after it.
		Assert.False(late.enableEmission);
		Host.Step();
		Assert.True(late.enableEmission && late.IsAlive(false));

		Host.Run(1f);
		// With a 0.3 second duration, after a second Burst is destroyed while Puff is only
		// deactivated.
		Assert.True(destroyed == null);
		Assert.False(deactivated.activeSelf);
		Assert.True(deactivated != null);
		Assert.True(holder != null);
		Object.Destroy(child);
		Host.Run(0.1f);
		// The holder stays while it has a child and goes once the child is destroyed.
		Assert.True(holder == null);
	}

	/// <summary>
	/// Makes a 0.3 second particle system with auto-destruct; onlyDeactivate makes it deactivate
	/// instead of destroying itself.
	/// </summary>
	static GameObject Effect(string name, bool onlyDeactivate)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>().duration = 0.3f;
		go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
		return go;
	}

	[Fact]
	public void Job17_MouseLookTurnsAndClampsThePitch()
	{
		MouseLook look = null, yawOnly = null;
		Host.Build(() =>
		{
			look = new GameObject("Head").AddComponent<MouseLook>();
			look.gameObject.AddComponent<Rigidbody>();
			yawOnly = new GameObject("Body").AddComponent<MouseLook>();
			yawOnly.axes = MouseLook.RotationAxes.MouseX;
		});
		Host.SetAxis("Mouse X", 1f);
		Host.SetAxis("Mouse Y", 10f);
		Host.Step();
		// MouseLook sets freezeRotation on a Rigidbody it finds.
		Assert.True(look.GetComponent<Rigidbody>().freezeRotation);
		// One unit of input gives 15 degrees, so Mouse X 1 yaws to 15. Mouse Y 10 would give 150
		// but is held at 60 of pitch, shown as 300 (-60).
		Assert.Equal(300f, look.transform.localEulerAngles.x, 2);
		Assert.Equal(15f, look.transform.localEulerAngles.y, 2);
		Assert.Equal(15f, yawOnly.transform.localEulerAngles.y, 2);
		// A MouseX-only look yaws but keeps its pitch at 0.
		Assert.Equal(0f, yawOnly.transform.localEulerAngles.x, 2);
		Host.SetAxis("Mouse Y", -1f);
		Host.Step();
		// From the clamp at 60, Mouse Y -1 gives 60 - 15 = 45, shown as 315.
		Assert.Equal(315f, look.transform.localEulerAngles.x, 2);
	}
}
