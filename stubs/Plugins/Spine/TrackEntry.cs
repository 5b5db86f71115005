// Stand-in for the Spine runtime's TrackEntry: one animation playing, or queued, on a track.
using System;

namespace Spine
{
	public class TrackEntry
	{
		public Animation Animation { get; private set; }

		/// <summary>
		/// Whether the animation repeats; it may be changed while it plays.
		/// </summary>
		public bool loop;

		/// <summary>
		/// Seconds played; it keeps growing past the end, looping or not.
		/// </summary>
		public float Time;

		/// <summary>
		/// The time at the last Apply, -1 before the first.
		/// </summary>
		public float LastTime = -1;

		/// <summary>
		/// For a queued entry: how long the entry before it plays before this one starts.
		/// </summary>
		public float Delay;

		/// <summary>
		/// Multiplies the time steps of this entry.
		/// </summary>
		public float TimeScale = 1;

		/// <summary>
		/// The entry queued after this one, or null.
		/// </summary>
		internal TrackEntry next;

		/// <summary>
		/// Start of the cycle running while the entry loops. When loop is turned off, that cycle is
		/// played out: at time 3.4 of a 1 s clip the entry ends at 4.
		/// </summary>
		internal float cycleStart;

		public TrackEntry (Animation animation, bool loop)
		{
			if (animation == null) throw new ArgumentNullException("animation");
			Animation = animation;
			this.loop = loop;
		}

		/// <summary>
		/// True once a one-shot has played to its end.
		/// </summary>
		public bool IsComplete
		{
			get { return !loop && Time >= cycleStart + Animation.Duration; }
		}

		public override string ToString ()
		{
			return Animation.Name;
		}
	}
}
