// Stand-in for HOTween's TweenParms: the chained settings of a tween, only the members the game calls.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal List<TweenProp> props = new List<TweenProp>();

		internal EaseType easeType = EaseType.EaseOutSine;

		internal GameObject onCompleteTarget;

		internal string onCompleteMethod;

		internal object onCompleteValue;

		internal SendMessageOptions onCompleteOptions;

		/// <summary>
		/// Drives the named property or field with a plug-in.
		/// </summary>
		public TweenParms Prop(string propName, ABSTweenPlugin plugin)
		{
			TweenProp prop = new TweenProp();
			prop.name = propName;
			prop.plugin = plugin;
			props.Add(prop);
			return this;
		}

		/// <summary>
		/// Drives the named property or field to endValue, or by endValue when isRelative. A
		/// Quaternion property takes a Vector3 of Euler angles.
		/// </summary>
		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			TweenProp prop = new TweenProp();
			prop.name = propName;
			prop.endValue = endValue;
			prop.isRelative = isRelative;
			props.Add(prop);
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		/// <summary>
		/// When the tween ends, method is sent to target with value.
		/// </summary>
		public TweenParms OnComplete(GameObject target, string method, object value, SendMessageOptions options)
		{
			onCompleteTarget = target;
			onCompleteMethod = method;
			onCompleteValue = value;
			onCompleteOptions = options;
			return this;
		}
	}
}
