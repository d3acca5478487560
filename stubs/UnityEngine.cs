// Stand-in for the Unity engine, which does not run here: only what the project calls, plus the
// host's part (Engine.Step runs one frame, Engine.Clear empties the scene, Input.Hold holds a key).
// Colliders are axis-aligned boxes; there is no rendering, rotation or inherited scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		event UnityAction calls;
		public void AddListener (UnityAction call) { calls += call; }
		public void Invoke () { if (calls != null) calls (); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }
}

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public float this [int i] { get { return i == 0 ? x : y; } set { if (i == 0) x = value; else y = value; } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public float this [int i] { get { return i == 0 ? x : i == 1 ? y : z; } set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		/// <summary>
		/// Prints only x and y, to two decimals; Unity's Vector3 text also shows z.
		/// </summary>
		public override string ToString () { return string.Format ("({0:0.00}, {1:0.00})", x, y); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int (LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }
	}

	public class HideInInspector : Attribute { }

	public static class Mathf
	{
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0f, 1f); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts a fixed 1/60 s here; in Unity deltaTime is the measured time of the
		/// last frame.
		/// </summary>
		public static readonly float deltaTime = 1f / 60f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode> (), heldBefore = new HashSet<KeyCode> ();
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return held.Contains (key) && !heldBefore.Contains (key); }
		public static void Hold (KeyCode key, bool down) { if (down) held.Add (key); else held.Remove (key); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.Error.WriteLine (message); }
		public static void LogError (object message) { Console.Error.WriteLine ("Error: " + message); }
	}

	public static class Application
	{
		public static string loadedLevelName;
		/// <summary>
		/// Only records and logs the name; Unity loads the named scene.
		/// </summary>
		public static void LoadLevel (string name) { loadedLevelName = name; Debug.Log ("LoadLevel " + name); }
	}

	public class Object
	{
		public string name;
		/// <summary>
		/// Destroy acts at once here; Unity destroys the object only after the current update loop.
		/// </summary>
		public static void Destroy (Object obj) { Engine.Destroy (obj); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate ((GameObject)original, position); }
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when a tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool destroyed;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		internal bool live { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.live); } }
		public void SetActive (bool value) { activeSelf = value; }
		public T AddComponent<T> () where T : Component, new () { return (T)Attach (new T ()); }
		internal Component Attach (Component component) { component.owner = this; components.Add (component); return component; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		/// <summary>
		/// Inactive children are searched too; Unity's GetComponentsInChildren skips inactive
		/// objects unless includeInactive is passed.
		/// </summary>
		public T[] GetComponentsInChildren<T> () { return components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray (); }
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (o => o.live && o.name == name); }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException (string type) : base ("this " + type + " was destroyed, yet it is still used") { }
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { if (owner == null) throw new MissingReferenceException (GetType ().Name); return owner; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null) value.children.Add (this);
				position = world;
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.Run (this, routine); }

		public Coroutine StartCoroutine (string methodName)
		{
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null || method.ReturnType != typeof (IEnumerator)) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine ((IEnumerator)method.Invoke (this, null));
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 Size { get { return Vector2.zero; } }
		internal Vector2 Min { get { return (Vector2)transform.position + offset - Size * 0.5f; } }
		internal Vector2 Max { get { return Min + Size; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
		internal override Vector2 Size { get { return size; } }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float gravityScale = 1f;
		public Vector2 velocity;
		public float angularVelocity;
		public void AddForce (Vector2 force) { velocity += force * Time.deltaTime; }
		public void AddTorque (float torque) { angularVelocity += torque * Time.deltaTime; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 normal;
		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0, -9.81f);

		// The nearest collider of the mask that the segment crosses, or starts inside.
		public static RaycastHit2D Linecast (Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D ();
			float nearest = float.MaxValue;
			foreach (Collider2D c in Engine.Colliders (layerMask)) {
				float enter = 0, exit = 1;
				for (int i = 0; i < 2; i++) {
					float d = end[i] - start[i];
					if (d == 0) {
						if (start[i] < c.Min[i] || start[i] > c.Max[i]) exit = -1;
						continue;
					}
					float t1 = (c.Min[i] - start[i]) / d, t2 = (c.Max[i] - start[i]) / d;
					enter = Math.Max (enter, Math.Min (t1, t2));
					exit = Math.Min (exit, Math.Max (t1, t2));
				}
				if (enter <= exit && enter < nearest) {
					nearest = enter;
					hit.collider = c;
				}
			}
			return hit;
		}

		/// <summary>
		/// The angle is ignored here; Unity turns the box by it.
		/// </summary>
		public static Collider2D[] OverlapBoxAll (Vector2 point, Vector2 size, float angle, int layerMask)
		{
			Vector2 min = point - size * 0.5f, max = point + size * 0.5f;
			return Engine.Colliders (layerMask).Where (c => Overlap (min, max, c)).ToArray ();
		}

		internal static bool Overlap (Vector2 min, Vector2 max, Collider2D c)
		{
			return min.x < c.Max.x && c.Min.x < max.x && min.y < c.Max.y && c.Min.y < max.y;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		/// <summary>
		/// Only logs the clip's name; Unity plays the sound.
		/// </summary>
		public void PlayOneShot (AudioClip clip) { Debug.Log ("Sound " + clip.name); }
	}

	// The host's part: the scene, the frame loop, scripts, coroutines, bodies and trigger messages.
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();

		public static void Clear ()
		{
			objects.Clear ();
			coroutines.Clear ();
			touching.Clear ();
			Input.held.Clear ();
			Input.heldBefore.Clear ();
			Time.time = 0;
			Time.frameCount = 0;
		}

		public static void Step ()
		{
			Time.time += Time.deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> scripts = Components<MonoBehaviour> ().ToList ();
			// Awake runs only when the next Step starts; Unity runs it as soon as the component is
			// added or instantiated on an active object.
			foreach (MonoBehaviour s in scripts.Where (s => !s.awoken)) {
				s.awoken = true;
				Send (s, "Awake");
			}
			foreach (MonoBehaviour s in scripts.Where (s => !s.started && s.enabled)) {
				s.started = true;
				Send (s, "Start");
			}
			foreach (MonoBehaviour s in scripts.Where (s => s.started && s.enabled && s.owner != null && s.owner.live))
				Send (s, "Update");
			// Coroutines of an inactive object wait here and resume once it is live again; Unity
			// stops them when the object is deactivated.
			foreach (Coroutine c in coroutines.ToArray ())
				if (Time.time >= c.resumeAt && c.owner.owner != null && c.owner.owner.live)
					Advance (c);
			// Only non-kinematic bodies move here, and they pass through every collider; Unity
			// also moves a kinematic body by its velocity and stops a dynamic one at colliders.
			foreach (Rigidbody2D body in Components<Rigidbody2D> ().Where (b => !b.isKinematic).ToList ()) {
				body.velocity += Physics2D.gravity * (body.gravityScale * Time.deltaTime);
				body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			}
			Triggers ();
			Input.heldBefore = new HashSet<KeyCode> (Input.held);
		}

		static IEnumerable<T> Components<T> ()
		{
			return objects.Where (o => o.live).SelectMany (o => o.components.OfType<T> ());
		}

		internal static IEnumerable<Collider2D> Colliders (int layerMask)
		{
			return Components<Collider2D> ().Where (c => c.enabled && (layerMask & 1 << c.owner.layer) != 0);
		}

		static void Send (Component script, string message, params object[] args)
		{
			MethodInfo method = script.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try {
				method.Invoke (script, args);
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
		}

		internal static Coroutine Run (MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add (c);
			Advance (c);
			return c;
		}

		static void Advance (Coroutine c)
		{
			if (!c.routine.MoveNext ()) {
				coroutines.Remove (c);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
		}

		// A pair of enabled colliders, one a trigger, that starts or stops overlapping is told to
		// each script on both objects.
		static void Triggers ()
		{
			List<Collider2D> all = Colliders (-1).ToList ();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)> ();
			// Any pair with a trigger counts here; Unity sends trigger messages only when at least
			// one of the two objects has a Rigidbody2D.
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].owner != all[j].owner && Physics2D.Overlap (all[i].Min, all[i].Max, all[j]))
						now.Add ((all[i], all[j]));
			foreach ((Collider2D, Collider2D) pair in now.Except (touching).ToList ())
				Tell (pair, "OnTriggerEnter2D");
			foreach ((Collider2D, Collider2D) pair in touching.Except (now).ToList ())
				Tell (pair, "OnTriggerExit2D");
			touching = now;
		}

		static void Tell ((Collider2D a, Collider2D b) pair, string message)
		{
			foreach ((Collider2D self, Collider2D other) in new[] { pair, (pair.b, pair.a) })
				if (self.owner != null && !self.owner.destroyed)
					foreach (MonoBehaviour script in self.owner.components.OfType<MonoBehaviour> ().ToList ())
						Send (script, message, other);
		}

		internal static void Destroy (Object obj)
		{
			Component component = obj as Component;
			if (component != null) {
				if (component.owner != null)
					component.owner.components.Remove (component);
				component.owner = null;
				return;
			}
			GameObject gameObject = (GameObject)obj;
			gameObject.destroyed = true;
			objects.Remove (gameObject);
			if (gameObject.transform.parent != null)
				gameObject.transform.parent.children.Remove (gameObject.transform);
			foreach (Transform child in gameObject.transform.children.ToList ())
				Destroy (child.gameObject);
		}

		// A copy of an inactive prefab, active, each component copied field by field.
		internal static GameObject Instantiate (GameObject original, Vector3 position)
		{
			// The copy is always active and gets no children here; Unity keeps the original's
			// active state and copies its whole hierarchy.
			GameObject copy = new GameObject (original.name + "(Clone)") { tag = original.tag, layer = original.layer };
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Where (c => !(c is Transform))) {
				Component made = copy.Attach ((Component)Activator.CreateInstance (c.GetType ()));
				for (Type t = c.GetType (); t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (made, f.GetValue (c));
			}
			copy.transform.position = position;
			return copy;
		}
	}
}
