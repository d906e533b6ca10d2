// Stand-in for the Unity engine (UnityEngine, with its UI and SceneManagement parts): only the members that src/
// and the example call, each doing the plain thing, and Engine, the stand-in's own driver of scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public static T FindObjectOfType<T>() where T : Object => Engine.Active().OfType<T>().FirstOrDefault();
		/// <summary>
		/// This stub only checks for null, whereas Unity's operator also gives false for an object
		/// that has been destroyed.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal readonly List<Component> components = new();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Activating calls OnEnable through Engine.Enable, but deactivating sends no OnDisable,
		/// although Unity would call it.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy)
				Engine.Enable(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Searches only the added components, so the transform is never found here, whereas
		/// Unity's GetComponent&lt;Transform&gt;() returns it.
		/// </summary>
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

		/// <summary>
		/// A behaviour without the named method is skipped silently; Unity's default options
		/// require a receiver and log an error when none has the method.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				Engine.Send(behaviour, methodName, value);
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Position stays in world space and ignores the parent, so a child does not follow when
		/// its parent moves, as it would in Unity.
		/// </summary>
		public Vector3 position;
		Vector3 angles;
		Transform parentTransform;
		internal readonly List<Transform> children = new();

		public Vector3 eulerAngles
		{
			get => angles;
			set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}

		/// <summary>
		/// Setting a parent does not remove the transform from its old parent's children, and null
		/// throws; Unity detaches it from the old parent, and null makes it a root.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set { parentTransform = value; value.children.Add(this); }
		}

		public Transform GetChild(int index) => children[index];
		public void Translate(Vector3 translation) => position = position + Quaternion.Euler(angles.x, angles.y, angles.z) * translation;
		public void Rotate(Vector3 eulers) => eulerAngles = angles + eulers;

		public void LookAt(Transform target)
		{
			var d = target.position - position;
			eulerAngles = new Vector3(-Degrees(Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Degrees(Math.Atan2(d.x, d.z)), 0);
		}

		static float Wrap(float angle) => (angle % 360 + 360) % 360;
		static float Degrees(double radians) => (float)(radians * 180 / Math.PI);
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
		public void Invoke(string methodName, float time) => StartCoroutine(After(time, methodName));

		IEnumerator After(float time, string methodName)
		{
			yield return new WaitForSeconds(time);
			Engine.Send(this, methodName);
		}
	}

	/// <summary>
	/// The stand-in's own driver: scenes registered by name in build order, each built by a delegate, and frames of
	/// 0.02 s that send the engine's messages and resume the coroutines that are due.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new();
		static readonly List<(string name, Action build)> scenes = new();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> waiting = new();
		internal static int frame, scene;
		internal static int? pending;

		public static string Scene => scenes[scene].name;
		public static void AddScene(string name, Action build) => scenes.Add((name, build));
		internal static int Index(string name) => scenes.FindIndex(s => s.name == name);

		public static void Load(int index)
		{
			objects.Clear();
			pending = null;
			scene = index;
			scenes[index].build();
			foreach (var behaviour in Behaviours())
				Send(behaviour, "OnEnable");
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			foreach (var behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (var message in new[] { "FixedUpdate", "Update" })
				foreach (var behaviour in Behaviours())
					Send(behaviour, message);
			foreach (var due in waiting.Where(w => w.frame <= frame).ToList())
			{
				waiting.Remove(due);
				if (objects.Contains(due.owner.gameObject))
					Step(due.owner, due.routine);
			}
			foreach (var behaviour in Behaviours())
				Send(behaviour, "LateUpdate");
			if (pending is int next)
				Load(next);
		}

		internal static IEnumerable<Component> Active() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components);
		static List<MonoBehaviour> Behaviours() => Active().OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

		internal static void Enable(GameObject gameObject)
		{
			foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
				Send(behaviour, "OnEnable");
			foreach (var child in gameObject.transform.children.Where(c => c.gameObject.activeSelf).ToList())
				Enable(child.gameObject);
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext())
				return;
			float seconds = routine.Current is WaitForSeconds wait ? wait.seconds : 0;
			waiting.Add((owner, routine, frame + Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 0.001))));
		}

		internal static object Send(MonoBehaviour behaviour, string methodName, object value = null)
		{
			var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new(0, 0, 1);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	/// <summary>Holds its Euler angles; turns a vector about z, then x, then y, as Unity does.</summary>
	public struct Quaternion
	{
		Vector3 angles;
		public static Quaternion Euler(float x, float y, float z) => new() { angles = new Vector3(x, y, z) };

		public static Vector3 operator *(Quaternion rotation, Vector3 v)
		{
			(v.x, v.y) = Turn(v.x, v.y, rotation.angles.z);
			(v.y, v.z) = Turn(v.y, v.z, rotation.angles.x);
			(v.z, v.x) = Turn(v.z, v.x, rotation.angles.y);
			return v;
		}

		static (float, float) Turn(float a, float b, float degrees)
		{
			double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
			return ((float)(a * cos - b * sin), (float)(a * sin + b * cos));
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

		public static float LerpAngle(float a, float b, float t)
		{
			float delta = ((b - a) % 360 + 360) % 360;
			return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s every frame, whereas Unity's deltaTime varies with the frame rate.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => Engine.frame * deltaTime;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept only in memory for this process, whereas Unity writes PlayerPrefs to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new();
		public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		public static int loadedLevel => Engine.scene;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void Play() => PlayOneShot(null, 1);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!enabled)
				return;
			Console.WriteLine("sound: " + gameObject.name);
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, bool> bools = new();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Collider : Component { }
	public class MeshRenderer : Behaviour { }
	public class SerializeField : Attribute { }

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.WriteLine("vibrate");
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadSceneAsync(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
		public static void LoadSceneAsync(string sceneName) => LoadSceneAsync(Engine.Index(sceneName));
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
	public class Image : Component { public float fillAmount; }
}
