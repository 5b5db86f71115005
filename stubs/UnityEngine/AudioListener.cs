// Stand-in for Unity's AudioListener: marks the object that hears.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
	}
}
