// Stand-in for Unity's Resources: reads the Resources folder beside the game assembly.
// path.txt or path.bytes is a TextAsset; path.json is an asset or a prefab (see JsonLoader).
// Paths are matched without regard to case, as Unity does. A loaded object is cached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, List<string>> index;
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			List<string> files;
			if (!Index().TryGetValue(Key(path), out files))
				return null;
			foreach (string file in files)
			{
				Object asset = LoadFile(file);
				if (type.IsInstanceOfType(asset))
					return asset;
				GameObject prefab = asset as GameObject;
				if (prefab != null && typeof(Component).IsAssignableFrom(type))
				{
					Component component = prefab.GetComponent(type);
					if (component != null)
						return component;
				}
			}
			return null;
		}

		static Object LoadFile(string file)
		{
			Object asset;
			if (loaded.TryGetValue(file, out asset))
				return asset;
			string assetName = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				asset = JsonLoader.Read(file, assetName);
			}
			else
			{
				// Every file but .json becomes a TextAsset, so an image loads as bytes and not as
				// the Texture2D Unity would give.
				TextAsset text = new TextAsset();
				text.data = File.ReadAllBytes(file);
				asset = text;
			}
			asset.name = assetName;
			loaded[file] = asset;
			return asset;
		}

		static string Key(string path)
		{
			return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
		}

		static Dictionary<string, List<string>> Index()
		{
			if (index != null)
				return index;
			index = new Dictionary<string, List<string>>();
			if (!Directory.Exists(Root))
				return index;
			foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
			{
				string relative = Path.GetRelativePath(Root, file);
				string key = Key(Path.Combine(Path.GetDirectoryName(relative), Path.GetFileNameWithoutExtension(relative)));
				List<string> files;
				if (!index.TryGetValue(key, out files))
					index[key] = files = new List<string>();
				files.Add(file);
			}
			return index;
		}

		internal static void Forget()
		{
			loaded.Clear();
			index = null;
		}
	}
}
