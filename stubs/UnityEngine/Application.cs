// Stand-in for Unity's Application.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The folder named by PERSISTENT_DATA_PATH (read on each use), else a folder in the temp directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(dataPath))
					dataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		public static bool isPlaying { get { return true; } }
	}
}
