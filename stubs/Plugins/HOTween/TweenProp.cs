// Part of the HOTween stand-in: one property a tween drives, as TweenParms.Prop records it.
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	internal class TweenProp
	{
		public string name;

		/// <summary>
		/// Computes the value when set; otherwise endValue is reached.
		/// </summary>
		public ABSTweenPlugin plugin;

		public object endValue;

		/// <summary>
		/// endValue is added to the start value instead of replacing it.
		/// </summary>
		public bool isRelative;
	}
}
