// Stand-in for Unity's GameObject: a named node holding components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		// False for a prefab loaded by Resources.Load: it is outside the scene and gets no messages.
		[NonSerialized] internal bool inScene;
		[NonSerialized] Transform cachedTransform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			cachedTransform = new Transform();
			cachedTransform.gameObject = this;
			components.Add(cachedTransform);
			inScene = !Engine.buildingPrefab;
			if (inScene)
				Engine.Register(this);
		}

		public Transform transform { get { return cachedTransform; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active)
					return false;
				Transform parent = cachedTransform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no script named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in required.Types())
				{
					if (GetComponent(t) == null)
						AddComponent(t);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			components.Add(component);
			Engine.Refresh(this);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			}
			return found.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in cachedTransform.children.ToArray())
				child.gameObject.CollectInChildren(found, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour && !c.destroyed && Engine.SendTo(c, methodName, value))
						received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != parts[0] || go.transform.parent != null || !go.activeInHierarchy)
					continue;
				Transform found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			if (parts.Length == 1)
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.name == name && go.activeInHierarchy)
						return go;
				}
			}
			return null;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
