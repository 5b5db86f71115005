// Stand-in for Unity's AudioLowPassFilter: on or off; nothing is heard here.
namespace UnityEngine
{
	public sealed class AudioLowPassFilter : Behaviour
	{
	}
}
