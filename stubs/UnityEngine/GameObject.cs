// Stand-in for the engine's GameObject and the scene that holds them: activation, components and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Scene.all.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			// In this stub a root object counts as active in the hierarchy only while Scene.loaded
			// is set, unlike Unity, where a root's activeInHierarchy simply follows its
			// activeSelf.
			get { return !destroyed && active && (transform.parent == null ? Scene.loaded : transform.parent.gameObject.activeInHierarchy); }
		}
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value)
		{
			if(active == value)
				return;
			active = value;
			Scene.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach(Type needed in req.Types)
				{
					if(GetComponent(needed) == null)
						AddComponent(needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Scene.Sync(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		/// <summary>
		/// In this stub the search covers the object itself and every child whether active or not.
		/// Unity's GetComponentInChildren without arguments returns only components found on active
		/// GameObjects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if(found != null)
				return found;
			foreach(Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if(found != null)
					return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, true);
		}

		private void SendMessage(string methodName, object value, bool hasValue)
		{
			if(!activeInHierarchy)
				return;
			bool received = false;
			foreach(MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
			{
				received |= Scene.Send(mb, methodName, value, hasValue);
			}
			if(!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}
	}

	/// <summary>
	/// The loaded scene: every live GameObject in build order, and the engine's messages to them.
	/// </summary>
	internal static class Scene
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static bool loaded;
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			string key = type.FullName + ":" + name + ":" + (hasValue ? (value == null ? "null" : value.GetType().FullName) : "-");
			MethodInfo found;
			if(methods.TryGetValue(key, out found))
				return found;
			for(Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).ToArray();
				found = candidates.FirstOrDefault(m => hasValue && m.GetParameters().Length == 1
					&& (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			methods[key] = found;
			return found;
		}

		internal static void Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(target, args);
			}
			catch(TargetInvocationException e)
			{
				EngineHost.Report(e.InnerException);
			}
		}

		/// <summary>
		/// Sends a message without arguments (or with the one given) if the behaviour declares it;
		/// tells whether it did.
		/// </summary>
		internal static bool Send(MonoBehaviour mb, string message, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, arg, hasArg);
			if(m != null)
				Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
			return m != null;
		}

		/// <summary>
		/// Brings the behaviours of one object in line with its active state: Awake once, then OnEnable,
		/// or OnDisable and the end of its coroutines.
		/// </summary>
		internal static void Sync(GameObject go)
		{
			foreach(MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				bool on = go.activeInHierarchy && !mb.destroyed;
				if(on && !mb.awoken)
				{
					mb.awoken = true;
					Send(mb, "Awake");
					on = go.activeInHierarchy && !mb.destroyed;
				}
				if(on && mb.enabled && !mb.enabledState)
				{
					mb.enabledState = true;
					Send(mb, "OnEnable");
				}
				else if((!on || !mb.enabled) && mb.enabledState)
				{
					mb.enabledState = false;
					Send(mb, "OnDisable");
				}
				if(!on)
					mb.StopAllCoroutines();
			}
		}

		internal static void SyncTree(GameObject go)
		{
			Sync(go);
			foreach(Transform child in go.transform.children.ToList())
				SyncTree(child.gameObject);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if(go.destroyed)
				return;
			go.transform.Detach();
			MarkDestroyed(go);
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			all.Remove(go);
			Sync(go);
			foreach(Component c in go.components)
			{
				c.destroyed = true;
				if(c is MonoBehaviour && ((MonoBehaviour)c).awoken)
					Send((MonoBehaviour)c, "OnDestroy");
			}
			foreach(Transform child in go.transform.children.ToList())
				MarkDestroyed(child.gameObject);
		}

		internal static void DestroyComponent(Component c)
		{
			GameObject go = c.gameObject;
			go.components.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null)
			{
				if(mb.enabledState)
				{
					mb.enabledState = false;
					Send(mb, "OnDisable");
				}
				mb.StopAllCoroutines();
				if(mb.awoken)
					Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}
