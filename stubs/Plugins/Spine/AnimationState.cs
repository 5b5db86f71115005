// Stand-in for the Spine runtime's AnimationState with the game's extra members: tracks of animations, their queues and events.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public AnimationStateData Data { get; private set; }

		/// <summary>
		/// Raised during Apply for each keyed event the tracks pass.
		/// </summary>
		public event EventHandler<EventTriggeredArgs> Event;

		List<TrackEntry> tracks = new List<TrackEntry>();

		List<Event> firedEvents = new List<Event>();

		public AnimationState (AnimationStateData data)
		{
			if (data == null) throw new ArgumentNullException("data");
			Data = data;
		}

		/// <summary>
		/// Advances every track. A queued entry takes over once the entry before it has been
		/// applied past the queued entry's delay.
		/// </summary>
		public void Update (float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;

				TrackEntry next = current.next;
				if (next != null && current.LastTime >= next.Delay)
				{
					next.Time = current.LastTime - next.Delay;
					tracks[i] = next;
					current = next;
				}

				current.Time += delta * current.TimeScale;

				float duration = current.Animation.Duration;
				if (current.loop && duration > 0)
					current.cycleStart = (float)Math.Floor(current.Time / duration) * duration;
			}
		}

		/// <summary>
		/// Poses the skeleton with each track's animation at its time, then raises Event for the
		/// keyed events passed since the last Apply.
		/// </summary>
		public void Apply (Skeleton skeleton)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;

				// A one-shot plays from the start of its last cycle (0 unless it looped before).
				float offset = current.loop ? 0 : current.cycleStart;
				firedEvents.Clear();
				current.Animation.Apply(skeleton, current.LastTime - offset, current.Time - offset, current.loop, firedEvents);
				current.LastTime = current.Time;

				if (firedEvents.Count > 0 && Event != null)
				{
					Event[] fired = firedEvents.ToArray();
					for (int e = 0; e < fired.Length; e++)
						Event(this, new EventTriggeredArgs(i, fired[e]));
				}
			}
		}

		/// <summary>
		/// Stops the track and drops its queue; the skeleton keeps its pose.
		/// </summary>
		public void ClearTrack (int trackIndex)
		{
			if (trackIndex < tracks.Count) tracks[trackIndex] = null;
		}

		/// <summary>
		/// Plays the named animation on the track from its start, dropping the track's queue. An
		/// unknown name (such as the game's placeholder "???") clears the track and returns null.
		/// </summary>
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (animation == null)
			{
				ClearTrack(trackIndex);
				return null;
			}
			return SetAnimation(trackIndex, animation, loop);
		}

		public TrackEntry SetAnimation (int trackIndex, Animation animation, bool loop)
		{
			TrackEntry entry = new TrackEntry(animation, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>
		/// Queues the named animation after the track's last entry; an unknown name returns null.
		/// </summary>
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (animation == null) return null;
			return AddAnimation(trackIndex, animation, loop, delay);
		}

		/// <summary>
		/// Queues an animation after the track's last entry, or plays it at once on an empty track.
		/// A delay of zero or less counts from the end of the entry before: for the playing entry
		/// the end of its running cycle, so a looping clip finishes the loop it is in.
		/// </summary>
		public TrackEntry AddAnimation (int trackIndex, Animation animation, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(animation, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}

			bool lastIsCurrent = true;
			while (last.next != null)
			{
				last = last.next;
				lastIsCurrent = false;
			}

			if (delay <= 0)
			{
				float duration = last.Animation.Duration;
				float end = duration;
				if (lastIsCurrent && duration > 0 && last.Time > duration)
					end = (float)Math.Ceiling(last.Time / duration) * duration;
				delay += end;
			}
			entry.Delay = delay;
			last.next = entry;
			return entry;
		}

		/// <returns>The track's playing entry, or null.</returns>
		public TrackEntry GetCurrent (int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		/// <returns>The track's playing animation, or null.</returns>
		public Animation GetAnimation (int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			return current == null ? null : current.Animation;
		}

		/// <summary>
		/// True when the track has nothing more to play: it is empty, or its one-shot has reached
		/// its end with nothing queued after it.
		/// </summary>
		public bool IsComplete (int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null) return true;
			return current.next == null && current.IsComplete;
		}

		void SetCurrent (int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
		}
	}
}
