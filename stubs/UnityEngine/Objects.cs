// A plain stand-in for the Unity engine, which is not rebuilt: objects, components and the assets that src/ calls.
// Nothing is drawn or heard: what would be is kept in fields that can be read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal float destroyAt = float.PositiveInfinity;

		public virtual string name { get; set; }

		// Unity's null rules: a destroyed object is false and == null.
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original, Transform parent) => Clone((GameObject)original, parent, original.name + "(Clone)");

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			var clone = (GameObject)Instantiate(original, parent);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// The object leaves the scene at the end of the frame in which the delay runs out.
		public static void Destroy(Object obj, float t = 0) => obj.destroyAt = MathF.Min(obj.destroyAt, Time.time + t);

		static GameObject Clone(GameObject original, Transform parent, string name)
		{
			var clone = new GameObject(name) { tag = original.tag };
			clone.transform.parent = parent;
			clone.transform.local = original.transform.local;
			clone.transform.rotation = original.transform.rotation;
			// MemberwiseClone copies fields shallowly, so lists and arrays held by a component are
			// shared with the original. References to objects inside the original's hierarchy also
			// keep pointing there, whereas Unity copies serialized collections and remaps those
			// references to the clone.
			foreach (var component in original.components.Skip(1))
				clone.components.Add(component.CopyTo(clone));
			foreach (var child in original.transform.children)
				Clone(child.gameObject, clone.transform, child.name);
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.tag == tag).ToArray();
		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		// Calls the method on each MonoBehaviour that has it, enabled or not.
		internal void SendMessage(string methodName, object value)
		{
			if (this)
				foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
					behaviour.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		internal void Call(string method, params object[] args) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	// Position is kept relative to the parent, so children move with it; rotation is the world's.
	public class Transform : Component
	{
		internal Vector3 local;
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get => up ? up.position + local : local;
			set => local = up ? value - up.position : value;
		}

		public Transform parent
		{
			get => up;
			set
			{
				var keep = position;
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
				position = keep;
			}
		}

		public Transform GetChild(int index) => children[index];
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? rotation * translation : translation;
	}

	// The first read of material gives this renderer its own copy, as in Unity.
	public class Renderer : Component
	{
		Material shared;
		bool own;

		public Material material
		{
			get
			{
				if (!own)
					shared = new Material(shared);
				own = true;
				return shared;
			}
			set
			{
				shared = value;
				own = false;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Color color) => this.color = color;

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get => colors["_Color"]; set => colors["_Color"] = value; }
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

		// An orthographic view of a 1920 x 1080 screen.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var scale = orthographicSize / 540;
			return transform.position + new Vector3((position.x - 960) * scale, (position.y - 540) * scale, position.z);
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public float startSpeed, emissionRate;
		public EmissionModule emission => new EmissionModule { system = this };

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public float rate { get => system.emissionRate; set => system.emissionRate = value; }
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public AudioClip played;

		public void PlayOneShot(AudioClip clip) => played = clip;
	}

	public class AudioClip : Object
	{
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) => assets.GetValueOrDefault(path);

		// For the host: a GameObject registered here is a prefab, kept out of the scene.
		public static void Add(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject prefab)
				Engine.scene.RemoveAll(o => prefab.Tree().Contains(o));
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public static class Application
	{
		/// <summary>
		/// This only sets a flag. Program's read loop and the frame loop in Arena.Play both stop on
		/// it, rather than the process exiting as a Unity player would.
		/// </summary>
		public static void Quit() => Engine.quit = true;
	}
}
