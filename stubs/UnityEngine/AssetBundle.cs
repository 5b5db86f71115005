// Stand-in for Unity's AssetBundle: made from a bundle's bytes, here the UTF-8 text of one JSON
// asset (see JsonLoader; nested assets inline), which is the bundle's main asset.
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.mainAsset = JsonLoader.Parse(Encoding.UTF8.GetString(binary), string.Empty);
			return bundle;
		}
	}
}
