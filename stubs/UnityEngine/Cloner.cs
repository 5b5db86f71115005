// Stand-in only: Unity's Instantiate. A GameObject is copied with its children and components;
// the serialized fields are copied, and references to objects inside the original point to
// their copies. The copy enters the scene and gets Awake and OnEnable where it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go != null ? go : component.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = Engine.buildingPrefab;
			Engine.buildingPrefab = true;
			GameObject clone;
			try
			{
				clone = CreateShell(source, null, map);
			}
			finally
			{
				Engine.buildingPrefab = wasBuilding;
			}
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			if (position.HasValue)
				clone.transform.localPosition = position.Value;
			if (rotation.HasValue)
				clone.transform.localRotation = rotation.Value;
			EnterScene(clone);
			Engine.Refresh(clone);
			return go != null ? (Object)clone : (Object)map[component];
		}

		static GameObject CreateShell(GameObject source, GameObject parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				CreateShell(child.gameObject, go, map);
			return go;
		}

		static void EnterScene(GameObject go)
		{
			go.inScene = true;
			Engine.Register(go);
			foreach (Transform child in go.transform.children)
				EnterScene(child.gameObject);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = to.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly)
						continue;
					// Only public fields of game types are copied; Unity also copies their private
					// fields marked SerializeField.
					if (!engineType && (!field.IsPublic || !Serializable(field.FieldType)))
						continue;
					field.SetValue(to, CloneValue(field.GetValue(from), map));
				}
			}
		}

		/// <summary>What Unity serializes: primitives, strings, enums, objects, its structs, arrays, lists and [Serializable] types.</summary>
		static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			// Nested containers such as int[][] or List<int[]> pass here, though Unity serializes
			// neither.
			if (type.IsArray)
				return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
			if (type.IsValueType && type.Namespace == "UnityEngine")
				return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(object))
				return false;
			return type.IsSerializable;
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			// A struct is kept as it is, so an object reference inside it still points into the
			// original, where Unity would point it at the copy.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CloneValue(item, map));
				return copy;
			}
			if (value.GetType().IsSerializable && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
