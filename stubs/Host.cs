// Stand-in for the Unity engine (not the real thing): the frame loop, input and assets, and the host
// calls that the engine itself has no need of: reset the world, run frames, press and release
// buttons or keys, place assets and set serialized fields as the inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static HashSet<Object> doomed = new HashSet<Object>();
		internal static string nextScene;
		static List<Routine> routines = new List<Routine>();
		static int frame;
		public static string[] Scenes = { };
		public static string Loaded { get; private set; }
		public static Material Blitted { get; internal set; }
		public static event Action<string> SceneLoaded;

		public static void Reset()
		{
			objects.ToList().ForEach(Drop);
			doomed.Clear();
			routines.Clear();
			Resources.assets.Clear();
			Physics2D.inside.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			nextScene = Loaded = null;
			Blitted = null;
			SceneLoaded = null;
		}

		public static void Frame(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				frame++;
				Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
				Time.time += Time.deltaTime;
				if (Time.timeScale > 0)
				{
					Physics2D.Step(Time.deltaTime);
					Resume(true);
				}
				List<MonoBehaviour> live = Behaviours(objects);
				foreach (MonoBehaviour b in live.Where(b => !b.started))
				{
					b.started = true;
					Call(b, "Start");
				}
				foreach (MonoBehaviour b in live.Where(b => b.enabled && b.gameObject.activeInHierarchy))
				{
					Call(b, "Update");
				}
				Resume(false);
				if (Camera.main != null)
				{
					Behaviours(new[] { Camera.main.gameObject }).ForEach(b => Call(b, "OnRenderImage", new RenderTexture(), new RenderTexture()));
				}
				foreach (Object o in doomed.ToList())
				{
					if (o is GameObject g)
					{
						Drop(g);
					}
					else if (o is Component c && !c.dead)
					{
						c.dead = true;
						c.gameObject.components.Remove(c);
					}
				}
				doomed.Clear();
				if (nextScene != null)
				{
					objects.Where(g => !g.kept).ToList().ForEach(Drop);
					Loaded = nextScene;
					nextScene = null;
					SceneLoaded?.Invoke(Loaded);
				}
				Input.down.Clear();
				Input.up.Clear();
			}
		}

		public static void Press(params string[] names)
		{
			foreach (string n in names.Where(Input.held.Add))
			{
				Input.down.Add(n);
			}
		}

		public static void Release(params string[] names)
		{
			foreach (string n in names.Where(Input.held.Remove))
			{
				Input.up.Add(n);
			}
		}

		// A placed prefab is an asset, not a part of the scene.
		public static void Put(string path, Object asset)
		{
			objects.Remove(asset as GameObject);
			Resources.assets[path] = asset;
		}

		public static void Set(object target, string field, object value) => target.GetType().GetField(field, Members).SetValue(target, value);

		static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from) => from.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

		// Messages are found by name, private ones too; an exception is logged and the frame goes on.
		static void Call(MonoBehaviour b, string message, params object[] args)
		{
			try
			{
				b.GetType().GetMethod(message, Members)?.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}

		internal static void Send(GameObject g, string message, object arg)
		{
			if (!g.dead)
			{
				Array.ForEach(g.GetComponents<MonoBehaviour>(), b => Call(b, message, arg));
			}
		}

		internal static void Run(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			r.frame = frame;
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		static void Resume(bool fixedStep)
		{
			foreach (Routine r in routines.ToList())
			{
				// A routine is dropped only once its owner is destroyed; Unity also stops a
				// behaviour's coroutines when its object is deactivated, which this stub does not.
				if (r.owner == null)
				{
					routines.Remove(r);
				}
				else if (r.frame < frame && r.body.Current is WaitForFixedUpdate == fixedStep && Time.time >= r.until)
				{
					Advance(r);
				}
			}
		}

		static void Drop(GameObject g)
		{
			g.dead = true;
			g.components.ForEach(c => c.dead = true);
			objects.Remove(g);
			objects.Where(o => ReferenceEquals(o.transform.parent?.gameObject, g)).ToList().ForEach(Drop);
		}

		// Copies an object with its components; references to the original's own parts point at the copy's.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			// Unlike Unity's Instantiate, only the object and its components are copied, not its
			// child objects, and the copy's Transform keeps the original's parent instead of
			// starting at the root.
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
			Dictionary<Object, Object> map = new Dictionary<Object, Object> { [original] = copy };
			copy.components = original.components.Select(c => (Component)(map[c] = c.Copy())).ToList();
			foreach (Component c in copy.components)
			{
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(f => f.GetValue(c) is Object o && map.ContainsKey(o)))
					{
						f.SetValue(c, map[(Object)f.GetValue(c)]);
					}
				}
				if (c is MonoBehaviour m)
				{
					m.started = false;
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		/// <summary>
		/// Any name counts as a button here; Unity throws for a button that is not set up in its
		/// input manager.
		/// </summary>
		public static bool GetButton(string buttonName) => held.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLower());
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) => assets.GetValueOrDefault(path);
	}
}
