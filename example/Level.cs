// The host's part of a scene: builds the level and its assets from the real classes, as the scene
// and its prefabs would. Art and sounds are missing: blank placeholders stand in for them.
using UnityEngine;
using UnityEngine.UI;

public class Level
{
	public GameObject Player, Crate, Turtle, Turret, TurretBase, Catapult, Camera, PauseCanvas, ControlsCanvas;
	public Text Text;
	public ButtonBehavior Menu;

	public static Level Build()
	{
		Level l = new Level();
		// Host.Scenes lists scene names by build index, so a load by index 1 picks "Level1"; Build
		// sets it again on every rebuild.
		Host.Scenes = new[] { "Menu", "Level1", "Level2" };
		GameObject bomb = Make("Bomb", 0, 0);
		// Host.Set writes the bomb's rb and timeToExplode fields by reflection, private ones too,
		// as the inspector would for a prefab.
		Host.Set(bomb.AddComponent<Bomb>(), "rb", bomb.AddComponent<Rigidbody2D>());
		Host.Set(bomb.GetComponent<Bomb>(), "timeToExplode", 1f);
		Box(bomb, 0.4f, 0.4f);
		// Put takes the bomb out of the scene's objects and files it under its path, so it serves
		// only as a template to load and copy.
		Host.Put("Prefabs/Bomb", bomb);
		GameObject death = Make("Death", 0, 0, "Explosion", "Explosion");
		Host.Set(death.AddComponent<Explosion>(), "timeTilExplosion", 0.5f);
		// The 2 by 2 trigger starts disabled, so it overlaps nothing until a script enables it.
		Box(death, 2, 2, trigger: true).enabled = false;
		Host.Put("Prefabs/Death", death);
		Host.Put("Sounds/BubbleAmb", Clip(2));
		Host.Put("Sounds/TurtleDeath", Clip(1));

		// Ground with a wall at each end, a ledge with spikes under it, and a cover that hides the
		// player's start from the turret.
		Box(Make("Ground", 5, -0.5f, "Ground", "Ground"), 40, 1);
		// The ground is 40 by 1 centred at (5, -0.5): it spans x -15 to 25 with its top at y 0,
		// and each wall stands on it from y 0 to 10.
		Box(Make("WallLeft", -10, 5, "Ground", "Ground"), 1, 10);
		Box(Make("WallRight", 20, 5, "Ground", "Ground"), 1, 10);
		// The ledge spans x 6 to 10 and y 1.5 to 2.5; the spikes below it fill y 0 to 0.5 as a
		// trigger, so bodies overlap them instead of standing on them.
		Box(Make("Ledge", 8, 2, "Ground", "Ground"), 4, 1);
		// A straight line from the turret at (-6, 2) to the player's centre at (0, 0.5) crosses x
		// -3 at y 1.25, inside the cover's 1.1 to 4.0.
		Box(Make("Cover", -3, 2.55f, "Ground", "Ground"), 0.5f, 2.9f);
		Box(Make("Spikes", 8, 0.25f, "Spikes"), 4, 0.5f, trigger: true);

		l.Player = Make("Player", 0, 0.5f, "Player", "Player");
		l.Player.AddComponent<Rigidbody2D>();
		// The 0.8 by 1 capsule centred at y 0.5 has its bottom at y 0, on the ground's top, so the
		// player starts at rest; the crate at (1, 0.5) does the same.
		l.Player.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 1);
		l.Player.AddComponent<AudioSource>();
		PlayerControl player = l.Player.AddComponent<PlayerControl>();
		// The sprite is a child at local (0, 0), so it moves with the player; both animators are
		// separate components on that child.
		player.sprite = Make("PlayerSprite", 0, 0, parent: l.Player.transform);
		player.sprite.AddComponent<SpriteRenderer>();
		player.top = player.sprite.AddComponent<Animator>();
		player.legs = player.sprite.AddComponent<Animator>();
		player.moveSpeed = 3;
		player.bubbleCircle = new Sprite();
		player.barrel = new Vector2(0.6f, 0.2f);
		player.barrelUp = new Vector2(0.2f, 0.8f);
		player.barrelDown = new Vector2(0.3f, -0.2f);
		player.grab = Clip(0.2f);
		player.charge = Clip(3);
		player.fire = Clip(0.3f);
		player.hold = Clip(0.5f);

		l.Crate = Make("Crate", 1, 0.5f);
		l.Crate.AddComponent<Rigidbody2D>();
		Box(l.Crate, 1, 1);
		l.Crate.AddComponent<BubbleReactor>();

