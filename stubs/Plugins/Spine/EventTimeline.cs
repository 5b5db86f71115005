// Stand-in for the Spine runtime's EventTimeline: fires the events keyed after lastTime up to time.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public class EventTimeline : Timeline
	{
		/// <summary>
		/// The time of each frame, in increasing order.
		/// </summary>
		public float[] frames = new float[0];

		public Event[] events = new Event[0];

		public EventTimeline ()
		{
		}

		public EventTimeline (int frameCount)
		{
			frames = new float[frameCount];
			events = new Event[frameCount];
		}

		public void SetFrame (int frameIndex, float time, Event e)
		{
			frames[frameIndex] = time;
			events[frameIndex] = e;
		}

		/// <summary>
		/// A looping animation that wrapped (lastTime after time) fires the keys after lastTime to
		/// the end, then those from the start up to time.
		/// </summary>
		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			if (firedEvents == null || frames.Length == 0) return;

			if (lastTime > time)
			{
				Fire(lastTime, float.MaxValue, firedEvents);
				lastTime = -1;
			}
			Fire(lastTime, time, firedEvents);
		}

		void Fire (float after, float upTo, List<Event> firedEvents)
		{
			for (int i = 0; i < frames.Length; i++)
			{
				if (frames[i] > after && frames[i] <= upTo) firedEvents.Add(events[i]);
			}
		}
	}
}
