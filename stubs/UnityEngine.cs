// Stand-in for the Unity engine, not Unity: only the members that the game's scripts call, a plain frame
// loop, box physics, and the console as screen and speakers, so that the scripts run without the engine.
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
		internal bool destroyed;

		public static implicit operator bool (Object o)
		{
			return o != null && !(o is Component c ? c.gameObject : o).destroyed;
		}

		public static void Destroy (Object o)
		{
			// The argument is cast to GameObject, so passing a component throws here, whereas
			// Unity destroys just that component.
			Engine.doomed.Add ((GameObject) o);
		}

		public static Object FindObjectOfType (Type type)
		{
			return Engine.Live<Component> ().FirstOrDefault (type.IsInstanceOfType);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object> ();
			var clone = Clone ((GameObject) original, null, map);
			foreach (var c in map.Values.OfType<Component> ())
				for (var t = c.GetType (); t != typeof (Object); t = t.BaseType)
					foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object o && map.TryGetValue (o, out var copy))
							f.SetValue (c, copy);
			// The clone is always made active here, unlike Unity, where it keeps the original's
			// active state.
			clone.active = true;
			clone.transform.position = position;
			return clone;
		}

		static GameObject Clone (GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var c = new GameObject (g.name, parent, g.transform is RectTransform) { tag = g.tag, active = g.active };
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localScale = g.transform.localScale;
			map [g] = c;
			map [g.transform] = c.transform;
			foreach (var k in g.components) {
				var copy = (Component) k.MemberwiseClone ();
				map [k] = copy;
				c.components.Add (copy);
			}
			foreach (var child in g.transform.children)
				Clone (child.gameObject, c.transform, map);
			return c;
		}
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform;
		internal bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name, Transform parent = null, bool ui = false)
		{
			this.name = name;
			transform = ui ? new RectTransform () : new Transform ();
			transform.gameObject = this;
			transform.SetParent (parent);
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Turning an object on sends no OnEnable here, unlike Unity; OnEnable is sent only from
		/// AddComponent, and only on an active object.
		/// </summary>
		public void SetActive (bool value)
		{
			if (active != value)
				Console.WriteLine ((value ? "show " : "hide ") + name);
			active = value;
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this };
			components.Add (c);
			if (activeInHierarchy)
				Engine.Send (c, "OnEnable");
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			if (!activeInHierarchy)
				return null;
			return GetComponent<T> () ?? transform.children.Select (t => t.gameObject.GetComponentInChildren<T> ()).FirstOrDefault (c => c != null);
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return Engine.objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public bool CompareTag (string tag)
		{
			return gameObject.tag == tag;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool startDone;

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Resume (routine);
		}
	}

	public class Transform : Component
	{
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position {
			// World position is the sum of the parents' local positions, ignoring scale and
			// rotation, unlike Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>
		/// Always world up here, whatever the rotation, unlike Unity.
		/// </summary>
		public Vector3 up { get { return new Vector3 (0, 1, 0); } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform newParent)
		{
			var world = position;
			parent?.children.Remove (this);
			parent = newParent;
			parent?.children.Add (this);
			position = world;
		}

		public void Translate (Vector3 translation)
		{
			position = position + translation;
		}

		public void Translate (float x, float y, float z)
		{
			Translate (new Vector3 (x, y, z));
		}

		public void Rotate (Vector3 eulers)
		{
			eulerAngles = eulerAngles + eulers;
		}
	}

	public class RectTransform : Transform { }

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public static float Distance (Vector3 a, Vector3 b)
		{
			var d = a - b;
			return MathF.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Input
	{
		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && Engine.click;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) { return random.Next (min, max); }
		public static float Range (float min, float max) { return min + (float) random.NextDouble () * (max - min); }
	}

	public static class Application
	{
		public static void OpenURL (string url)
		{
			Console.WriteLine ("open " + url);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class HideInInspector : Attribute { }

	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored here, so no required component is ever added, unlike Unity.
		/// </summary>
		public RequireComponent (Type type) { }
	}

	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
		internal HashSet<Collider2D> contacts = new HashSet<Collider2D> ();

		public void AddForce (Vector2 force, ForceMode2D mode)
		{
			velocity.x += force.x;
			velocity.y += force.y;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2 (1, 1);
	}

	public class Collision2D
	{
		public Collider2D collider;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void Play () { Console.WriteLine ("sound " + gameObject.name); }
		public void PlayOneShot (AudioClip clip) { Console.WriteLine ("sound " + clip.name); }
	}

	public class Animator : Behaviour
	{
		public void SetTrigger (string name) { Console.WriteLine ("animate " + name); }
	}

	public class Camera : Behaviour
	{
		public float depth;
	}

	public class Material
	{
		public Vector2 mainTextureOffset;
	}

	public class MeshRenderer : Component
	{
		public Material material = new Material ();
	}

	public class SpriteRenderer : Component
	{
		public bool isVisible {
			// Visible here means inside a fixed box, |x| <= 9 and |y| <= 5, not inside any
			// camera's view as in Unity.
			get { var p = transform.position; return Math.Abs (p.x) <= 9 && Math.Abs (p.y) <= 5; }
		}
	}

	// What Unity itself does between the scripts: the frames, the coroutines, the physics and the destroying.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		static List<(float wake, IEnumerator routine)> waiting = new List<(float, IEnumerator)> ();
		static float time;
		internal static bool click;

		public static void Clear ()
		{
			objects.Clear ();
			doomed.Clear ();
			waiting.Clear ();
		}

		public static void Frame (float deltaTime, bool click)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			Engine.click = click;
			var live = Live<MonoBehaviour> ().Where (b => b.enabled).ToList ();
			foreach (var b in live.Where (b => !b.startDone)) {
				b.startDone = true;
				Send (b, "Start");
			}
			var due = waiting.Where (w => w.wake <= time).ToList ();
			waiting.RemoveAll (due.Contains);
			foreach (var w in due)
				Resume (w.routine);
			Step (deltaTime);
			foreach (var b in live.Where (b => b.enabled && b.gameObject.activeInHierarchy))
				Send (b, "Update");
			foreach (var g in doomed) {
				g.transform.SetParent (null);
				Remove (g);
			}
			doomed.Clear ();
		}

		internal static IEnumerable<T> Live<T> ()
		{
			return objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ();
		}

		internal static void Send (Component c, string message, params object [] args)
		{
			c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (c, args);
		}

		internal static void Resume (IEnumerator routine)
		{
			if (routine.MoveNext ())
				waiting.Add ((time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
		}

		static void Remove (GameObject g)
		{
			g.destroyed = true;
			objects.Remove (g);
			foreach (var child in g.transform.children)
				Remove (child.gameObject);
		}

		static void Step (float dt)
		{
			var colliders = Live<Collider2D> ().ToList ();
			foreach (var body in Live<Rigidbody2D> ().Where (b => !b.isKinematic).ToList ()) {
				var box = body.GetComponent<Collider2D> ();
				var t = body.transform;
				body.velocity.y -= 9.81f * dt;
				t.position = t.position + new Vector3 (body.velocity.x * dt, body.velocity.y * dt, 0);
				var touching = new HashSet<Collider2D> ();
				foreach (var other in colliders.Where (c => box != null && c != box)) {
					var d = t.position - other.transform.position;
					float ox = (box.size.x + other.size.x) / 2 - Math.Abs (d.x), oy = (box.size.y + other.size.y) / 2 - Math.Abs (d.y);
					if (ox <= 0 || oy <= 0)
						continue;
					touching.Add (other);
					if (ox < oy) {
						t.position = t.position + new Vector3 (Math.Sign (d.x) * ox, 0, 0);
						if (body.velocity.x * d.x < 0)
							body.velocity.x = 0;
					} else {
						t.position = t.position + new Vector3 (0, Math.Sign (d.y) * oy, 0);
						if (body.velocity.y * d.y < 0)
							body.velocity.y = 0;
					}
				}
				foreach (var c in touching.Except (body.contacts))
					Tell (body, "OnCollisionEnter2D", c);
				foreach (var c in body.contacts.Except (touching))
					Tell (body, "OnCollisionExit2D", c);
				body.contacts = touching;
			}
		}

		static void Tell (Rigidbody2D body, string message, Collider2D other)
		{
			foreach (var b in body.gameObject.components.OfType<MonoBehaviour> ())
				Send (b, message, new Collision2D { collider = other });
		}
	}
}