		l.Turtle = Make("Turtle", 8, 3, "Turtle", "Enemy");
		TurtleBehavior turtle = l.Turtle.AddComponent<TurtleBehavior>();
		Host.Set(turtle, "rb", l.Turtle.AddComponent<Rigidbody2D>());
		// The two 0.2 boxes at offsets (-0.4, -0.4) and (0.4, -0.4) sit under the turtle's
		// corners; their bottoms at 3 - 0.4 - 0.1 = 2.5 meet the ledge's top, so the turtle starts
		// on the ledge.
		Host.Set(turtle, "bottom", Box(l.Turtle, 0.2f, 0.2f, -0.4f, -0.4f));
		Host.Set(turtle, "bottom2", Box(l.Turtle, 0.2f, 0.2f, 0.4f, -0.4f));
		Host.Set(turtle, "front", Box(l.Turtle, 1, 0.6f));
		Host.Set(turtle, "moveSpeed", 1f);
		turtle.layers = LayerMask.GetMask("Ground");
		l.Turtle.AddComponent<SpriteRenderer>();
		l.Turtle.AddComponent<Animator>();
		l.Turtle.AddComponent<AudioSource>();
		l.Turtle.AddComponent<BubbleReactor>();

		l.TurretBase = Make("TurretBase", -6, 0.5f);
		l.TurretBase.AddComponent<CircleCollider2D>().isTrigger = true;
		// FreezeAll keeps the base's body from moving, so gravity never pulls it down.
		l.TurretBase.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
		l.Turret = Make("Turret", -6, 2, "Turret");
		l.Turret.AddComponent<LineRenderer>();
		l.Turret.AddComponent<AudioSource>().clip = Clip(1);
		TurretBehavior turret = l.Turret.AddComponent<TurretBehavior>();
		turret.circle = Make("Light", 0, 0, parent: l.Turret.transform);
		turret.circle.AddComponent<SpriteRenderer>();
		turret.tBase = l.TurretBase;
		turret.barrelLength = 0.5f;
		turret.shootMask = LayerMask.GetMask("Player", "Ground");
		turret.aimLine = new Material();
		turret.laserLine = new Material();

		// Make sets the parent before the local position, so the catapult sits at (12, 0.5) in the
		// world; the -1 x scale mirrors it.
		l.Catapult = Make("Catapult", 0, 0.5f, "Enemy", parent: Make("CatapultStand", 12, 0).transform);
		l.Catapult.transform.localScale = new Vector3(-1, 1, 1);
		Box(l.Catapult, 1, 1, trigger: true);
		l.Catapult.AddComponent<AudioSource>().clip = Clip(0.5f);
		Host.Set(l.Catapult.AddComponent<CatapultBehavior>(), "timePershot", 2f);
		l.Catapult.GetComponent<CatapultBehavior>().force = 3;

		l.Camera = Make("Main Camera", 6, 3, "MainCamera");
		l.Camera.AddComponent<Camera>();
		l.Camera.AddComponent<BrightnessEffect>();
		l.Camera.AddComponent<CameraEffects>();
		Transition transition = l.Camera.AddComponent<Transition>();
		transition.startBright = 0;
		transition.rate = 0.02f;

		l.Text = Make("EnemiesText", 0, 0).AddComponent<Text>();
		GameManager manager = Make("GameManager", 0, 0).AddComponent<GameManager>();
		Host.Set(manager, "ui", l.Text);
		Host.Set(manager, "nextScene", "Level2");
		Host.Set(manager, "reloadScene", "Level1");
		Host.Set(manager, "enemiesLeft", 3);
		Host.Set(manager, "totalEnemies", 3);

		l.PauseCanvas = Make("PauseCanvas", 0, 0);
		// The pause canvas starts inactive, so the host reports it hidden until a script shows it.
		l.PauseCanvas.SetActive(false);
		Make("Pause", 0, 0).AddComponent<PauseGame>().canvas = l.PauseCanvas.transform;
		l.ControlsCanvas = Make("ControlsCanvas", 0, 0);
		ShowControls controls = l.ControlsCanvas.AddComponent<ShowControls>();
		Host.Set(controls, "canvus", l.ControlsCanvas.transform);
		Host.Set(controls, "timeLeft", 3f);
		l.Menu = Make("Menu", 0, 0).AddComponent<ButtonBehavior>();
		return l;
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent, or world
	/// coordinates when there is none.
	/// </summary>
	static GameObject Make(string name, float x, float y, string tag = "Untagged", string layer = "Default", Transform parent = null)
	{
		GameObject g = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static BoxCollider2D Box(GameObject g, float width, float height, float x = 0, float y = 0, bool trigger = false)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.offset = new Vector2(x, y);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// A mono clip at 44100 Hz with seconds × 44100 samples, truncated, so its length is the
	/// seconds given: Clip(0.5f) has 22050 samples, 0.5 seconds.
	/// </summary>
	static AudioClip Clip(float seconds) => AudioClip.Create("blank", (int)(seconds * 44100), 1, 44100, false);
}
