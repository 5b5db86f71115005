// Stand-in for Unity's Application.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else a folder in the temp directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath))
						dataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static bool isPlaying { get { return true; } }
	}
}
