// Stand-in for the Spine runtime's EventTriggeredArgs: the track and the event of AnimationState.Event.
using System;

namespace Spine
{
	public class EventTriggeredArgs : EventArgs
	{
		public int TrackIndex { get; private set; }

		public Event Event { get; private set; }

		public EventTriggeredArgs (int trackIndex, Event e)
		{
			TrackIndex = trackIndex;
			Event = e;
		}
	}
}
