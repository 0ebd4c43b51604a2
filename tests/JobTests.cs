/*
 * Drives the built level frame by frame and checks component state after each step. xUnit builds a
 * new JobTests for every test, so the constructor resets the host, builds the level and caches the
 * player's control before each test body. Tests press and release buttons, advance frames, then
 * read back velocities, scales, animator flags, the loaded scene name and values sent to the
 * blitted material. Hold and Until wrap the common press-then-step and wait-for-condition loops,
 * and Explode spawns the death prefab to set off explosion outcomes.
 */
using System;
using UnityEngine;
using Xunit;

// The stand-in's world is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md on the example's level, run frame by frame, then the rules
/// that those jobs rest on.
/// </summary>
public class JobTests
{
	readonly Level level;
	/// <summary>
	/// Cached once per test, since most tests inspect the player's carried item, sprite and
	/// animators.
	/// </summary>
	readonly PlayerControl player;

	public JobTests()
	{
		// The host is reset before the level is built on it, so each test starts from its own
		// world.
		Host.Reset();
		level = Level.Build();
		player = level.Player.GetComponent<PlayerControl>();
	}

	// Holds a button for some frames, then lets it go for one.
	static void Hold(string button, int frames)
	{
		Host.Press(button);
		Host.Frame(frames);
		Host.Release(button);
		// The extra frame lets the game see the release, so Hold(b, 1) spans two frames: one held,
		// one released.
		Host.Frame();
	}

