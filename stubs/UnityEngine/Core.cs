// Stand-in for the Unity 4 engine (namespace UnityEngine), which can't be had here: a plain host, not
// the engine. It holds only the members the game's scripts call, plus Engine, what the start needs to
// drive it. This file: objects, components, hierarchy, messages, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>A live copy of a whole hierarchy; references inside the copy point at the copy.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a game object can be copied here: the cast throws for a component, which Unity
			// accepts and copies along with its object.
			GameObject copy = Copy((GameObject)original, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Remap(f.GetValue(c), map));
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Only OnEnable reaches the copies; Unity calls Awake first, and this stub never calls
			// Awake.
			foreach (Behaviour b in map.Values.OfType<Behaviour>().ToArray())
				if (b.enabled && b.gameObject.activeInHierarchy) Engine.Call(b, "OnEnable");
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.components.Clear();
			map[original] = copy;
			foreach (Component c in original.components)
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				k.Cloned();
				copy.components.Add(k);
				map[c] = k;
			}
			if (parent != null) copy.transform.Attach(parent);
			foreach (Transform child in original.transform.children.ToArray()) Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
			if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
			{
				var fresh = (Object[])array.Clone();
				for (int i = 0; i < fresh.Length; i++) fresh[i] = (Object)Remap(fresh[i], map);
				return fresh;
			}
			return value;
		}

		/// <summary>Destroys a game object and its children at the end of the frame, t seconds from now.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			// The cast lets only a game object be destroyed, and no OnDisable or OnDestroy is
			// sent; Unity also destroys single components and sends both messages.
			Engine.doomed.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();

		/// <summary>
		/// Only sets the flag: unlike Unity, no OnEnable or OnDisable goes to the object's scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake or OnEnable is sent for the new component, unlike Unity.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string methodName)
		{
			// A message that no script takes is dropped silently; Unity by default logs an error
			// for a missing receiver.
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName);
		}

		/// <summary>
		/// Matches the whole name only; Unity also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		/// <summary>
		/// A tag that is not defined gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public AudioSource audio => gameObject.audio;
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Camera camera => gameObject.camera;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				bool was = on;
				on = value;
				// Turning a behaviour off sends no OnDisable here, unlike Unity.
				if (value && !was && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void Cloned() { started = false; }

		public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Engine.Routine { owner = this, steps = routine }); }
	}

	public class Transform : Component
	{
		Transform par;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get => par;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				par?.children.Remove(this);
				par = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
				localScale = value == null ? s : Vector3.Scale(s, Inverse(value.lossyScale));
			}
		}

		public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);

		public Vector3 position
		{
			get => par == null ? localPosition : par.position + par.rotation * Vector3.Scale(par.lossyScale, localPosition);
			set => localPosition = par == null ? value : Vector3.Scale(Quaternion.Inverse(par.rotation) * (value - par.position), Inverse(par.lossyScale));
		}

		public Quaternion rotation
		{
			get => par == null ? localRotation : par.rotation * localRotation;
			set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}

		/// <summary>Turns about the world axes.</summary>
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

		internal void Attach(Transform p)
		{
			par = p;
			p.children.Add(this);
		}

		internal override void Cloned()
		{
			children = new List<Transform>();
			par = null;
		}

		static Vector3 Inverse(Vector3 v) => new Vector3(1f / v.x, 1f / v.y, 1f / v.z);
	}

	/// <summary>What the start needs to drive the stand-in: the scene, the frame loop, input and quitting.</summary>
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly string[] layers = new string[32];
		/// <summary>What the last OnGUI pass drew, a line an element.</summary>
		public static readonly List<string> drawn = new List<string>();
		public static bool quitting { get; private set; }
		internal static readonly List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>>();
		internal static readonly List<string> clicks = new List<string>();
		internal static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int frame;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wake;
			public int frame;
		}

		/// <summary>Loads an empty scene: a new start of the game in this process.</summary>
		public static void Reset()
		{
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			drawn.Clear();
			Array.Clear(layers);
			layers[0] = "Default";
			frame = 0;
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = 0f;
			quitting = false;
			PlayerPrefs.Reload();
			Physics.Reset();
		}

		/// <summary>Takes a hierarchy out of the scene to serve as a template for Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		/// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, OnGUI, then delayed Destroy.</summary>
		public static void Step()
		{
			// FixedUpdate runs exactly once a frame and LateUpdate is never called; Unity may run
			// FixedUpdate zero or several times a frame and calls LateUpdate after Update.
			frame++;
			Time.deltaTime = FrameTime;
			Time.time = Time.timeSinceLevelLoad = frame * FrameTime;
			MonoBehaviour[] live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour b in live)
				if (Alive(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "FixedUpdate");
			Physics.Step();
			foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (r.owner.gameObject.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.frame < frame && Due(r.wake)) Resume(r);
			GUI.fields = 0;
			drawn.Clear();
			foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "OnGUI");
			clicks.Clear();
			typed.Clear();
			foreach (KeyValuePair<GameObject, float> d in doomed.ToArray())
				if (Due(d.Value))
				{
					doomed.Remove(d);
					Remove(d.Key);
				}
			Input.mouseButton = false;
			Input.keyUp = null;
		}

		public static void Tap(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			Input.mouseButton = true;
		}

		public static void KeyUp(KeyCode key) { Input.keyUp = key; }

		public static void Click(string caption) { clicks.Add(caption); }

		public static void Type(int field, string text) { typed[field] = text; }

		/// <summary>Sends a message to every script of every active object, as the engine does.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (Component c in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray()) Call(c, message, args);
		}

		public static void Quit()
		{
			if (quitting) return;
			quitting = true;
			Broadcast("OnApplicationQuit");
		}

		static bool Due(float time) => time - Time.time < FrameTime / 2f;

		static bool Alive(MonoBehaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

		static void Remove(GameObject go)
		{
			if (go.destroyed) return;
			go.destroyed = true;
			objects.Remove(go);
			go.transform.parent?.children.Remove(go.transform);
			foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
		}

		/// <summary>Calls a script's message by name whatever its access; an exception is printed and the frame goes on.</summary>
		internal static void Call(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour)) return;
			var key = (c.GetType(), message, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length);
				methods[key] = m;
			}
			try
			{
				m?.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Resume(Routine r)
		{
			r.frame = frame;
			try
			{
				if (!r.steps.MoveNext())
				{
					routines.Remove(r);
					return;
				}
			}
			catch (Exception e)
			{
				routines.Remove(r);
				Report(e);
				return;
			}
			if (!routines.Contains(r)) routines.Add(r);
			r.wake = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}

		static void Report(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}
	}
}
