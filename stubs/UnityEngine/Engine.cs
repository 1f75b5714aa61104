// A plain stand-in for the Unity engine, which is not rebuilt: the frame loop, time, input, scenes and UI text.
// Engine, Input.axes and Input.pressed are the host's side of it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		public static bool quit;

		// A new game: time, input and the named scene start afresh, and the scene is built again by build whenever it loads.
		public static void Begin(string sceneName, Action build)
		{
			Time.time = 0;
			Time.timeScale = 1;
			quit = false;
			Input.axes.Clear();
			Input.pressed.Clear();
			Input.mousePosition = Vector3.zero;
			SceneManager.builders[sceneName] = build;
			SceneManager.LoadScene(sceneName);
		}

		// One frame of a 60 a second game.
		public static void Frame()
		{
			Time.deltaTime = Time.timeScale / 60;
			Time.time += Time.deltaTime;
			var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
			foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started))
			{
				behaviour.started = true;
				behaviour.Call("Start");
			}
			Physics2D.Step(Time.deltaTime);
			foreach (var method in new[] { "Update", "LateUpdate" })
				foreach (var behaviour in behaviours.Where(b => b.enabled && b.started))
					behaviour.Call(method);
			foreach (var gone in scene.Where(o => o.destroyAt <= Time.time).ToArray())
				Kill(gone);
			Input.pressed.Clear();
			if (SceneManager.loading != null)
				SceneManager.LoadScene(SceneManager.loading);
		}

		internal static void Kill(GameObject gone)
		{
			gone.transform.parent = null;
			foreach (var o in gone.Tree().ToArray())
			{
				scene.Remove(o);
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> pressed = new HashSet<string>();
		public static Vector3 mousePosition;

		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string loading;
		static string active;

		public static Scene GetActiveScene() => new Scene { name = active };
		public static void LoadSceneAsync(string sceneName) => loading = sceneName;

		public static void LoadScene(string sceneName)
		{
			loading = null;
			foreach (var o in Engine.scene.ToArray())
				Engine.Kill(o);
			active = sceneName;
			builders[sceneName]();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize = 14;
	}
}
