// Stand-in for HOTween's ABSTweenPlugin: the base of a plug-in that computes a property's value along a tween.
namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		/// <summary>
		/// The property's value at the eased factor t (0 at the start, 1 at the end), given its
		/// value when the tween started.
		/// </summary>
		internal abstract object Evaluate(object startValue, float t);
	}
}
