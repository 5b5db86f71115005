// Stand-in for HOTween's Tweener: one running tween of a target's properties.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		object target;

		float duration;

		TweenParms parms;

		float elapsed;

		bool started;

		object[] startValues;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = (parms == null) ? new TweenParms() : parms;
		}

		public bool isComplete { get; private set; }

		internal object Target
		{
			get { return target; }
		}

		/// <summary>
		/// True when the target is a destroyed engine object.
		/// </summary>
		internal bool TargetDestroyed
		{
			get
			{
				UnityEngine.Object engineObject = target as UnityEngine.Object;
				return (object)engineObject != null && engineObject == null;
			}
		}

		/// <summary>
		/// Moves the tween on by dt seconds and applies its properties; the start values are read
		/// on the first step. Returns true once it has reached its end.
		/// </summary>
		internal bool Advance(float dt)
		{
			if (!started)
			{
				started = true;
				startValues = new object[parms.props.Count];
				for (int i = 0; i < startValues.Length; ++i)
				{
					startValues[i] = GetValue(parms.props[i].name);
				}
			}

			elapsed += dt;
			float t = (duration > 0f) ? Mathf.Clamp01(elapsed / duration) : 1f;
			float eased = Ease(parms.easeType, t);

			for (int i = 0; i < startValues.Length; ++i)
			{
				TweenProp prop = parms.props[i];
				object value = (prop.plugin != null) ? prop.plugin.Evaluate(startValues[i], eased) : Interpolate(startValues[i], prop, eased);
				SetValue(prop.name, value);
			}

			if (t >= 1f) isComplete = true;
			return isComplete;
		}

		/// <summary>
		/// Sends the OnComplete message, if any, to a living receiver.
		/// </summary>
		internal void SendComplete()
		{
			GameObject receiver = parms.onCompleteTarget;
			if (receiver != null && !string.IsNullOrEmpty(parms.onCompleteMethod))
			{
				receiver.SendMessage(parms.onCompleteMethod, parms.onCompleteValue, parms.onCompleteOptions);
			}
		}

		static float Ease(EaseType easeType, float t)
		{
			switch (easeType)
			{
			case EaseType.EaseInSine:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.EaseOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.EaseInOutSine:
				return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
			default:
				return t;
			}
		}

		/// <summary>
		/// float, Vector3 and Quaternion properties; a Quaternion turns through the Euler angles of a
		/// Vector3 end value, so a relative (0, 0, 720) spins twice round z.
		/// </summary>
		static object Interpolate(object start, TweenProp prop, float t)
		{
			object end = prop.endValue;

			if (start is float && end is float)
			{
				float from = (float)start;
				float change = prop.isRelative ? (float)end : (float)end - from;
				return from + change * t;
			}
			if (start is Vector3 && end is Vector3)
			{
				Vector3 from = (Vector3)start;
				Vector3 change = prop.isRelative ? (Vector3)end : (Vector3)end - from;
				return from + change * t;
			}
			if (start is Quaternion && end is Vector3)
			{
				Quaternion from = (Quaternion)start;
				Vector3 change = prop.isRelative ? (Vector3)end : (Vector3)end - from.eulerAngles;
				return from * Quaternion.Euler(change * t);
			}
			throw new ArgumentException("HOTween: cannot tween " + prop.name + " to " + end);
		}

		object GetValue(string name)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (property != null) return property.GetValue(target, null);
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
			if (field != null) return field.GetValue(target);
			throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property " + name);
		}

		void SetValue(string name, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (property != null)
			{
				property.SetValue(target, value, null);
				return;
			}
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
			if (field != null) field.SetValue(target, value);
		}
	}
}
