// Stand-in for the Unity engine (UnityEngine), which cannot run here. It holds the objects,
// components and life cycle that the game's scripts use: Awake and OnEnable when an object first
// becomes active in the hierarchy, OnEnable/OnDisable as objects and components are switched, and
// a frame that the host runs with EngineHost.RunFrame. Messages are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		/// <summary>
		/// The first component of type T on an object that is active in the hierarchy.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in GameObject.scene.ToArray())
			{
				var found = go.activeInHierarchy ? go.GetComponent<T>() : null;
				if (found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Only a GameObject is destroyed here. A component passed in stays attached, unlike Unity,
		/// which removes it. No OnDestroy message is sent either, though Unity sends one.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject go)
			{
				go.Destroy();
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public int layer;

		/// <summary>
		/// A Transform type among the given types becomes the object's transform, as in Unity.
		/// </summary>
		public GameObject(string name = "GameObject", params Type[] types)
		{
			this.name = name;
			scene.Add(this);
			transform = (Transform)Attach(types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
			foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
			{
				AddComponent(type);
			}
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf != value)
			{
				activeSelf = value;
				Refresh();
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds what [RequireComponent] asks for first; wakes the component when the object is active.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var required in require.types.Where(t => components.All(c => !t.IsInstanceOfType(c))))
				{
					AddComponent(required);
				}
			}
			var component = Attach(type);
			(component as Behaviour)?.Refresh();
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		private Component Attach(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal void Refresh()
		{
			foreach (var behaviour in components.OfType<Behaviour>().ToArray())
			{
				behaviour.Refresh();
			}
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.Refresh();
			}
		}

		internal void Collect<T>(List<T> found, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (var child in transform.children)
				{
					child.gameObject.Collect(found, includeInactive);
				}
			}
		}

		internal void Destroy()
		{
			SetActive(false);
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.Destroy();
			}
			transform.parent?.children.Remove(transform);
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			scene.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			gameObject.Collect(found, includeInactive);
			return found.ToArray();
		}

		/// <summary>
		/// Calls the named method, private ones included, on every component of this object.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			// A method name that no component has is skipped silently, unlike Unity's SendMessage,
			// which by default logs an error when nothing receives the message.
			foreach (var component in gameObject.components.ToArray())
			{
				component.Call(methodName, value);
			}
		}

		internal void Call(string methodName, params object[] args)
		{
			for (var type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
				if (method != null)
				{
					method.Invoke(this, args);
					return;
				}
			}
		}
	}

	public class Behaviour : Component
	{
		private bool mEnabled = true;
		private bool awoken;

		public bool enabled
		{
			get => mEnabled;
			set
			{
				mEnabled = value;
				Refresh();
			}
		}

		/// <summary>
		/// True between OnEnable and OnDisable.
		/// </summary>
		public bool isActiveAndEnabled { get; private set; }

		internal void Refresh()
		{
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Call("Awake");
			}
			bool live = awoken && mEnabled && gameObject.activeInHierarchy;
			if (live != isActiveAndEnabled)
			{
				isActiveAndEnabled = live;
				Call(live ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		private readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine to its first yield at once, then a step each frame.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			if (!coroutine.Step(0))
			{
				coroutines.Remove(coroutine);
			}
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			coroutines.Clear();
		}

		internal void StepCoroutines(float deltaTime)
		{
			foreach (var coroutine in coroutines.ToArray())
			{
				if (coroutines.Contains(coroutine) && !coroutine.Step(deltaTime))
				{
					coroutines.Remove(coroutine);
				}
			}
		}
	}

	public sealed class Coroutine
	{
		private readonly IEnumerator routine;
		private float wait;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		/// <summary>
		/// Moves the routine on once its wait is over; false when it has ended.
		/// </summary>
		internal bool Step(float deltaTime)
		{
			wait -= deltaTime;
			if (wait > 0)
			{
				return true;
			}
			if (!routine.MoveNext())
			{
				return false;
			}
			// Only WaitForSeconds delays the routine. Any other yielded value, including a nested
			// Coroutine or IEnumerator, waits just one frame, unlike Unity, which waits for a
			// yielded coroutine to finish.
			wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
			return true;
		}
	}

	/// <summary>
	/// The stand-in's own entry, not a Unity member: the host runs one frame with it.
	/// </summary>
	public static class EngineHost
	{
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Send("Update");
			// Only live behaviours step their coroutines. Disabling a component therefore pauses
			// them, where Unity keeps them running. Deactivating the object also only pauses them,
			// where Unity stops them.
			foreach (var behaviour in Live().OfType<MonoBehaviour>())
			{
				behaviour.StepCoroutines(deltaTime);
			}
			Send("LateUpdate");
			Send("OnGUI");
		}

		private static void Send(string message)
		{
			foreach (var behaviour in Live().Where(b => b.isActiveAndEnabled))
			{
				behaviour.Call(message);
			}
		}

		private static List<Behaviour> Live()
		{
			return GameObject.scene.SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.isActiveAndEnabled).ToList();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		/// <summary>
		/// Position and rotation are plain values with no link to the parent, so moving a parent
		/// leaves its children where they are, unlike Unity.
		/// </summary>
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			gameObject.Refresh();
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Camera : Behaviour
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("audio: " + clip.name);
		}
	}

	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			return ints.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type[] types;

		public RequireComponent(params Type[] types)
		{
			this.types = types;
		}
	}
}
