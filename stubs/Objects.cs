// Stand-in for the Unity engine (not the real thing): objects, components, audio, animation and
// rendering as far as the scripts call them. Nothing is drawn or heard; what would be is kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		public string name { get; set; }
		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal Object Copy() => (Object)MemberwiseClone();
		public static void Destroy(Object obj) => Host.doomed.Add(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			if (target is Component c) { target = c.gameObject; }
			if (target is GameObject g) { g.kept = true; }
		}
		public static T FindObjectOfType<T>() where T : Object => Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			foreach (Type t in components)
			{
				AddComponent(t);
			}
			Host.objects.Add(this);
		}
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here: no OnEnable or OnDisable message is sent, as Unity would
		/// send.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class WaitForFixedUpdate { }

	// Positions follow the parent's place; turn and scale stay each object's own.
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public void Translate(Vector3 translation) => position += rotation * translation;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The Camera component's enabled flag is not checked here, while Unity's Camera.main takes
		/// only enabled cameras.
		/// </summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Sprite : Object { }
	public class RenderTexture : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.GetValueOrDefault(name);
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1);
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public float widthMultiplier { get; set; } = 1;
		public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public static class Graphics
	{
		// The renderer's part: nothing is drawn, the material handed in is kept for the host.
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => Host.Blitted = mat;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		/// <summary>
		/// Playback is timed by scaled Time.time, so with timeScale 0 a clip never ends here; Unity
		/// plays audio on regardless of timeScale.
		/// </summary>
		public bool isPlaying => playing && clip != null && (loop || Time.time < startedAt + clip.length);
		public void Play()
		{
			playing = clip != null;
			startedAt = Time.time;
		}
		public void Stop() => playing = false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.GetValueOrDefault(name);
		/// <summary>
		/// A trigger set here stays true until SetBool clears it; Unity resets a trigger once a
		/// transition uses it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Application
	{
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The load happens when the current host frame ends; Unity loads the scene in the next
		/// frame.
		/// </summary>
		public static void LoadScene(string sceneName) => Host.nextScene = sceneName;
		public static void LoadScene(int sceneBuildIndex) => LoadScene(Host.Scenes[sceneBuildIndex]);
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Stand-in for Standard Assets' ImageEffectBase: only the material, made once.
	public class ImageEffectBase : UnityEngine.MonoBehaviour
	{
		UnityEngine.Material made;
		protected UnityEngine.Material material => made ??= new UnityEngine.Material();
	}
}
