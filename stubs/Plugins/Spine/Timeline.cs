// Stand-in for the Spine runtime's Timeline: the base of the seven timeline kinds Spine.Animation serializes.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public abstract class Timeline
	{
		/// <summary>
		/// Poses the skeleton at time, weighted by alpha, and adds the events keyed after lastTime
		/// up to time to events (which may be null).
		/// </summary>
		public virtual void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
		}

		/// <summary>
		/// Called once after the timeline has been loaded, from Animation.PostLoad.
		/// </summary>
		public virtual void PostLoad ()
		{
		}

		/// <summary>
		/// For frames of one time each: the index of the last frame at or before time, -1 before the
		/// first.
		/// </summary>
		protected static int KeyFrame (float[] frames, float time)
		{
			if (frames.Length == 0 || time < frames[0]) return -1;
			if (time >= frames[frames.Length - 1]) return frames.Length - 1;
			return Animation.BinarySearch(frames, time, 1) - 1;
		}

		/// <summary>
		/// For frames of step floats starting with their time, with time inside the keyed range:
		/// returns the index of the frame after time, and how far time is from the frame before it
		/// (0 at that frame, 1 at the next). Times 0, 1, 2 with step 2 and time 1.5 give 4 and 0.5.
		/// </summary>
		protected static int FindFrame (float[] frames, float time, int step, out float percent)
		{
			int frameIndex = Animation.BinarySearch(frames, time, step);
			float previousTime = frames[frameIndex - step];
			float frameTime = frames[frameIndex];
			float span = frameTime - previousTime;
			percent = span > 0 ? (time - previousTime) / span : 1;
			if (percent < 0) percent = 0;
			else if (percent > 1) percent = 1;
			return frameIndex;
		}
	}
}
