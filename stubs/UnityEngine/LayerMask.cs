// Stand-in for Unity's LayerMask: layer names get indices from 8 on, in the order first asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			int index = names.IndexOf(layerName);
			if (index < 0)
			{
				names.Add(layerName);
				index = names.Count - 1;
			}
			return index;
		}
	}
}
