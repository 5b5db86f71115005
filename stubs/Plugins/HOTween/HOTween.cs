// Stand-in for HOTween's HOTween: starts and kills tweens, and as a hidden component advances them once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween updater;

		static List<Tweener> tweens = new List<Tweener>();

		/// <summary>
		/// Tweens target's properties over duration seconds of game time, as parms says.
		/// </summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			EnsureUpdater();
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		/// <summary>
		/// Stops every tween of target where it is, without its OnComplete. Returns how many.
		/// </summary>
		public static int Kill(object target)
		{
			int killed = 0;
			for (int i = tweens.Count - 1; i >= 0; --i)
			{
				if (ReferenceEquals(tweens[i].Target, target))
				{
					tweens.RemoveAt(i);
					++killed;
				}
			}
			return killed;
		}

		static void EnsureUpdater()
		{
			if (updater != null) return;

			// A new updater means the old one went with its scene: its tweens went too.
			tweens.Clear();
			GameObject go = new GameObject("HOTween");
			go.hideFlags = HideFlags.HideInHierarchy;
			DontDestroyOnLoad(go);
			updater = go.AddComponent<HOTween>();
		}

		void Update()
		{
			if (updater != this) return;

			Tweener[] running = tweens.ToArray();
			for (int i = 0; i < running.Length; ++i)
			{
				Tweener tweener = running[i];
				// Killed by an earlier tween's OnComplete this frame.
				if (!tweens.Contains(tweener)) continue;

				if (tweener.TargetDestroyed)
				{
					tweens.Remove(tweener);
					continue;
				}

				if (tweener.Advance(Time.deltaTime))
				{
					tweens.Remove(tweener);
					tweener.SendComplete();
				}
			}
		}

		void OnDestroy()
		{
			if (updater == this)
			{
				updater = null;
				tweens.Clear();
			}
		}
	}
}
