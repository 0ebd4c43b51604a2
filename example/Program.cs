// The start: plays the host's part. It builds the level, then reads lines of FRAMES [NAME ...]: the
// named buttons or keys are held for that many frames, and let go when a later line leaves them out;
// New and Quit click the menu's buttons. After each line it prints one status line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

Level level = Level.Build();
Host.SceneLoaded += scene => level = Level.Build();
bool quit = false;
Application.quitting += () => quit = true;
string[] held = { };
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
	{
		Console.WriteLine("? expected FRAMES [NAME ...], e.g. 30 Right Fire1");
		continue;
	}
	string[] names = words.Skip(1).Except(new[] { "New", "Quit" }).ToArray();
	if (words.Contains("New"))
	{
		level.Menu.newGame("Level1");
	}
	if (words.Contains("Quit"))
	{
		level.Menu.quitGame();
	}
	Host.Release(held.Except(names).ToArray());
	Host.Press(held = names);
	Host.Frame(frames);

	string player = "player gone";
	if (level.Player != null)
	{
		PlayerControl control = level.Player.GetComponent<PlayerControl>();
		GameObject carried = control.hasItem ? (GameObject)typeof(PlayerControl).GetField("nearest", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control) : null;
		player = $"player {(Vector2)level.Player.transform.position} facing {(control.sprite.transform.localScale.x < 0 ? "left" : "right")}, carrying {(carried == null ? "nothing" : carried.name)}";
	}
	GameObject bubble = GameObject.FindGameObjectWithTag("bubble");
	string shot = bubble != null && bubble.GetComponent<SpriteRenderer>().enabled ? $"bubble at {(Vector2)bubble.transform.position} moving {bubble.GetComponent<Rigidbody2D>().velocity}" : "no bubble";
	Console.WriteLine($"t {Time.time:F2} | {player} | {shot} | enemies {level.Text.text} | brightness {level.Camera.GetComponent<CameraEffects>().brightness:F2} | time scale {Time.timeScale} | pause {(level.PauseCanvas.activeSelf ? "shown" : "hidden")} | scene {Host.Loaded ?? "Level1"}");
}
