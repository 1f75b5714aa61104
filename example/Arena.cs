// The host's part of Unity: the arena scene that the scripts look up, its prefabs and resources, and typed input.
// Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Arena
{
	/// <summary>
	/// The four ball colours, in the order Status reports them. Each colour names a ball, a
	/// triangle and a score text in the scene, and Green and Yellow are the two balls given AI.
	/// </summary>
	static readonly string[] colours = { "Blue", "Red", "Green", "Yellow" };

	public static void Start()
	{
		// With the invariant culture, float.TryParse in Play reads a dot as the decimal point and
		// Status prints dots, whatever the machine's locale is.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Begin resets time and input and then loads the scene, so Build runs now and again on
		// every later load of "Arena".
		Engine.Begin("Arena", Build);
	}

	static void Build()
	{
		// The materials must be registered before any Ball call, because Ball fetches its material
		// by colour name through Resources.Load and would otherwise get null.
		Resources.Add("Blue", new Material(Color.cyan) { name = "Blue" });
		Resources.Add("Red", new Material(new Color(1, .33f, 0)) { name = "Red" });
		Resources.Add("Green", new Material(new Color(0, 1, .42f)) { name = "Green" });
		Resources.Add("Yellow", new Material(Color.yellow) { name = "Yellow" });
		for (var i = 1; i <= 10; i++)
			Resources.Add("sound/hits/Hit" + i, new AudioClip { name = "Hit" + i });
		for (var i = 1; i <= 6; i++)
			Resources.Add("sound/Explosions/Explosion" + i, new AudioClip { name = "Explosion" + i });
		// Registering a prefab takes it out of the scene before its components are added. Its
		// behaviours therefore never get Start or Update; only copies made by Instantiate run.
		Prefab("SoundSource").AddComponent<AudioSource>();
		var explosion = Prefab("DeathExplosion");
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<KillSelf>();
		var gibs = Prefab("Gibs");
		gibs.AddComponent<ParticleSystem>();
		gibs.AddComponent<Gibs>();
		gibs.AddComponent<KillSelf>();
		var sparks = Prefab("Sparks");
		sparks.AddComponent<ParticleSystem>();
		sparks.AddComponent<Sparks>();
		// The Player and AI templates are built like scene balls but registered as prefabs, so
		// they and their Dash Sound child leave the scene.
		Resources.Add("Player", Ball("Player", "Blue", false, sparks, gibs));
		Resources.Add("AI", Ball("AI", "Green", true, sparks, gibs));

		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 15;
		camera.AddComponent<CameraScript>();
		camera.AddComponent<CameraShake>();
		new GameObject("Cursor").AddComponent<CursorScript>();
		foreach (var colour in colours)
			Ball(colour, colour, colour == "Green" || colour == "Yellow", sparks, gibs);
		foreach (var colour in colours)
			new GameObject(colour + " Triangle").AddComponent<RespawnScript>();
		foreach (var colour in colours)
			Text(colour + " Text", "").gameObject.AddComponent<ScoreText>();
		Text("Winner Text", "");
		Text("Start Text", "Get ready!").gameObject.AddComponent<StartText>();
		Text("Go!", "Go!");
		Obstacle("Ground", new Vector3(0, -1, 0), new Vector2(64, 2));
		Obstacle("Platform", new Vector3(0, 5, 0), new Vector2(10, 1));
	}

	static GameObject Prefab(string path)
	{
		var prefab = new GameObject(path);
		Resources.Add(path, prefab);
		return prefab;
	}

	static GameObject Ball(string name, string colour, bool ai, GameObject sparks, GameObject gibs)
	{
		var ball = new GameObject(name) { tag = "Player" };
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>();
		ball.AddComponent<Renderer>().material = Resources.Load(colour) as Material;
		ball.AddComponent<AudioSource>();
		// The child is parented to the ball, so its position stays relative to the ball and it
		// moves with it.
		new GameObject("Dash Sound").AddComponent<AudioSource>().transform.parent = ball.transform;
		var scoring = ball.AddComponent<PlayerScoring>();
		scoring.sparksPrefab = sparks;
		scoring.gibsPrefab = gibs;
		ball.AddComponent<HitSounds>();
		if (ai)
			ball.AddComponent<AI>();
		else
			ball.AddComponent<PlayerMovement>();
		return ball;
	}

	static Text Text(string name, string text)
	{
		var label = new GameObject(name).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static void Obstacle(string name, Vector3 position, Vector2 size)
	{
		var obstacle = new GameObject(name) { tag = "Obstacle" };
		obstacle.transform.position = position;
		obstacle.AddComponent<BoxCollider2D>().size = size;
	}

	// Plays one line, "<seconds> [Axis=value ...] [mouse=x,y]": holds the axes for that long (a button is pressed on the
	// first frame) and answers with the status line, or says that it cannot read the line.
	public static string Play(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line, or a first word that is not a number, is rejected. A zero or negative time
		// still answers but runs no frames.
		if (words.Length == 0 || !float.TryParse(words[0], out var seconds))
			return "cannot read: " + line;
		var held = new Dictionary<string, float>();
		var mouse = Input.mousePosition;
		// Each later word must be Axis=value or mouse=x,y. "Horizontal=-1" holds Horizontal at -1,
		// and "mouse=960,540" moves the pointer. A word without exactly one '=', or with the wrong
		// count of numbers, rejects the whole line; a repeated axis keeps its last value.
		foreach (var pair in words.Skip(1).Select(w => w.Split('=')))
		{
			var values = pair.Length == 2 ? pair[1].Split(',').Select(n => float.TryParse(n, out var v) ? v : float.NaN).ToArray() : new float[0];
			if (values.Length != (pair[0] == "mouse" ? 2 : 1) || values.Any(float.IsNaN))
				return "cannot read: " + line;
			if (pair[0] == "mouse")
				mouse = new Vector3(values[0], values[1], 0);
			else
				held[pair[0]] = values[0];
		}
		// Input changes only after the whole line has been read, so a rejected line leaves the
		// earlier input in place.
		Input.mousePosition = mouse;
		// Axes not named in this line drop back to zero, while the pointer keeps its last place
		// unless mouse is given.
		Input.axes.Clear();
		foreach (var axis in held)
			Input.axes[axis.Key] = axis.Value;
		// Every non-zero axis also counts as a button press. Engine.Frame clears pressed after the
		// first frame, so GetButtonDown sees the press only then.
		Input.pressed.UnionWith(held.Where(a => a.Value != 0).Select(a => a.Key));
		// The frame count is seconds times 60, rounded: 0.5 gives 30 frames and 0.01 gives 1. The
		// loop stops early once Application.Quit has set Engine.quit.
		for (var frame = 0; frame < MathF.Round(seconds * 60) && !Engine.quit; frame++)
			Engine.Frame();
		return Status();
	}

	static string Status()
	{
		// A ball missing from the scene, as after it is destroyed, is reported as gone. Prefabs
		// are never found because they are kept out of the scene.
		var balls = colours.Select(c => GameObject.Find(c) is GameObject ball ? $"{c} ({ball.transform.position.x:0.00}, {ball.transform.position.y:0.00})" : c + " gone");
		var scores = colours.Select(c => $"{c} {GameObject.Find(c + " Text").GetComponent<Text>().text}");
		// Only enabled texts are listed, each one quoted.
		var shown = new[] { "Start Text", "Go!", "Winner Text" }.Select(n => GameObject.Find(n).GetComponent<Text>()).Where(t => t.enabled);
		var camera = Camera.main;
		return $"t={Time.time:0.00} | {string.Join(" | ", balls)} | {string.Join(", ", scores)} | shown: {string.Join(" ", shown.Select(t => $"\"{t.text}\""))} | camera ({camera.transform.position.x:0.00}, {camera.transform.position.y:0.00}) size {camera.orthographicSize:0.0}";
	}
}
