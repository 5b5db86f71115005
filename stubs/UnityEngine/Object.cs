// Stand-in for Unity's Object: identity, names, a destroyed object compares equal to null,
// Instantiate, Destroy at the end of the frame, and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		[NonSerialized] internal int instanceId = ++lastInstanceId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = string.Empty;
		[NonSerialized] public HideFlags hideFlags;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return this == (other as Object); }
		public override int GetHashCode() { return instanceId; }
		/// <summary>
		/// The type appears by its short name here, as in "Cube (GameObject)", where Unity writes
		/// the full name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				Engine.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// There is one scene only, so every object outlives it already.
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy)
					found.AddRange(go.GetComponents(type));
			}
			return found.ToArray();
		}
	}
}
