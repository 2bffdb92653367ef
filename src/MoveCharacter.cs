/*
 * Drives a player skier that circles a planet centred on the world origin, moving in the XY plane
 * with world Z as the sideways axis. FixedUpdate pulls the body toward the centre, turns it to
 * face along the circle, steers it sideways from a tapped left/right state and applies the physics
 * forces. It also detects crashes, then hands the final stats to gm_. Update turns the angle swept
 * around the centre into metres, which drive airtime, tricks, the HUD and distance-based lighting
 * blends. Short timers set by the collision callbacks (touchedRamp_, hitCounter_) are read by both
 * loops, and restartCounter_ gates input at the start and times the camera drift after a crash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MoveCharacter : MonoBehaviour
{
	private const float FLYING_HEIGHT = 289f;
	private const float MAX_SPEED = 40f;
	/// <summary>
	/// Scales the sideways part of combinedForces: with pushHandlePos clamped to ±0.25, the Z push
	/// is at most 0.25 * 32 = 8, against a forward push of 12.
	/// </summary>
	private const float TURN_SPEED = 32f;
	private const float MAX_TURN_SPEED = 25f;
	/// <summary>
	/// Multiplies the per-step pull toward the centre; it only grows back toward 64 and is never
	/// lowered in this class.
	/// </summary>
	private float gravityStrength_ = 64f;
	/// <summary>
	/// The crash test treats any world Z beyond ±31 as leaving the track sideways.
	/// </summary>
	private const float LEFT_RIGHT_LEVEL_BOUNDARY = 31f;
	/// <summary>
	/// Used both as the pull toward the centre and as the rate at which gravityStrength_ recovers
	/// per second.
	/// </summary>
	private const float GRAVITY_DOWNWARD = 10f;
	/// <summary>
	/// Base multiplier for every forward, braking and boost force in FixedUpdate.
	/// </summary>
	private const float FORWARD_ACCELERATION = 12f;

	private const float DEFAULT_FONT_SIZE = 30f;

	private const int UI_LAYER = 5;

	/// <summary>
	/// In the side camera, switches camera X from following the lean (pushHandlePos * 1.5) to
	/// following the player's world Z / 3.
	/// </summary>
	public bool mNewCameraMode = false;
	/// <summary>
	/// When set, Start places the camera at a fixed overview pose and FixedUpdate stops moving it.
	/// </summary>
	public bool mTopCameraMode = false;
	public float moveSpeed;
	public float screenMidpoint;
	public GameManager2 gm_;
	public SoundManager sm_;

	/// <summary>
	/// Starts true, so taps are ignored until TutorialPush passes false; nothing else in this class
	/// clears it.
	/// </summary>
	private bool lockPlayerInput_ = true;

	/// <summary>
	/// Unit vector from the planet centre to the player, recomputed each FixedUpdate; Update's
	/// ground raycast points along its negative, so it uses the value from the last physics step.
	/// </summary>
	private Vector3 awayFromTheCenterVector_;
	/// <summary>
	/// Tangent of the circle, in the direction the player travels: at (0, 80, 0) the outward vector
	/// is (0,1,0), and its cross product with (0,0,1) gives (1,0,0).
	/// </summary>
	private Vector3 forwardVector_;
	private Vector3 correctionVector_;

    public GameObject mAnimatedDude;
    private Animator anim_;
    private float trick_;
    /// <summary>
    /// Weight of animator layer 1, raised at 2 per second while airborne (0 to 1 takes half a
    /// second) and dropped at 8 per second on the ground.
    /// </summary>
    private float jumpAnimWeight_;

    public GameObject mPlayerAnimated;
    public GameObject mPlayerRagdoll;
    public GameObject mPlayerShadow;

    /// <summary>
    /// Target the camera drifts toward for the 3 seconds after a crash: 7 units behind and 4 units
    /// outward from where the camera was.
    /// </summary>
    private Vector3 cameraAfterCrash;

    private bool dead_;

    /// <summary>
    /// Set to 0.5 s whenever the player touches anything that is not ground, ramp or cliff; while
    /// it is positive, a sudden slowdown counts as a crash.
    /// </summary>
    private float hitCounter_;

    /// <summary>
    /// Airtime tracking and every crash test except the Z boundary wait until more than 5 m have
    /// been covered.
    /// </summary>
    private bool past5m_;
    private bool bannerCheck70m_;

    /// <summary>
    /// Used twice: it delays tap input for 0.8 s after Start, and after a crash it is reset to 3 s
    /// to time the camera drift.
    /// </summary>
    private float restartCounter_;

    /// <summary>
    /// Position from the previous frame, projected to Z = 0, so the angle swept around the centre
    /// ignores sideways movement.
    /// </summary>
    private Vector3 anchor_;

    /// <summary>
    /// Accumulates the distance from swept angle and drives max speed, the lighting bands and the
    /// HUD score; mMetersTravelled is a public copy refreshed at the end of each FixedUpdate.
    /// </summary>
    private float metersTravelled_;
    public float mMetersTravelled;
    /// <summary>
    /// Receives the total of each finished jump's airtime_ once the post-landing cooldown runs out,
    /// or at the crash.
    /// </summary>
    private float metersFlown_;
    private float maxHeight_;
    private float currentHeight_;
    /// <summary>
    /// Stored as a truncated whole number; minSpeed_ is always set to half of it at the same
    /// moment.
    /// </summary>
    private float topSpeed_;
    private float starsCollected_;
    private float tricksCount_;
    /// <summary>
    /// Makes each climb above 3 units count as one trick, however many frames it lasts.
    /// </summary>
    private bool trickCountedFlag_;

    /// <summary>
    /// Combined speed from the previous physics step, compared against the current one in the crash
    /// test.
    /// </summary>
    private float previousVelocity_;

    /// <summary>
    /// Volume the engine loop eases toward at 8 * deltaTime per step; the collision callbacks set
    /// it to 0.5 on contact and 0 on leaving.
    /// </summary>
    private float targetAudioVolume_;

    /// <summary>
    /// Max speed starts at 18 and gains 1 per 100 m, capped at 50, which is reached at 3200 m.
    /// </summary>
    private float maxSpeedStart_ = 18f;
    private float maxSpeed_;

    // HUD
    // Layout-related things
    private Rect distancePanel_;
    private Rect flightPanel_;
    private Rect speedPanel_;
    private Rect starsPanel_;
    private Rect hudPanel_;
    private float fontSize_;

    public Texture2D mHudBackground;
    public GUISkin mHudSkin;

    public Text mHudScore;
    public Text mHudStars;

    // Backgrounds
    public Texture mSunsetLUT;
    public Texture mNightLUT;
    public Texture mTronLUT;
    public bool bonusRound_ = false;

    // Screenshot
    public GameObject mScreenshotCamera;
    public GameObject mScreenshotLogo;

    public GameObject mSnowStormParticle;

    /// <summary>
    /// Distance covered during the current jump, shown beside the player and added to metersFlown_
    /// after landing.
    /// </summary>
    private float airtime_;
    private GameObject topTextGO_;
    private RectTransform airtimeRT_;
	private float trickCooldown_;
	/// <summary>
	/// Runs for 1 second after each change between ground and air; it is held at 0 while flying, so
	/// it only counts down after landing.
	/// </summary>
	private float airtimeCooldown_;

	// Slow down on level exit
	private bool slowDown_ = false;

    private BlizzardController blizzard_;

    /// <summary>
    /// Layer mask for the ground raycast; only colliders on layers whose bits are set in this value
    /// are hit.
    /// </summary>
    private int groundLayerMask_ = 513;

    /// <summary>
    /// Current steer side; each tap or TutorialPush flips it and requests a forward boost.
    /// </summary>
    private bool right_ = false;
    /// <summary>
    /// Set by a ramp launch in FixedUpdate; Update turns it into a single forwardBoost_ once the
    /// player is back on the ground.
    /// </summary>
    private bool upwardBoost_ = false;
    /// <summary>
    /// One-shot flag: FixedUpdate applies one extra push along combinedForces and clears it.
    /// </summary>
    private bool forwardBoost_ = false;
    /// <summary>
    /// Set to 0.25 s while touching a ramp; during that time gravity is off and combinedForces
    /// gains an outward part.
    /// </summary>
    private float touchedRamp_;
    /// <summary>
    /// Half of topSpeed_. Below it the speed assist pushes harder, and dropping below it while
    /// hitCounter_ is positive is a crash.
    /// </summary>
    private float minSpeed_;
    private float switchCooldown_ = 0;
    public GameObject mLeftTrail;
    public GameObject mRightTrail;
    /// <summary>
    /// True when the ground raycast finds more than 0.6 units below the player; wasFlying_ holds
    /// the previous value to detect the change.
    /// </summary>
    private bool flying_ = false;
    private bool wasFlying_ = false;

    public GameObject mLeftSnowParticle;
    public GameObject mRightSnowParticle;

    // Start intro
    private Vector3 startCharPos_;

    /// <summary>
    /// Intro camera path: the camera starts at cameraStart_ with a yaw of 270 and eases toward
    /// cameraAnchor_; the anchor's X and yaw follow the live steering values.
    /// </summary>
    private Vector3 cameraStart_;
    private Vector3 cameraAnchor_;
    private Vector3 cameraPos_;
    private Vector3 cameraStartRot_;
    private Vector3 cameraAnchorRot_;
    private Vector3 cameraRot_;
    /// <summary>
    /// Latches once the intro camera gets within 0.01 of its anchor, after which the camera is set
    /// directly every step.
    /// </summary>
    private bool cameraArrived_ = false;

    public GameObject mBackground1;
    public GameObject mBackground2;
    public GameObject mBackground3;
    public GameObject mBackground4;

	/// <summary>
	/// Sets the intro camera pose, caches components, and records the first anchor_ so that the
	/// first distance measurement starts from the spawn point.
	/// </summary>
	void Start()
	{
		cameraStart_ = new Vector3(-15.0f, 1.5f, 19.0f);
		cameraAnchor_ = new Vector3(0.0f, 5.0f, -7.0f);
		cameraPos_ = cameraStart_;
		cameraStartRot_ = new Vector3(30.0f, 270.0f, 0.0f);
		cameraAnchorRot_ = new Vector3(20.0f, 0.0f, 0.0f);
		cameraRot_ = cameraStartRot_;

		Camera.main.transform.localPosition = cameraPos_;
		Camera.main.transform.localEulerAngles = cameraRot_;

		// The blizzard component is added at runtime and fed the player position and distance at
		// the end of every FixedUpdate.
		blizzard_ = gameObject.AddComponent<BlizzardController>();

		startCharPos_ = mAnimatedDude.transform.localPosition;
        // Screen.width / 2 is integer division, so an odd width rounds down: 1335 gives 667.
        screenMidpoint = Screen.width / 2;

        anim_ = mAnimatedDude.GetComponent<Animator>();

        previousVelocity_ = 0;

        starsCollected_ = 0;
        tricksCount_ = 0;

        restartCounter_ = 0.8f;

        mMetersTravelled = 0;

        airtimeRT_ = gm_.mAirtime.GetComponent<RectTransform>();
        topTextGO_ = gm_.mTopText;

        sm_ = transform.GetComponent<SoundManager>();

        Screen.orientation = ScreenOrientation.LandscapeLeft;

        // Without this, the first frame would measure the swept angle from the zero vector.
        anchor_ = transform.position;

        // This runs after the intro pose is applied, so it replaces that pose; FixedUpdate then
        // leaves the camera untouched in this mode.
        if (mTopCameraMode)
        {
            Camera.main.transform.localPosition = new Vector3(-33.0f, 23.0f, -15.0f);
            Camera.main.transform.localEulerAngles = new Vector3(28.0f, 42.0f, 1.6f);
        }
	}

    /// <summary>
    /// Counts down the contact timers and handles the pause key. While alive, it updates lighting,
    /// distance, airtime, tricks and input. After a crash, it drifts the camera.
    /// </summary>
    void Update()
    {
        // Both timers are refreshed by OnCollisionStay while contact lasts, so they only run out
        // after contact ends.
        if (hitCounter_ > 0)
        {
            hitCounter_ -= Time.deltaTime;
        }

        if (touchedRamp_ > 0)
        {
            touchedRamp_ -= Time.deltaTime;
        }

        // This undoes the 1.5 slow-motion speed-up from a ramp launch; deltaTime is itself scaled,
        // so the decay slows slightly while above 1.
        if (Time.timeScale > 1.0f)
        {
            Time.timeScale -= Time.deltaTime;
        }

        // Escape toggles between normal speed and a near-pause of 0.08; pressing it during the 1.5
        // speed-up goes straight to 0.08.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Time.timeScale < 1.0f)
            {
                Time.timeScale = 1.0f;
            }
            else
            {
                Time.timeScale = 0.08f;
            }
        }

        if (!dead_)
        {
            // Refetched in case the airtime label was not ready when Start ran.
            if (airtimeRT_ == null)
            {
                airtimeRT_ = gm_.mAirtime.GetComponent<RectTransform>();
            }

            // Lighting is blended only inside fixed distance bands; outside them nothing is
            // written, so each setting keeps the last value written inside a band.
            if (bonusRound_)
            {
                // Near the start, this resets the bonus-round look: background 1 opaque, white
                // ambient light, and the starting fog colour.
                if (metersTravelled_ <= 1)
                {
                    blizzard_.GetComponent<BlizzardController>().mFogBaseOffset = 0.01f;
                    float normalizedBGBlend = 0;

                    Color bgTex = mBackground1.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground1.GetComponent<MeshRenderer>().material.color = bgTex;

                    RenderSettings.ambientLight = new Color(Mathf.Lerp(1, 0.93f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.862f, normalizedBGBlend), Mathf.Lerp(1, 0.596f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(1, 0.752f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.635f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.749f, normalizedBGBlend), 1);

                    // bgTex still holds background 1's colour, so backgrounds 2 and 3 get that
                    // colour with zero alpha.
                    bgTex.a = 0;
                    mBackground2.GetComponent<MeshRenderer>().material.color = bgTex;
                    mBackground3.GetComponent<MeshRenderer>().material.color = bgTex;
                }

                else if (metersTravelled_ > 100 && metersTravelled_ < 200)
                {
                    // Maps 100–200 m onto 0–1, so 125 m gives 0.25.
                    float normalizedBGBlend = (metersTravelled_ - 100) / 100;

                    // The colour effect's blend rises from 0.5 to 1.0 over the first half of the
                    // band. At the midpoint the LUT texture is swapped, and the blend then falls
                    // back to 0.5. At 150 m the value is 0.5, so the swap happens and the blend is
                    // exactly 1.0.
                    if (normalizedBGBlend < 0.5f)
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 0.5f + normalizedBGBlend;
                    }
                    else
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = mTronLUT;
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 1.5f - normalizedBGBlend;
                    }

                    Color bgTex = mBackground1.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground1.GetComponent<MeshRenderer>().material.color = bgTex;


                    RenderSettings.ambientLight = new Color(Mathf.Lerp(1, 0.93f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.862f, normalizedBGBlend), Mathf.Lerp(1, 0.596f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(1, 0, normalizedBGBlend),
                        Mathf.Lerp(1, 700.0f / 1000.0f, normalizedBGBlend),
                        Mathf.Lerp(1, 1, normalizedBGBlend), 1);
                }
            }
            else
            {
                // The normal route passes through bands at 300–400 (sunset), 700–800 (night) and
                // 1300–1400; each fades out the background layered in front.
                if (metersTravelled_ <= 1)
                {
                    blizzard_.GetComponent<BlizzardController>().mFogBaseOffset = 0.0f;
                    float normalizedBGBlend = 0;

                    Color bgTex = mBackground1.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground1.GetComponent<MeshRenderer>().material.color = bgTex;

                    RenderSettings.ambientLight = new Color(Mathf.Lerp(1, 0.93f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.862f, normalizedBGBlend), Mathf.Lerp(1, 0.596f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(1, 0.752f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.635f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.749f, normalizedBGBlend), 1);
                }
                else if (metersTravelled_ > 300 && metersTravelled_ < 400)
                {
                    float normalizedBGBlend = (metersTravelled_ - 300) / 100;

                    if (normalizedBGBlend < 0.5f)
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 0.5f + normalizedBGBlend;
                    }
                    else
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = mSunsetLUT;
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 1.5f - normalizedBGBlend;
                    }

                    Color bgTex = mBackground1.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground1.GetComponent<MeshRenderer>().material.color = bgTex;

                    RenderSettings.ambientLight = new Color(Mathf.Lerp(1, 0.93f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.862f, normalizedBGBlend), Mathf.Lerp(1, 0.596f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(1, 0.752f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.635f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.749f, normalizedBGBlend), 1);
                }
                else if (metersTravelled_ > 700 && metersTravelled_ < 800)
                {
                    // The night band fades background 2 and starts its ambient and fog lerps from
                    // the sunset values that the 300–400 band ends on.
                    float normalizedBGBlend = (metersTravelled_ - 700) / 100;


                    if (normalizedBGBlend < 0.5f)
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 0.5f + normalizedBGBlend;
                    }
                    else
                    {
                        Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = mNightLUT;
                        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 1.5f - normalizedBGBlend;
                    }

                    Color bgTex = mBackground2.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground2.GetComponent<MeshRenderer>().material.color = bgTex;

                    RenderSettings.ambientLight = new Color(Mathf.Lerp(0.93f, 0.41f, normalizedBGBlend),
                        Mathf.Lerp(0.862f, 128.0f / 255.0f, normalizedBGBlend),
                        Mathf.Lerp(0.596f, 212.0f / 255.0f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(0.752f, 0.28f, normalizedBGBlend),
                        Mathf.Lerp(0.635f, 0.2f, normalizedBGBlend),
                        Mathf.Lerp(0.749f, 0.419f, normalizedBGBlend), 1);
                }
                else if (metersTravelled_ > 1300 && metersTravelled_ < 1400)
                {
                    // In this band the LUT texture is swapped at once, with no blend-amount ramp,
                    // while background 3 fades over 1300–1400 m.
                    Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = mTronLUT;

                    float normalizedBGBlend = (metersTravelled_ - 1300) / 100;

                    Color bgTex = mBackground3.GetComponent<MeshRenderer>().material.color;
                    bgTex.a = Mathf.Lerp(1, 0, normalizedBGBlend);
                    mBackground3.GetComponent<MeshRenderer>().material.color = bgTex;

                    RenderSettings.ambientLight = new Color(Mathf.Lerp(1, 0.93f, normalizedBGBlend),
                        Mathf.Lerp(1, 0.862f, normalizedBGBlend), Mathf.Lerp(1, 0.596f, normalizedBGBlend), 1);

                    RenderSettings.fogColor = new Color(Mathf.Lerp(1, 0, normalizedBGBlend),
                        Mathf.Lerp(1, 700.0f / 1000.0f, normalizedBGBlend),
                        Mathf.Lerp(1, 1, normalizedBGBlend), 1);
                }
            }

            // Rotate the player around the planet properly
            if (Time.timeScale != 0.0f)
            {
                // Distance and the other flight logic are frozen while timeScale is 0.
                Vector3 pos = transform.position;
                pos.z = 0;

                anchor_.z = 0;

                // Vector3.Angle returns degrees between 0 and 180, so only the size of the angle
                // is used, not its direction.
                float angle = Vector3.Angle(pos, anchor_);

                // Angles under 0.05° are dropped to ignore jitter while standing still.
                if (angle < 0.05f)
                {
                    angle = 0;
                }

                // Each degree around the centre is worth 1600 / 360 ≈ 4.44 m, so a frame that
                // sweeps 0.9° adds 4 m.
                float distanceMoved = (angle / 360.0f) * (80.0f * 20.0f);
                anchor_ = pos;

                RaycastHit groundHit;
                // The ray is cast toward the planet centre, up to 1000 units long; if it misses,
                // height and flying_ keep their previous values.
                if (Physics.Raycast(transform.position, awayFromTheCenterVector_.normalized * -1, out groundHit, 1000, groundLayerMask_))
                {
                    currentHeight_ = (transform.position - groundHit.point).magnitude;
                    // Heights above 0.6 count as airborne; on the ground, the jump layer weight is
                    // zeroed at once and then set again a few lines below from jumpAnimWeight_.
                    if (currentHeight_ > 0.6f)
                    {
                        flying_ = true;
                    }
                    else
                    {
                        flying_ = false;
                        anim_.SetLayerWeight(1, 0);
                    }

                    if (flying_ && jumpAnimWeight_ < 1.0f)
                    {
                        jumpAnimWeight_ += Time.deltaTime * 2;
                    }
                    else if (!flying_ && jumpAnimWeight_ > 0.0f)
                    {
                        jumpAnimWeight_ -= Time.deltaTime * 8;
                    }

                    anim_.SetLayerWeight(1, jumpAnimWeight_);

                    // Above 3 units, a random trick index from 1 to 7 is written every frame (the
                    // integer Range excludes its upper bound); at or below 3 it is reset to 0.
                    if (currentHeight_ > 3)
                    {
                        int trickRandomizer = UnityEngine.Random.Range(1, 8);

                        anim_.SetFloat("Trick", trickRandomizer);

                        if (!trickCountedFlag_)
                        {
                            tricksCount_ += 1;
                            trickCountedFlag_ = true;
                        }
                    }
                    else
                    {
                        anim_.SetFloat("Trick", 0);
                        trickCountedFlag_ = false;
                    }
                }

                // On each change between ground and air, the ski trails are cut to zero length in
                // the air and restored to 1 s on landing, and the airtime cooldown starts.
                if (flying_ != wasFlying_)
                {
                    if (flying_)
                    {
                        mLeftTrail.GetComponent<TrailRenderer>().time = 0;
                    }
                    else
                    {
                        mLeftTrail.GetComponent<TrailRenderer>().time = 1;
                    }

                    if (flying_)
                    {
                        mRightTrail.GetComponent<TrailRenderer>().time = 0;
                    }
                    else
                    {
                        mRightTrail.GetComponent<TrailRenderer>().time = 1;
                    }

                    wasFlying_ = flying_;

                    airtimeCooldown_ = 1;
                }

                // This step runs before the flying block below, so on the frame of takeoff the
                // countdown is cancelled again when past5m_ is set.
                if (airtimeCooldown_ > 0)
                {
                    airtimeCooldown_ -= Time.deltaTime;

                    // When the cooldown expires, the jump's distance is banked and the label is
                    // moved off to (-200, 0) showing 0.
                    if (airtimeCooldown_ <= 0)
                    {
                        metersFlown_ += airtime_;
                        airtime_ = 0;

                        // airtime_ was just zeroed, so the label text becomes "0".
                        airtimeRT_.anchoredPosition = new Vector3(-200, 0);
                        airtimeRT_.GetComponentInChildren<Text>().text = ((int)airtime_).ToString();
                    }
                    else if (airtime_ > 1)
                    {
                        var dudeScreenPos = Camera.main.WorldToScreenPoint(mAnimatedDude.transform.position);
                        Vector2 airtimeTextPos = new Vector2(dudeScreenPos.x + 500, dudeScreenPos.y + 220);

                        airtimeRT_.anchoredPosition = airtimeTextPos;
                    }
                }

                // Distance is added in both branches; only real flights after the first 5 m also
                // add to airtime_.
                if (flying_ && past5m_)
                {
                    metersTravelled_ += distanceMoved;
                    airtime_ += distanceMoved;

                    // Keeping the cooldown at 0 while airborne means it only counts the 1 second
                    // after landing.
                    airtimeCooldown_ = 0;

                    var dudeScreenPos = Camera.main.WorldToScreenPoint(mAnimatedDude.transform.position);
                    Vector2 airtimeTextPos = new Vector2(dudeScreenPos.x + 500, dudeScreenPos.y + 220);

                    airtimeRT_.anchoredPosition = airtimeTextPos;
                    airtimeRT_.GetComponentInChildren<Text>().text = ((int)airtime_).ToString();

                    if (!sm_.wasFlying)
                    {
                        sm_.wasFlying = true;
                    }
                }
                else
                {
                    // This branch also runs when airborne before 5 m, where a pending upward boost
                    // turns into a forward boost.
                    metersTravelled_ += distanceMoved;

                    if (upwardBoost_)
                    {
                        upwardBoost_ = false;
                        forwardBoost_ = true;
                    }
                }

                if (past5m_ == false && metersTravelled_ > 5)
                {
                    past5m_ = true;
                }

                if (bannerCheck70m_ == false && metersTravelled_ > 70)
                {
                    bannerCheck70m_ = true;
                }

                // Maximum speed is handled by maxSpeedStart_ variable.
                maxSpeed_ = maxSpeedStart_ + (metersTravelled_ / 100.0f);

                // Example: at 1000 m the cap is 18 + 10 = 28.
                if (maxSpeed_ > 50)
                {
                    maxSpeed_ = 50;
                }

                // Taps are ignored until the start delay has run out and input has been unlocked
                // through TutorialPush.
                if (restartCounter_ < 0)
                {
                    if (lockPlayerInput_ == false)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            right_ = !right_;
                            forwardBoost_ = true;
                            switchCooldown_ = 0.2f;
                        }
                    }
                }
                else
                {
                    restartCounter_ -= Time.deltaTime;
                }
            }
                
            mHudScore.text = ((int)metersTravelled_).ToString();
            mHudStars.text = ((int)starsCollected_).ToString();
        }
        else
        {
            // Dead branch: the body is held still every frame while the camera drifts for as long
            // as restartCounter_ is positive.
            GetComponent<AudioSource>().Stop();

            transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

            // Each axis moves toward cameraAfterCrash by a deltaTime fraction per frame, while the
            // camera pitches down by 8° per second.
            if (restartCounter_ > 0)
            {
                Vector3 pos = Camera.main.transform.position;
                Vector3 rot = Camera.main.transform.localEulerAngles;

                pos.z = Mathf.Lerp(pos.z, cameraAfterCrash.z, Time.deltaTime);
                pos.y = Mathf.Lerp(pos.y, cameraAfterCrash.y, Time.deltaTime);
                pos.x = Mathf.Lerp(pos.x, cameraAfterCrash.x, Time.deltaTime);
                rot.x += Time.deltaTime * 8;

                Camera.main.transform.position = pos;
                Camera.main.transform.localEulerAngles = rot;
            }

            // Keeps counting below zero after the drift ends; nothing in this branch reads it
            // then.
            restartCounter_ -= Time.deltaTime;
        }
	}

	/// <summary>
	/// Runs the physics for a live player. It steers, orients and pushes the rigidbody, drives
	/// audio and the camera, and detects crashes. At the end, it publishes the distance.
	/// </summary>
	public void FixedUpdate()
	{
		if (!dead_)
        {
            float turnSpeed = maxSpeed_ / transform.GetComponent<Rigidbody>().velocity.magnitude * TURN_SPEED;

            if (turnSpeed > MAX_TURN_SPEED)
            {
                turnSpeed = MAX_TURN_SPEED;
            }

            // Stays 0 during the start delay, so there is no sideways force or camera lean until
            // restartCounter_ goes negative.
            float pushHandlePos = 0.0f;
            if (restartCounter_ < 0.0f)
            {
                if (right_)
                {
                    // The animator's "turn" value eases toward ±(1.3 − speed/maxSpeed_), so the
                    // lean is larger when going slowly. At speed 20 with a max of 25, the target
                    // is 0.5. The animator keeps that full value, but the copy used for forces and
                    // the camera is clamped to ±0.25 below.
                    pushHandlePos = anim_.GetFloat("turn");
                    pushHandlePos = Mathf.Lerp(pushHandlePos, 1.3f -
                        transform.GetComponent<Rigidbody>().velocity.magnitude / maxSpeed_, Time.deltaTime * 2);
                    anim_.SetFloat("turn", pushHandlePos);
                    anim_.SetBool("Left", false);
                    // This pitch is clamped below into 0.7–1.3.
                    GetComponent<AudioSource>().pitch = 0.8f;
                }
                else
                {
                    pushHandlePos = anim_.GetFloat("turn");
                    pushHandlePos = Mathf.Lerp(pushHandlePos, (1.3f -
                        transform.GetComponent<Rigidbody>().velocity.magnitude / maxSpeed_) * -1, Time.deltaTime * 2);
                    anim_.SetFloat("turn", pushHandlePos);
                    anim_.SetBool("Left", true);
                    GetComponent<AudioSource>().pitch = 0.8f;
                }

                if (pushHandlePos > 0.25f)
                {
                    pushHandlePos = 0.25f;
                }
                else if (pushHandlePos < -0.25f)
                {
                    pushHandlePos = -0.25f;
                }
            }

            // FixedUpdate writes 0.8 while steering, and OnCollisionStay may write other pitches;
            // this clamp bounds whatever value is current.
            if (GetComponent<AudioSource>().pitch > 1.3f)
            {
                GetComponent<AudioSource>().pitch = 1.3f;
            }

            if (GetComponent<AudioSource>().pitch < 0.7f)
            {
                GetComponent<AudioSource>().pitch = 0.7f;
            }

            // Muting forces the volume to 0 on every step, whatever targetAudioVolume_ is.
            if (!sm_.Muted)
            {
                GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, targetAudioVolume_, Time.deltaTime * 8.0f);
            }
            else
            {
                GetComponent<AudioSource>().volume = 0;
            }

            // Side to side camera
            if (!mTopCameraMode)
            {
                // camPos copies the current local position and only X is replaced, so Z changes
                // made by SpeedCamera survive this assignment.
                Vector3 camPos = Camera.main.transform.localPosition;
                if (mNewCameraMode)
                {
                    camPos.x = transform.position.z / 3.0f;
                }
                else
                {
                    camPos.x = pushHandlePos * 1.5f;
                }

                // With a lean of 0.25, yaw is -1.75° and, in the old mode, X is 0.375.
                Vector3 camRot = Camera.main.transform.localEulerAngles;
                if (mNewCameraMode)
                {
                    camRot.y = pushHandlePos * -7.0f - camPos.x;
                }
                else
                {
                    camRot.y = pushHandlePos * -7.0f;
                }

                // During the intro, the camera eases from its start pose toward the anchor at 3 *
                // deltaTime per step, with the anchor's X and yaw tracking the live values.
                if ((cameraPos_ - cameraAnchor_).magnitude > 0.01f && !cameraArrived_)
                {
                    cameraAnchor_.x = camPos.x;
                    cameraAnchorRot_.y = camRot.y;

                    cameraRot_.y = Mathf.LerpAngle(cameraRot_.y, cameraAnchorRot_.y,
                        Time.deltaTime * 3.0f);
                    cameraRot_.x = Mathf.LerpAngle(cameraRot_.x, cameraAnchorRot_.x,
                        Time.deltaTime * 3.0f);
                    cameraPos_.x = Mathf.Lerp(cameraPos_.x, cameraAnchor_.x, Time.deltaTime * 3.0f);
                    cameraPos_.y = Mathf.Lerp(cameraPos_.y, cameraAnchor_.y, Time.deltaTime * 3.0f);
                    cameraPos_.z = Mathf.Lerp(cameraPos_.z, cameraAnchor_.z, Time.deltaTime * 3.0f);

                    Camera.main.transform.localPosition = cameraPos_;
                    Camera.main.transform.localEulerAngles = cameraRot_;
                }
                else
                {
                    // Once the camera arrives this branch stays taken, because cameraArrived_ is
                    // never reset.
                    cameraArrived_ = true;
                    Camera.main.transform.localEulerAngles = camRot;
                    Camera.main.transform.localPosition = camPos;
                }
            }

            // Treats the world origin as the planet centre, so "up" is always straight away from
            // it.
            awayFromTheCenterVector_ = transform.position.normalized;
            forwardVector_ = Vector3.Cross(awayFromTheCenterVector_, Vector3.forward);

            // Faces the body along the tangent with its up axis pointing away from the centre.
            transform.LookAt(transform.position + forwardVector_, awayFromTheCenterVector_);

            // Start - Gravity
            if (gravityStrength_ < 64.0f)
            {
                // Recovers at 10 per second up to 64; nothing in this class lowers it.
                gravityStrength_ += Time.deltaTime * GRAVITY_DOWNWARD;
            }

            // Gravity is skipped for 0.25 s after ramp contact, letting the ramp launch the player
            // without being pulled back down.
            if (touchedRamp_ <= 0.0f)
            {
                // At full strength, the pull is 10 * 64 * deltaTime, which is 12.8 per step at a
                // 0.02 s step.
                GetComponent<Rigidbody>().AddForce(awayFromTheCenterVector_ * -GRAVITY_DOWNWARD * Time.deltaTime * gravityStrength_);
            }
            // End - Gravity

            // Start - Turning
            Vector3 perpendicularVelocity = Vector3.Project(transform.GetComponent<Rigidbody>().velocity, forwardVector_.normalized);

            // Adding the part of the velocity along the tangent to the part along world Z discards
            // any motion toward or away from the centre.
            Vector3 horizontalVelocity = Vector3.Project(transform.GetComponent<Rigidbody>().velocity, Vector3.forward);

            Vector3 combinedVelocity = horizontalVelocity + perpendicularVelocity;

            // The desired push is 12 along the tangent plus a sideways push against the lean: a
            // lean of 0.25 gives -8 on Z.
            Vector3 combinedForces = Vector3.forward * -pushHandlePos * TURN_SPEED + forwardVector_ * FORWARD_ACCELERATION;

            Debug.DrawRay(transform.position, combinedForces, Color.red);

            // Character rotation by looking at the down looking vector
            Vector3 charAngles = mAnimatedDude.transform.localEulerAngles;

            // Negative yaws are brought into 0–360, the same range used for newYAngle.
            if (charAngles.y < 0)
            {
                charAngles.y = 360 + charAngles.y;
            }

            // Moving straight along the tangent is 90° from world Z, giving a yaw of 0. A 110°
            // angle gives (110 − 90) * 1.5 = 30.
            float newYAngle = (Vector3.Angle(combinedVelocity, Vector3.forward) - 90) * 1.5f;

            if (newYAngle < 0)
            {
                newYAngle = 360 + newYAngle;
            }

            // If the new yaw falls in the listed band, the model only eases toward the fixed yaw
            // (30.5 or 329.5) when its current yaw is also in that band. Otherwise, it holds. If
            // the new yaw falls outside the band, the model snaps to it.
            if (right_)
            {
                if (newYAngle < 30 || newYAngle > 100)
                {
                    if (charAngles.y < 30 || charAngles.y > 100)
                    {
                        charAngles.y = Mathf.LerpAngle(charAngles.y, 30.5f, Time.deltaTime * 4);
                    }
                }
                else
                {
                    charAngles.y = newYAngle;
                }
            }
            else
            {
                if (newYAngle > 330 || newYAngle < 100)
                {
                    if (charAngles.y > 330 || charAngles.y < 100)
                    {
                        charAngles.y = Mathf.LerpAngle(charAngles.y, 329.5f, Time.deltaTime * 4);
                    }
                }
                else
                {
                    charAngles.y = newYAngle;
                }
            }

            mAnimatedDude.transform.localEulerAngles = charAngles;
            // Resetting the local position each step keeps the animated model pinned to its
            // starting offset under the body.
            mAnimatedDude.transform.localPosition = startCharPos_;

            // On a ramp, the push tilts outward by one eighth of its length, which lifts the
            // player off the ramp.
            if (touchedRamp_ > 0)
            {
                combinedForces += awayFromTheCenterVector_.normalized * (combinedForces.magnitude / 8);
            }

            // Push the player
            if (flying_)
            {
                // Each pair brakes along the current velocity and pushes along combinedForces with
                // nearly equal strength. When the two directions match, the net gain is small (10
                // * 12 or 30 * 12 per second). When they differ, the pair mostly turns the
                // velocity toward combinedForces. In the air both forces are weaker, so the player
                // turns less.
                GetComponent<Rigidbody>().AddForce(combinedVelocity.normalized * FORWARD_ACCELERATION * -112 * Time.deltaTime);
                GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * 122 * Time.deltaTime);
            }
            else
            {
                GetComponent<Rigidbody>().AddForce(combinedVelocity.normalized * FORWARD_ACCELERATION * -512 * Time.deltaTime);

                if (touchedRamp_ > 0)
                {
                    GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * 542 * Time.deltaTime);
                }
                else
                {
                    GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * 522 * Time.deltaTime);
                }
            }


            // A single extra push, equal to one step of the normal speed assist, for each request
            // from a tap, ramp entry or landing after a launch.
            if (forwardBoost_)
            {
                GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * Time.deltaTime * 45);
                forwardBoost_ = false;
            }

            // A ramp launch counts when the player is more than 1 unit up, past 10 m and still
            // within the ramp window; upwardBoost_ stops it from firing again until after landing.
            if (upwardBoost_ == false && currentHeight_ > 1 && metersTravelled_ > 10 && touchedRamp_ > 0)
            {
                // Stopping every coroutine before restarting SpeedCamera avoids two camera pulls
                // running at once.
                StopAllCoroutines();
                StartCoroutine(SpeedCamera());

                upwardBoost_ = true;

                // Speeds up time to 1.5; Update brings it back toward 1.
                Time.timeScale = 1.5f;
            }

            // Top speed is only tracked after 5 m. It is truncated, so 27.8 gives 27 and a
            // minSpeed_ of 13.5.
            if (past5m_)
            {
                if (transform.GetComponent<Rigidbody>().velocity.magnitude > topSpeed_)
                {
                    topSpeed_ = (int) transform.GetComponent<Rigidbody>().velocity.magnitude;
                    minSpeed_ = topSpeed_ * 0.5f;
                }
            }

            // Below the distance-based cap there is a steady push, which is larger when the speed
            // is under half the top speed reached.
            if (transform.GetComponent<Rigidbody>().velocity.magnitude < maxSpeed_)
            {
                if (transform.GetComponent<Rigidbody>().velocity.magnitude < minSpeed_)
                {
                    GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * Time.deltaTime * 60);
                }
                else
                {
                    GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * Time.deltaTime * 45);    
                }
            }
            // End - Turning

            if (!dead_)
            {    
                // Start - Side on side collisions!!
                if (transform.position.z > LEFT_RIGHT_LEVEL_BOUNDARY || transform.position.z < -LEFT_RIGHT_LEVEL_BOUNDARY ||
                    past5m_ && (previousVelocity_ - 10 > combinedVelocity.magnitude && hitCounter_ > 0) ||
                    past5m_ && (transform.GetComponent<Rigidbody>().velocity.magnitude < minSpeed_ && hitCounter_ > 0) ||
                    past5m_ && combinedVelocity.magnitude < 1)
                {
                    // Reaching here is a crash: Z beyond ±31, or, after 5 m, a drop of more than
                    // 10 in speed or a speed below minSpeed_ shortly after an obstacle contact, or
                    // a combined speed under 1. The coroutine runs up to its first yield inside
                    // StartCoroutine, so the screenshot camera is already placed and enabled
                    // before the StopAllCoroutines call below.
                    StartCoroutine(CaptureScreenshot());

                    if (previousVelocity_ - 10 > combinedVelocity.magnitude && hitCounter_ > 0)
                    {
                        Debug.Log("Condition 1");
                    }
                
                    if (transform.GetComponent<Rigidbody>().velocity.magnitude < minSpeed_)
                    {
                        Debug.Log("Condition 2");
                    }
                
                    if (combinedVelocity.magnitude < 1 && past5m_ == true)
                    {
                        Debug.Log("Condition 3");
                    }

                    // Swaps the animated player for the ragdoll and gives it one push along the
                    // last push direction.
                    mPlayerAnimated.SetActive(false);
                    mPlayerRagdoll.SetActive(true);

                    GetComponent<Rigidbody>().AddForce(combinedForces.normalized * FORWARD_ACCELERATION * Time.deltaTime * 64);
                    mPlayerShadow.SetActive(false);

                    // Banks any unfinished jump so that it counts in the flown distance.
                    if (airtime_ > 0)
                    {
                        metersFlown_ += airtime_;
                        airtime_ = 0;

                        airtimeRT_.anchoredPosition = new Vector3(-200, 0);
                        airtimeRT_.GetComponentInChildren<Text>().text = ((int)airtime_).ToString();
                    }

                    // Also cancels any running SpeedCamera pull, so it cannot fight the crash
                    // camera drift.
                    StopAllCoroutines();

                    dead_ = true;
                    Camera.main.GetComponent<CameraShaker>().Shake();


                    // Stats are handed to the game manager as whole metres before EndStats is
                    // called.
                    gm_.mFlyDistance = (int)metersFlown_;
                    gm_.mSkiDistance = (int)metersTravelled_;
                    gm_.mTopSpeed = topSpeed_;
                    gm_.mStarsCollected = starsCollected_;
                    gm_.mTricksCount = tricksCount_;

                    gm_.EndStats ();

                    // Setting restartCounter_ to 3 starts the 3-second camera drift in Update's
                    // dead branch.
                    cameraAfterCrash = Camera.main.transform.position - (forwardVector_ * 7) + (awayFromTheCenterVector_ * 4);
                    restartCounter_ = 3.0f;

                }
            }

            // Stored for the next step's sudden-slowdown test.
            previousVelocity_ = combinedVelocity.magnitude;
            blizzard_.mPlayerPosition = transform.position;
            blizzard_.mMetersTraveled = metersTravelled_;

            mMetersTravelled = metersTravelled_;
        }
	}

    /// <summary>
    /// Ends the run the same way a crash does, including the ragdoll swap, camera drift and stats
    /// copy. It does not take a screenshot, bank airtime or call gm_.EndStats.
    /// </summary>
    public void RestartPushed()
    {
        StopAllCoroutines();

        dead_ = true;
        Camera.main.GetComponent<CameraShaker>().Shake();

        cameraAfterCrash = Camera.main.transform.position - (forwardVector_ * 7) +
            (awayFromTheCenterVector_ * 4);
        restartCounter_ = 3.0f;

        gm_.mFlyDistance = (int)metersFlown_;
        gm_.mSkiDistance = (int)metersTravelled_;
        gm_.mTopSpeed = topSpeed_;
        gm_.mStarsCollected = starsCollected_;
        gm_.mTricksCount = tricksCount_;

        mPlayerAnimated.SetActive(false);
        mPlayerRagdoll.SetActive(true);
        mPlayerShadow.SetActive(false);
    }

    /// <summary>
    /// Jerks the camera back to local Z -9 at 8 * deltaTime per frame until within 0.1, holds it
    /// for 0.2 s, then eases it to the anchor Z (-7) at 2 * deltaTime. If the camera is already at
    /// or behind -8.9, the first loop is skipped.
    /// </summary>
    private IEnumerator SpeedCamera()
    {
        Vector3 pos = Camera.main.transform.localPosition;
        Vector3 yankPos = pos;
        yankPos.z = -9;

        while (pos.z - yankPos.z > 0.1f)
        {
            pos = Camera.main.transform.localPosition;

            pos.z = Mathf.Lerp(pos.z, yankPos.z, Time.deltaTime * 8);

            Camera.main.transform.localPosition = pos;

            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        // The return loop only runs while the camera is more than 0.1 behind the anchor, so it
        // ends near -7.1.
        while (pos.z - cameraAnchor_.z < -0.1f)
        {
            pos = Camera.main.transform.localPosition;

            pos.z = Mathf.Lerp(pos.z, cameraAnchor_.z, Time.deltaTime * 2f);

            Camera.main.transform.localPosition = pos;

            yield return null;
        }
    }

    /// <summary>
    /// Objects are recognised by their exact GameObject names; touching any of these three starts a
    /// one-shot forward boost.
    /// </summary>
    void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.name == "Ramp" ||
            collisionInfo.gameObject.name == "Large_Cliff" ||
            collisionInfo.gameObject.name == "tron_ramp")
        {
            forwardBoost_ = true;
        }
    }

    /// <summary>
    /// Runs on each physics step of contact. Ground and ramps raise the target volume and set the
    /// pitch; ramps also refresh the 0.25 s ramp window. Any other object starts the 0.5 s obstacle
    /// window used by the crash test.
    /// </summary>
    void OnCollisionStay(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.name == "ground")
        {
            if (!sm_.Muted)
            {
                targetAudioVolume_ = 0.5f;
                GetComponent<AudioSource>().pitch = 1.0f;
            }
        }
        else if (collisionInfo.gameObject.name == "Ramp" || collisionInfo.gameObject.name == "tron_ramp")
        {
            if (!sm_.Muted)
            {
                targetAudioVolume_ = 0.5f;
                // The pitch drops by 0.5 from whatever was last written, usually FixedUpdate's
                // 0.8, which gives 0.3. FixedUpdate then clamps it back to 0.7.
                GetComponent<AudioSource>().pitch = GetComponent<AudioSource>().pitch - 0.5f;
            }

            touchedRamp_ = 0.25f;
        }
        else if (collisionInfo.gameObject.name == "Large_Cliff")
        {
            if (!sm_.Muted)
            {
                targetAudioVolume_ = 0.5f;
                GetComponent<AudioSource>().pitch = GetComponent<AudioSource>().pitch - 0.5f;
            }
        }
        else
        {
            // This includes every object not named above, so all other contacts count as obstacle
            // hits.
            hitCounter_ = 0.5f;
        }
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.name == "ground")
        {
            if (!sm_.Muted)
            {
                targetAudioVolume_ = 0;
            }
        }
        else if (collisionInfo.gameObject.name == "Ramp" || collisionInfo.gameObject.name == "Large_Cliff" || collisionInfo.gameObject.name == "tron_ramp")
        {
            if (!sm_.Muted)
            {
                // Leaving a ramp or cliff cuts the volume at once rather than fading it, as
                // happens when leaving the ground.
                GetComponent<AudioSource>().volume = 0;
                targetAudioVolume_ = 0;
            }
        }
    }

	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "Collectible")
		{
			// The coroutine is started by its method name as a string, on the collectible's own
			// component.
			collider.gameObject.GetComponent<Collectible>().StartCoroutine("PlayerNear");
		}
        else if (collider.gameObject.tag == "BearyItem")
        {
            collider.gameObject.GetComponent<BearyCollectible>().Collected();
        }
	}

    /// <summary>
    /// The stars total is shown on the HUD each frame and passed to gm_ at the end of a run.
    /// </summary>
    public void StarCollected()
    {
        starsCollected_++;
    }

    /// <summary>
    /// Acts like a tap: it flips the steer side and requests a boost, and it also sets whether
    /// later taps are ignored.
    /// </summary>
    public void TutorialPush(bool playerLock)
    {
        right_ = !right_;
        forwardBoost_ = true;
        lockPlayerInput_ = playerLock;
    }

    /// <summary>
    /// Places the screenshot camera on the opposite side from the player's Z, mirrored in X and
    /// yaw, moves the logo to the other side, and enables the camera. Nothing runs after the short
    /// wait.
    /// </summary>
    private IEnumerator CaptureScreenshot()
    {
        if (mPlayerAnimated.transform.position.z < 0)
        {
            mScreenshotCamera.transform.localPosition = new Vector3(-4, 4, -6);
            mScreenshotCamera.transform.localEulerAngles = new Vector3(30, 60, 0);

            Vector3 logoPos = mScreenshotLogo.GetComponent<RectTransform>().anchoredPosition;
            logoPos.x = 240;

            mScreenshotLogo.GetComponent<RectTransform>().anchoredPosition = logoPos;
        }
        else
        {
            mScreenshotCamera.transform.localPosition = new Vector3(4, 4, -6);
            mScreenshotCamera.transform.localEulerAngles = new Vector3(30, -60, 0);

            Vector3 logoPos = mScreenshotLogo.GetComponent<RectTransform>().anchoredPosition;
            logoPos.x = -240;

            mScreenshotLogo.GetComponent<RectTransform>().anchoredPosition = logoPos;
        }

        mScreenshotCamera.SetActive(true);

        yield return new WaitForSeconds(0.01f);
    }

    /// <summary>
    /// Switches Update's lighting to the bonus-round bands.
    /// </summary>
    public void activateBonusRound()
    {
        bonusRound_ = true;
    }
}
