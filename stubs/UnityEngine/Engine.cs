// A stand-in for the Unity engine, not the engine: the objects, components, frame loop and device
// state that the game's scripts call, run by the start (example/) and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate(Object original) {
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.activeSelf = source.activeSelf;
			copy.components.Clear();
			foreach (Component c in source.components) {
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour) ((MonoBehaviour)clone).started = false;
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Only a GameObject can be destroyed here, because any other Object fails the cast and
		/// throws. Unity's Destroy also takes a component and removes just that one.
		/// </summary>
		public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);

		/// <summary>The first component of the type on a live active object.</summary>
		public static Object FindObjectOfType(Type type) => Engine.objects.Where(go => go.activeSelf).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		/// <summary>
		/// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Unity runs Awake on a new behaviour inside AddComponent when the object is active, but
		/// nothing in this stub ever calls Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public AudioSource audio => GetComponent<AudioSource>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
	}

	/// <summary>Runs the frames: what the engine's player loop does for the scene.</summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static float time;

		/// <summary>One frame of dt seconds: Start where not yet run, Update, due Invokes, then Destroy.</summary>
		public static void Frame(float dt) {
			Time.deltaTime = dt * Time.timeScale;
			time += Time.deltaTime;
			List<MonoBehaviour> behaviours = objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && Runs(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.started && Runs(b)) Call(b, "Update");
			}
			foreach (var due in invokes.Where(i => i.due <= time).ToList()) {
				invokes.Remove(due);
				if (objects.Contains(due.target.gameObject)) Call(due.target, due.method);
			}
			objects.RemoveAll(destroyed.Contains);
			destroyed.Clear();
		}

		/// <summary>Removes every live object, as loading a scene afresh does.</summary>
		public static void Clear() {
			objects.Clear();
			destroyed.Clear();
			invokes.Clear();
		}

		static bool Runs(MonoBehaviour b) => b.gameObject.activeSelf && !destroyed.Contains(b.gameObject);

		static void Call(object target, string method) {
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;
		/// <summary>
		/// There are no parents here, so rotation and localRotation are one value; in Unity they
		/// differ for a child object.
		/// </summary>
		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
		public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public class Camera : Component {
		/// <summary>
		/// This gives the first Camera on an active object with no tag check, whereas Unity's
		/// Camera.main takes an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => (Camera)FindObjectOfType(typeof(Camera));
	}

	/// <summary>A named placeholder for a sound file.</summary>
	public class AudioClip : Object {
		public AudioClip(string name) => this.name = name;
	}

	/// <summary>No audio device: a played clip is printed.</summary>
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
	}

	// The device: plain state that the start and the tests set to deliver input.
	public static class SystemInfo {
		public static bool supportsGyroscope;
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		public static Resolution currentResolution;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public class Gyroscope {
		public Quaternion attitude = Quaternion.identity;
		public bool enabled;
	}

	public static class Input {
		public static Gyroscope gyro = new Gyroscope();
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}
