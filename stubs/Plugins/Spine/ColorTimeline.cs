// Stand-in for the Spine runtime's ColorTimeline: keys a slot's colour, interpolated linearly.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Blends the slot's colour toward the keyed colour, weighted by alpha; unlike Spine's runtime,
	/// where ColorTimeline extends CurveTimeline, this stub keeps no per-frame easing curves.
	/// </summary>
	[Serializable]
	public class ColorTimeline : Timeline
	{
		public int slotIndex;

		/// <summary>
		/// time, r, g, b, a for each frame.
		/// </summary>
		public float[] frames = new float[0];

		public ColorTimeline ()
		{
		}

		public ColorTimeline (int frameCount)
		{
			frames = new float[frameCount * 5];
		}

		public void SetFrame (int frameIndex, float time, float r, float g, float b, float a)
		{
			frameIndex *= 5;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = r;
			frames[frameIndex + 2] = g;
			frames[frameIndex + 3] = b;
			frames[frameIndex + 4] = a;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			if (frames.Length == 0 || time < frames[0]) return;

			float r, g, b, a;
			if (time >= frames[frames.Length - 5])
			{
				int last = frames.Length - 5;
				r = frames[last + 1];
				g = frames[last + 2];
				b = frames[last + 3];
				a = frames[last + 4];
			}
			else
			{
				float percent;
				int frameIndex = FindFrame(frames, time, 5, out percent);
				int previous = frameIndex - 5;
				r = frames[previous + 1] + (frames[frameIndex + 1] - frames[previous + 1]) * percent;
				g = frames[previous + 2] + (frames[frameIndex + 2] - frames[previous + 2]) * percent;
				b = frames[previous + 3] + (frames[frameIndex + 3] - frames[previous + 3]) * percent;
				a = frames[previous + 4] + (frames[frameIndex + 4] - frames[previous + 4]) * percent;
			}

			Slot slot = skeleton.Slots[slotIndex];
			slot.R += (r - slot.R) * alpha;
			slot.G += (g - slot.G) * alpha;
			slot.B += (b - slot.B) * alpha;
			slot.A += (a - slot.A) * alpha;
		}
	}
}
