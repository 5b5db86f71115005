// Stand-in for HOTween's EaseType: the easing curves a tween can use.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
	}
}
