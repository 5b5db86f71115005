// Stand-in only: the engine's frame loop, which Unity hides. The host and the tests drive it:
// Engine.Step runs one frame, Engine.Reset starts afresh. It keeps the scene, sends the
// lifecycle messages by reflection, runs coroutines and destroys objects at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static bool buildingPrefab;

		static List<GameObject> scene = new List<GameObject>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string, bool), (MethodInfo, bool)> messages = new Dictionary<(Type, string, bool), (MethodInfo, bool)>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>Runs one frame: Start, Update, the engine's own components, coroutines, LateUpdate, destruction.</summary>
		public static void Step(float dt = 1f / 60f)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();

			List<Component> live = new List<Component>();
			List<Component> ticking = new List<Component>();
			foreach (GameObject go in scene.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
						live.Add(c);
					else
						ticking.Add(c);
				}
			}

			foreach (Component c in live)
			{
				if (!c.started && IsLive(c))
				{
					c.started = true;
					SendTo(c, "Start", null);
				}
			}
			foreach (Component c in live)
			{
				if (c.started && IsLive(c))
					SendTo(c, "Update", null);
			}
			foreach (Component c in ticking)
			{
				if (IsLive(c))
					c.EngineTick(dt);
			}
			StepCoroutines();
			foreach (Component c in live)
			{
				if (c.started && IsLive(c))
					SendTo(c, "LateUpdate", null);
			}

			foreach (Object o in pendingDestroy.ToArray())
				DestroyNow(o);
			pendingDestroy.Clear();
			Input.EndFrame();
		}

		/// <summary>Forgets every object, loaded resource, coroutine, the time and the input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene)
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			scene.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			Resources.Forget();
			Camera.Forget();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
		}

		/// <summary>Stand-in only: the application goes to the background (true) or comes back (false); live scripts get OnApplicationPause.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (GameObject go in scene.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour && IsLive(c))
						SendTo(c, "OnApplicationPause", paused);
				}
			}
		}

		static bool IsLive(Component c)
		{
			if (c.destroyed || c.owner == null || !c.owner.activeInHierarchy)
				return false;
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		internal static GameObject[] SceneObjects()
		{
			return scene.ToArray();
		}

		internal static void Register(GameObject go)
		{
			scene.Add(go);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable to what the object's state now calls for.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go == null || go.destroyed || !go.inScene)
				return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed)
					continue;
				if (!c.awoken && go.activeInHierarchy)
				{
					c.awoken = true;
					c.EngineAwake();
					if (c is MonoBehaviour)
						SendTo(c, "Awake", null);
				}
				Behaviour b = c as Behaviour;
				if (b != null)
				{
					bool wanted = !c.destroyed && b.enabled && go.activeInHierarchy;
					if (wanted && !c.enableSent)
					{
						c.enableSent = true;
						if (c is MonoBehaviour)
							SendTo(c, "OnEnable", null);
					}
					else if (!wanted && c.enableSent)
					{
						c.enableSent = false;
						if (c is MonoBehaviour)
							SendTo(c, "OnDisable", null);
					}
				}
				if (!go.activeInHierarchy && c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void QueueDestroy(Object o)
		{
			if (!pendingDestroy.Contains(o))
				pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				scene.Remove(go);
			}
			else if (component != null && !(component is Transform))
			{
				DestroyComponent(component);
				component.owner.components.Remove(component);
			}
			else if (component == null)
			{
				o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.enableSent)
			{
				c.enableSent = false;
				if (c is MonoBehaviour)
					SendTo(c, "OnDisable", null);
			}
			if (c.awoken && c is MonoBehaviour)
				SendTo(c, "OnDestroy", null);
			c.EngineDestroy();
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == owner)
					co.finished = true;
			}
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished)
					continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					co.finished = true;
				else if (co.Ready())
					co.Advance();
			}
			coroutines.RemoveAll(co => co.finished);
		}

		/// <summary>Calls the named message method of a script, at any visibility, inherited ones included.</summary>
		internal static bool SendTo(Component c, string message, object value)
		{
			(MethodInfo method, bool takesValue) = FindMessage(c.GetType(), message, value != null);
			if (method == null)
				return false;
			object[] args = takesValue ? new object[] { value } : null;
			try
			{
				method.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>
		/// Looked up once per script type: at the most derived type declaring the message, the
		/// overload taking a value when a value is sent (else one without), or the first there is.
		/// </summary>
		static (MethodInfo, bool) FindMessage(Type type, string message, bool withValue)
		{
			(Type, string, bool) key = (type, message, withValue);
			(MethodInfo, bool) found;
			if (messages.TryGetValue(key, out found))
				return found;
			MethodInfo chosen = null;
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && chosen == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethod
						&& (chosen == null || withValue == (m.GetParameters().Length == 1)))
						chosen = m;
				}
			}
			found = (chosen, chosen != null && chosen.GetParameters().Length == 1);
			messages[key] = found;
			return found;
		}

		/// <summary>A type of any loaded assembly by its name, for AddComponent(string) and the data files.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			List<Assembly> ours = new List<Assembly>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly == typeof(Engine).Assembly)
					ours.Add(assembly);
				else
				{
					foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
					{
						if (reference.Name == "UnityEngine")
							ours.Add(assembly);
					}
				}
			}
			foreach (Assembly assembly in ours)
			{
				found = assembly.GetType(name, false) ?? assembly.GetType("UnityEngine." + name, false);
				if (found != null)
					break;
			}
			for (int i = 0; found == null && i < ours.Count; i++)
			{
				foreach (Type candidate in SafeTypes(ours[i]))
				{
					if (candidate.Name == name)
					{
						found = candidate;
						break;
					}
				}
			}
			types[name] = found;
			return found;
		}

		static Type[] SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException)
			{
				return new Type[0];
			}
		}
	}
}