	/// <summary>
	/// Checks done before every frame and stops at 500 frames without failing. A stuck wait is
	/// caught by the caller's next assertion.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Host.Frame();
		}
	}

	static GameObject Explode(Vector3 at) => UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Death"), at, Quaternion.identity);

	[Fact]
	public void J1_MoveAndAim()
	{
		Host.Press("Left", "Up");
		Host.Frame(2);
		// Two frames of Left give an x velocity of exactly -3 and a mirrored sprite.
		Assert.Equal(-3f, level.Player.GetComponent<Rigidbody2D>().velocity.x);
		Assert.True(player.sprite.transform.localScale.x < 0);
		Assert.True(player.legs.GetBool("Moving") && player.legs.GetBool("Grounded") && player.top.GetBool("Up"));
		Host.Press("Fire1");
		Host.Frame();
		// The bubble spawns 0.2 to the player's left, matching the left facing set above. The last
		// argument rounds both values to 3 decimals.
		Assert.Equal(level.Player.transform.position.x - 0.2f, GameObject.FindGameObjectWithTag("bubble").transform.position.x, 3);
	}

	[Fact]
	public void J2_ChargeAndFireABubble()
	{
		Host.Press("Fire1");
		// After 26 held frames the growing bubble has reached a scale of 0.25.
		Host.Frame(26);
		GameObject bubble = GameObject.FindGameObjectWithTag("bubble");
		Assert.Equal(0.25f, bubble.transform.localScale.x, 3);
		// These 24 frames bring the charge to 50 held frames before release. The bubble then moves
		// right at 4.
		Host.Frame(24);
		Host.Release("Fire1");
		Host.Frame();
		Assert.Equal(4f, bubble.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.True(bubble.GetComponent<CircleCollider2D>().enabled && bubble.GetComponent<CircleCollider2D>().isTrigger);
		Assert.True(bubble.GetComponent<AudioSource>().isPlaying && bubble.GetComponent<AudioSource>().loop);
	}

	[Fact]
	public void J3_GrabCarryThrow()
	{
		// A one-frame press grabs the crate and turns off its collider while it is carried.
		Hold("Fire1", 1);
		Assert.True(player.hasItem);
		Assert.False(level.Crate.GetComponent<Collider2D>().enabled);
		Host.Press("Right");
		Host.Frame(10);
		Assert.Equal(level.Player.transform.position.x + 0.6f, level.Crate.transform.position.x, 3);
		// Right stays held here. A 50-frame charge throws the crate at 10, and the test at the end
		// caps 300 frames at 50.
		Hold("Fire1", 50);
		Assert.Equal(10f, level.Crate.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.True(level.Crate.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void J4_BubblesFlipGravity()
	{
		Host.Press("Down");
		Hold("Fire1", 50);
		Host.Frame();
		Assert.True(level.Crate.GetComponent<Rigidbody2D>().gravityScale < 0);
		// A thrown bubble flips the crate's gravity and the player's vertical scale, and both
		// return within 30 frames.
		Assert.True(level.Player.transform.localScale.y < 0);
		Host.Frame(30);
		Assert.True(level.Crate.GetComponent<Rigidbody2D>().gravityScale > 0);
		Assert.True(level.Player.transform.localScale.y > 0);
	}

	[Fact]
	public void J5_ThePlayerDiesOnAnEnemy()
	{
		level.Player.transform.position = new Vector3(11, 0.5f, 0);
		Host.Press("Right");
		Host.Frame(10);
		// Unity's overloaded equality makes a destroyed object compare equal to null, which is how
		// these tests detect a death.
		Assert.True(level.Player == null);
		Assert.Equal("Level1", Host.Loaded);
	}

	[Fact]
	public void J6_TurtlePatrolsAndRecovers()
	{
		TurtleBehavior turtle = level.Turtle.GetComponent<TurtleBehavior>();
		Host.Frame(100);
		// After 100 frames the turtle has turned to face left while staying at height 3.
		Assert.True(level.Turtle.transform.localScale.x < 0);
		Assert.Equal(3f, level.Turtle.transform.position.y, 2);
		level.Turtle.transform.position = new Vector3(-8.5f, 0.5f, 0);
		Host.Frame(50);
		Assert.True(level.Turtle.transform.localScale.x > 0);
		// Placed at (8, 8), the turtle is disabled within 30 frames and recovers within 150 more.
		level.Turtle.transform.position = new Vector3(8, 8, 0);
		Host.Frame(30);
		Assert.True(turtle.isDisabled && level.Turtle.GetComponent<Animator>().GetBool("Disabled"));
		Host.Frame(150);
		Assert.False(turtle.isDisabled);
	}

	[Fact]
	public void J7_TurretAimsAndFires()
	{
		level.Player.transform.position = new Vector3(-4, 0.5f, 0);
		Host.Frame(100);
		Color light = level.Turret.GetComponent<TurretBehavior>().circle.GetComponent<SpriteRenderer>().color;
		// While aiming, the line is drawn and the light's green lies between zero and yellow's
		// green. Sixty more frames, 160 in all, kill the player.
		Assert.True(level.Turret.GetComponent<LineRenderer>().enabled && light.g < Color.yellow.g && light.g > 0);
		Host.Frame(60);
		Assert.True(level.Player == null);
		Assert.Equal("Level1", Host.Loaded);
	}

	[Fact]
	public void J8_TurretFallsAndDies()
	{
		// Out of range, the aim ray hits nothing.
		level.Turret.GetComponent<TurretBehavior>().range = 1;
		// Moving the base to (-6, 3) makes it fall within 20 frames, with the light gray.
		level.TurretBase.transform.position = new Vector3(-6, 3, 0);
		Host.Frame(20);
		Assert.Equal(Color.gray, level.Turret.GetComponent<TurretBehavior>().circle.GetComponent<SpriteRenderer>().color);
		Assert.True(level.TurretBase.transform.position.y < 3);
		Until(() => level.Turret == null);
		Assert.True(level.TurretBase == null && UnityEngine.Object.FindObjectOfType<Explosion>() != null);
		// The enemy counter updates one frame after the turret is destroyed.
		Host.Frame();
		Assert.Equal("2/3", level.Text.text);
	}

	[Fact]
	public void J9_CatapultThrowsBombsAndDiesInAnExplosion()
	{
		Vector3 camera = level.Camera.transform.position;
		Until(() => UnityEngine.Object.FindObjectOfType<Bomb>() != null);
		Assert.Equal(-3f, UnityEngine.Object.FindObjectOfType<Bomb>().GetComponent<Rigidbody2D>().velocity.x);
		// Throwing a bomb has moved the camera from where it started.
		Assert.NotEqual(camera, level.Camera.transform.position);
		// The stand is read before the blast, since reading a destroyed catapult's transform would
		// throw.
		GameObject stand = level.Catapult.transform.parent.gameObject;
		Explode(level.Catapult.transform.position);
		Host.Frame(2);
		Assert.True(level.Catapult == null && stand == null);
		Assert.Equal("2/3", level.Text.text);
	}

	[Fact]
	public void J10_BombAndExplosion()
	{
		GameObject bomb = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Bomb"), new Vector3(3, 0.2f, 0), Quaternion.identity);
		Until(() => bomb == null);
		Explosion explosion = UnityEngine.Object.FindObjectOfType<Explosion>();
		Assert.Equal(3f, explosion.transform.position.x);
		// The explosion's collider turns on one frame after it spawns, and the explosion is gone
		// within 25 frames.
		Assert.False(explosion.GetComponent<Collider2D>().enabled);
		Host.Frame();
		Assert.True(explosion.GetComponent<Collider2D>().enabled);
		Host.Frame(25);
		Assert.True(explosion == null);
	}

	[Fact]
	public void J11_LevelProgress()
	{
		Host.Frame();
		Assert.Equal("3/3", level.Text.text);
		// Zero enemies left loads Level2 on the next frame and removes the GameManager.
		GameManager.Instance.EnemiesLeft = 0;
		Host.Frame();
		Assert.Equal("Level2", Host.Loaded);
		Assert.Null(UnityEngine.Object.FindObjectOfType<GameManager>());
	}

	[Fact]
	public void J12_PauseAndRestart()
	{
		Hold("escape", 1);
		Assert.True(level.PauseCanvas.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Hold("escape", 1);
		Assert.False(level.PauseCanvas.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// Each Hold takes two frames. Return pressed while paused loads Menu and sets the time
		// scale back to 1.
		Hold("escape", 1);
		Hold("return", 1);
		Assert.Equal("Menu", Host.Loaded);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J13_MainMenu()
	{
		bool quit = false;
		// Subscribed before quitGame so the quitting event can be seen.
		Application.quitting += () => quit = true;
		level.Menu.newGame("Level1");
		Host.Frame();
		Assert.Equal("Level1", Host.Loaded);
		level.Menu.quitGame();
		Assert.True(quit);
	}

	[Fact]
	public void J14_ControlsHint()
	{
		// One frame puts the time scale back to 1 and shows the controls, which hide 151 frames
		// later.
		Time.timeScale = 0;
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(level.ControlsCanvas.activeSelf);
		Host.Frame(151);
		Assert.False(level.ControlsCanvas.activeSelf);
	}

	[Fact]
	public void J15_FadeInAndOut()
	{
		Transition transition = level.Camera.GetComponent<Transition>();
		Host.Frame();
		Assert.Equal(0f, Host.Blitted.GetFloat("_Brightness"));
		// Brightness goes from 0 on the first frame to 1 after 52 more, and FadeOut takes it back
		// to 0 in another 52.
		Host.Frame(52);
		Assert.Equal(1f, Host.Blitted.GetFloat("_Brightness"), 3);
		transition.StartCoroutine(transition.FadeOut());
		Host.Frame(52);
		Assert.Equal(0f, level.Camera.GetComponent<CameraEffects>().brightness, 3);
	}

	[Fact]
	public void J16_BrightnessImageEffect()
	{
		level.Camera.GetComponent<BrightnessEffect>().SetContrast(1.5f);
		Host.Frame();
		Assert.Equal(1.5f, Host.Blitted.GetFloat("_Contrast"));
	}

	[Fact]
	public void J17_CameraShake()
	{
		CameraEffects effects = level.Camera.GetComponent<CameraEffects>();
		Vector3 place = level.Camera.transform.position;
		effects.intensity = 0.5f;
		// StartCoroutine runs up to the first yield at once, so the camera has moved before any
		// frame. Each offset stays within 0.2, and the camera is back at its start after 12
		// frames.
		effects.StartCoroutine(effects.Shake(0.2f, 0.4f));
		Vector3 moved = level.Camera.transform.position;
		Assert.NotEqual(place, moved);
		Assert.True(Math.Abs(moved.x - place.x) <= 0.2f && Math.Abs(moved.y - place.y) <= 0.2f);
		Host.Frame(12);
		Assert.Equal(place, level.Camera.transform.position);
	}

	[Fact]
	public void AShortPressDropsWhatIsCarriedAndAThrowIsCappedAt50()
	{
		Hold("Fire1", 1);
		// The second one-frame press drops the crate with no x velocity. A regrab and a 300-frame
		// hold then throw it at the cap of 50.
		Hold("Fire1", 1);
		Assert.False(player.hasItem);
		Assert.Equal(0f, level.Crate.GetComponent<Rigidbody2D>().velocity.x);
		Hold("Fire1", 1);
		Hold("Fire1", 300);
		Assert.Equal(50f, level.Crate.GetComponent<Rigidbody2D>().velocity.x);
	}

	[Fact]
	public void AWalkingTurtleIgnoresSpikesAndADisabledOneDies()
	{
		level.Turtle.transform.position = new Vector3(6.5f, 1.2f, 0);
		Host.Frame(60);
		Assert.True(level.Turtle != null);
		// At (6.5, 1.2) a walking turtle lives through 60 frames, but a disabled one plays its
		// sound and is gone within 70.
		level.Turtle.GetComponent<TurtleBehavior>().isDisabled = true;
		level.Turtle.transform.position = new Vector3(6.5f, 1.2f, 0);
		Host.Frame(30);
		Assert.True(level.Turtle.GetComponent<AudioSource>().isPlaying);
		Host.Frame(40);
		Assert.True(level.Turtle == null);
		Assert.Equal("2/3", level.Text.text);
	}

	[Fact]
	public void TheTurretAimsAgainWhenItsRayLeavesThePlayer()
	{
		level.Player.transform.position = new Vector3(-4, 0.5f, 0);
		Host.Frame(100);
		level.Player.transform.position = new Vector3(0, 0.5f, 0);
		// One frame away resets the aim, so 201 frames in all, past the 160 that killed in J7,
		// still leave the player alive.
		Host.Frame();
		level.Player.transform.position = new Vector3(-4, 0.5f, 0);
		Host.Frame(100);
		Assert.True(level.Player != null);
	}

	[Fact]
	public void FeetOnAnExplosionKillThePlayer()
	{
		Explode(level.Player.transform.position);
		// An explosion at the player's feet kills within 3 frames.
		Host.Frame(3);
		Assert.True(level.Player == null);
	}
}
