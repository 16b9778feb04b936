// Stand-in for the game engine's scripting API (namespace UnityEngine), not the engine: only the
// members that the scripts in src/ call, written from those callers, plus Engine, the entry point
// through which a host registers the scenes and runs the frames. Nothing is drawn; physics only
// moves rigidbodies by their velocity and reports car-sized boxes that begin to overlap.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		// Copies a GameObject with its components and their field values into the scene.
		public static Object Instantiate (Object original) {
			// Only this object's own components are copied, not its children, and the copy's Awake
			// waits for the next Frame, unlike Unity, which clones the whole hierarchy and calls
			// Awake during Instantiate.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)") { tag = source.tag, layer = source.layer, active = source.active };
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component component in source.components.Skip (1)) {
				copy.Add (component.Copy ());
			}
			return copy;
		}

		public static void Destroy (Object obj) {
			// Removes the object at once, mid-frame, and the cast rejects a component. Unity
			// delays destruction until after the current Update loop and also destroys components.
			Engine.Objects.Remove ((GameObject)obj);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		internal Component Copy () => (Component)MemberwiseClone ();
	}

	public class MonoBehaviour : Component {
		public static void print (object message) => Engine.Log (message.ToString ());
	}

	public class GameObject : Object {
		public string name;
		public string tag = "Untagged";
		public int layer;
		public bool active = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();

		// Like the engine's, a new object joins the current scene.
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			Add (component);
			return component;
		}

		internal void Add (Component component) {
			component.gameObject = this;
			components.Add (component);
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public void SetActive (bool value) => active = value;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject[] FindGameObjectsWithTag (string tag) =>
			Engine.Objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
	}

	public class Transform : Component {
		/// <summary>
		/// Position ignores parent: moving a parent leaves its children where they are, unlike
		/// Unity, where children move with it.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public void Rotate (float x, float y, float z) => rotation = rotation * Quaternion.Euler (x, y, z);
	}

	public class Rigidbody : Component {
		/// <summary>
		/// Velocity only, with no gravity, mass or forces, unlike Unity, whose rigidbodies fall
		/// under gravity by default.
		/// </summary>
		public Vector3 velocity;
	}

	public class Camera : Component {
		public static Camera main => GameObject.FindGameObjectsWithTag ("MainCamera")
			.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);
	}

	public class Collision {
		public GameObject gameObject;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3 ();
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		// Degrees about z, then x, then y, as the engine applies them.
		public static Quaternion Euler (float x, float y, float z) =>
			Axis (new Vector3 (0, 1, 0), y) * Axis (new Vector3 (1, 0, 0), x) * Axis (new Vector3 (0, 0, 1), z);
		public static Quaternion Euler (Vector3 euler) => Euler (euler.x, euler.y, euler.z);

		static Quaternion Axis (Vector3 axis, float degrees) {
			float half = degrees * MathF.PI / 360;
			Vector3 v = axis * MathF.Sin (half);
			return new Quaternion (v.x, v.y, v.z, MathF.Cos (half));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * new Quaternion (-q.x, -q.y, -q.z, q.w);
			return new Vector3 (r.x, r.y, r.z);
		}

		// Both blend along the shorter way and clamp t to 0..1; Lerp then normalizes, Slerp follows the arc.
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp (t, 0, 1);
			float sign = Dot (a, b) < 0 ? -1 : 1;
			Quaternion q = Blend (a, 1 - t, b, sign * t);
			float length = MathF.Sqrt (Dot (q, q));
			return Blend (q, 1 / length, q, 0);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			float cos = Dot (a, b), sign = cos < 0 ? -1 : 1;
			if (MathF.Abs (cos) > 0.9995f) {
				return Lerp (a, b, t);
			}
			t = Mathf.Clamp (t, 0, 1);
			float angle = MathF.Acos (MathF.Abs (cos)), sin = MathF.Sin (angle);
			return Blend (a, MathF.Sin ((1 - t) * angle) / sin, b, sign * MathF.Sin (t * angle) / sin);
		}

		static float Dot (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		static Quaternion Blend (Quaternion a, float wa, Quaternion b, float wb) =>
			new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3}, {3:F3})", x, y, z, w);
	}

	public static class Mathf {
		public static float Abs (float f) => MathF.Abs (f);
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Ceil (float f) => MathF.Ceiling (f);
		public static int CeilToInt (float f) => (int)MathF.Ceiling (f);
	}

	public static class Random {
		static readonly System.Random generator = new System.Random ();
		// max is excluded; an empty range gives min.
		public static int Range (int min, int max) => max <= min ? min : generator.Next (min, max);
	}

	// Kept in a file in the working directory: read at start, written on Save and when the program ends.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static readonly Dictionary<string, object> values = Load ();

		static Dictionary<string, object> Load () {
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save ();
			Dictionary<string, object> read = new Dictionary<string, object> ();
			foreach (string line in File.Exists (file) ? File.ReadAllLines (file) : new string[0]) {
				string[] part = line.Split ('\t');
				read[part[0]] = part[1] == "int" ? int.Parse (part[2], CultureInfo.InvariantCulture) : (object)float.Parse (part[2], CultureInfo.InvariantCulture);
			}
			return read;
		}

		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat (string key, float defaultValue = 0) => values.TryGetValue (key, out object v) && v is float f ? f : defaultValue;
		public static void SetInt (string key, int value) => values[key] = value;
		public static void SetFloat (string key, float value) => values[key] = value;
		public static void DeleteAll () => values.Clear ();

		public static void Save () => File.WriteAllLines (file, values.Select (p =>
			p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString (p.Value, CultureInfo.InvariantCulture)));
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime => Engine.FrameTime * timeScale;
	}

	public enum KeyCode { Escape }

	// Keys, axes and buttons are held by name at the value the host gave, until it sets them again;
	// a key pressed since the last frame is down for the next frame only.
	public static class Input {
		static readonly Dictionary<string, float> held = new Dictionary<string, float> ();
		internal static readonly HashSet<string> pressed = new HashSet<string> ();
		public static void Hold (string name, float value) {
			if (value != 0 && Value (name) == 0) {
				pressed.Add (name);
			}
			held[name] = value;
		}
		internal static float Value (string name) => held.GetValueOrDefault (name);
		public static bool GetKey (KeyCode key) => Value (key.ToString ()) != 0;
		public static bool GetKeyDown (KeyCode key) => pressed.Contains (key.ToString ());
	}

	public static class Application {
		public static void LoadLevel (string name) => Engine.pending = name;
		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL (string url) => Engine.Log ("OpenURL " + url);
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Debug {
		public static void LogWarning (object message) => Engine.Log (message.ToString ());
	}

	// What the engine does for the scripts: scenes built by name, and frames that call the
	// behaviours' Awake, Start, FixedUpdate, Update and OnCollisionEnter by name on active objects.
	public static class Engine {
		public const float FrameTime = 0.02f;
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static string Scene { get; private set; }
		internal static string pending;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour> (), started = new HashSet<MonoBehaviour> ();
		static readonly HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)> ();

		public static void Log (string line) => Console.WriteLine (line);
		public static void Register (string scene, Action build) => scenes[scene] = build;

		// Drops the current scene's objects (statics live on) and builds the one registered as scene.
		public static void Load (string scene) {
			Objects.Clear ();
			awoken.Clear ();
			started.Clear ();
			touching.Clear ();
			pending = null;
			Scene = scene;
			scenes[scene] ();
		}

		public static void Frame () {
			Call ("Awake", awoken);
			Call ("Start", started);
			if (Time.timeScale > 0) {
				Call ("FixedUpdate", null);
				Step ();
			}
			Call ("Update", null);
			Input.pressed.Clear ();
			if (pending != null) {
				Load (pending);
			}
		}

		static void Call (string method, HashSet<MonoBehaviour> once) {
			List<MonoBehaviour> behaviours = Objects.Where (o => o.activeInHierarchy)
				.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (once == null || once.Add (behaviour)) {
					Send (behaviour, method);
				}
			}
		}

		static void Send (MonoBehaviour behaviour, string method, params object[] args) =>
			behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

		// Moves each rigidbody by its velocity; boxes of 2 x 2 x 4.5 that begin to overlap collide.
		static void Step () {
			// Every active rigidbody counts as a box here, with no collider needed, unlike Unity,
			// which reports collisions only between colliders.
			List<GameObject> bodies = Objects.Where (o => o.activeInHierarchy && o.GetComponent<Rigidbody> () != null).ToList ();
			foreach (GameObject body in bodies) {
				body.transform.position += body.GetComponent<Rigidbody> ().velocity * Time.deltaTime;
			}
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					Vector3 d = bodies[i].transform.position - bodies[j].transform.position;
					if (MathF.Abs (d.x) >= 2 || MathF.Abs (d.y) >= 2 || MathF.Abs (d.z) >= 4.5f) {
						touching.Remove ((bodies[i], bodies[j]));
					} else if (touching.Add ((bodies[i], bodies[j]))) {
						Collide (bodies[i], bodies[j]);
						Collide (bodies[j], bodies[i]);
					}
				}
			}
		}

		static void Collide (GameObject self, GameObject other) {
			foreach (MonoBehaviour behaviour in self.components.OfType<MonoBehaviour> ().ToList ()) {
				Send (behaviour, "OnCollisionEnter", new Collision { gameObject = other });
			}
		}
	}
}
