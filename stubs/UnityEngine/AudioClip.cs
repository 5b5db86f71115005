// Stand-in for Unity's AudioClip: a sound of a known length (read from its asset).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}
}
