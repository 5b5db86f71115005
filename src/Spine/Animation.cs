/*
 * Holds a named animation's timelines and applies them all to a skeleton at a given time, either
 * fully or blended by an alpha. The constructor takes the mixed timeline list and also sorts each
 * timeline into a list for its exact type. Only those typed lists are serialized. After
 * deserialization, PostLoad must run before Apply or Mix to rebuild Timelines from the typed lists
 * and call PostLoad on each timeline. BinarySearch and LinearSearch locate frames in flat arrays
 * that hold a fixed number of values per frame.
 */
using System;
using System.Collections.Generic;

namespace Spine
{

	[Serializable]
	public class Animation
	{
		public string Name;

		public float Duration;

		/// <summary>
		/// Not serialized, so it is null after deserialization until PostLoad rebuilds it from the
		/// typed lists below.
		/// </summary>
		[NonSerialized]
		public List<Timeline> Timelines;

		/// <summary>
		/// Each typed list stays null when the animation has no timeline of that exact type.
		/// </summary>
		public List<TranslateTimeline> translateTimelines;

		public List<RotateTimeline> rotateTimelines;

		public List<ScaleTimeline> scaleTimelines;

		public List<ColorTimeline> colorTimelines;

		public List<EventTimeline> eventTimelines;

		public List<DrawOrderTimeline> drawOrderTimelines;

		public List<AttachmentTimeline> attachmentTimelines;

		public Animation (string name, List<Timeline> timelines, float duration)
		{
			this.Name = name;
			this.Timelines = timelines;

			// Counting first lets each list be allocated only when needed and at its exact size.
			int numTypedTimelines = GetNumTypedTimelines<TranslateTimeline>();
			if (numTypedTimelines > 0) {
				this.translateTimelines = new List<TranslateTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<RotateTimeline>();
			if (numTypedTimelines > 0) {
				this.rotateTimelines = new List<RotateTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<ScaleTimeline>();
			if (numTypedTimelines > 0) {
				this.scaleTimelines = new List<ScaleTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<ColorTimeline>();
			if (numTypedTimelines > 0) {
				this.colorTimelines = new List<ColorTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<EventTimeline>();
			if (numTypedTimelines > 0) {
				this.eventTimelines = new List<EventTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<DrawOrderTimeline>();
			if (numTypedTimelines > 0) {
				this.drawOrderTimelines = new List<DrawOrderTimeline>(numTypedTimelines);
			}
			numTypedTimelines = GetNumTypedTimelines<AttachmentTimeline>();
			if (numTypedTimelines > 0) {
				this.attachmentTimelines = new List<AttachmentTimeline>(numTypedTimelines);
			}

			int numTimelines = timelines.Count;

			for (int i = 0; i < numTimelines; i++) {
				Timeline timeline = timelines[i];
				// This compares exact types, so a subclass of these timelines goes into no typed
				// list and is kept only in Timelines.
				Type timelineType = timeline.GetType();
				if (timelineType == typeof(TranslateTimeline)) {
					translateTimelines.Add((TranslateTimeline)timeline);
				}
				else if (timelineType == typeof(RotateTimeline)) {
					rotateTimelines.Add((RotateTimeline)timeline);
				}
				else if (timelineType == typeof(ScaleTimeline)) {
					scaleTimelines.Add((ScaleTimeline)timeline);
				}
				else if (timelineType == typeof(ColorTimeline)) {
					colorTimelines.Add((ColorTimeline)timeline);
				}
				else if (timelineType == typeof(EventTimeline)) {
					eventTimelines.Add((EventTimeline)timeline);
				}
				else if (timelineType == typeof(DrawOrderTimeline)) {
					drawOrderTimelines.Add((DrawOrderTimeline)timeline);
				}
				else if (timelineType == typeof(AttachmentTimeline)) {
					attachmentTimelines.Add((AttachmentTimeline)timeline);
				}
			}

			this.Duration = duration;
		}

		/// <summary>
		/// Counts the entries in Timelines whose runtime type is exactly T, so subclasses are not
		/// counted.
		/// </summary>
		int GetNumTypedTimelines<T>() where T : Timeline
		{
			int numTimelines = 0;
			int timelineListCount = this.Timelines.Count;
			for (int i = 0; i < timelineListCount; ++i) {
				Timeline currentTimeline = this.Timelines[i];
				if (currentTimeline.GetType() == typeof(T)) numTimelines++;
			}
			return numTimelines;
		}

		public void Apply (Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events)
		{
			// Looping wraps both times into one cycle: with Duration 2, time 5.5 becomes 1.5. A
			// zero Duration skips the wrap, since modulo zero would give NaN.
			if (loop && Duration != 0) {
				time %= Duration;
				lastTime %= Duration;
			}

			List<Timeline> timelines = Timelines;
			for (int i = 0, n = timelines.Count; i < n; i++)
				timelines[i].Apply(skeleton, lastTime, time, events, 1);
		}

		/// <summary>
		/// Same as Apply, but alpha is passed to each timeline instead of 1, which blends this
		/// animation with the pose already on the skeleton.
		/// </summary>
		public void Mix (Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events, float alpha)
		{
			if (loop && Duration != 0) {
				time %= Duration;
				lastTime %= Duration;
			}

			List<Timeline> timelines = Timelines;
			for (int i = 0, n = timelines.Count; i < n; i++)
				timelines[i].Apply(skeleton, lastTime, time, events, alpha);
		}

		/// <summary>
		/// Works similar as Array.BinarySearch but instead it returns the index + step instead of the index.
		/// </summary>
		internal static int BinarySearch (float[] values, float target, int step)
		{
			int low = 0;
			// values holds step entries per frame, with the frame time first, so high is the frame
			// count minus two. With exactly two frames high is 0, and the second frame's index is
			// returned at once.
			int high = values.Length / step - 2;
			if (high == 0)
				return step;
			// Shifting as unsigned halves the non-negative value.
			int current = (int)((uint)high >> 1);
			while (true) {
				// Worked example: step 2 and values [0,a,1,b,2,c] give high 1. For target 1.5,
				// values[2]=1 is not above the target, so low becomes 1, equals high, and 4 is
				// returned, the index of the frame at time 2.
				if (values[(current + 1) * step] <= target)
					low = current + 1;
				else
					high = current;
				if (low == high)
					return (low + 1) * step;
				current = (int)((uint)(low + high) >> 1);
			}
		}

		/// Linear search for the first index whose value is greater than target; -1 if there is none.
		internal static int LinearSearch (float[] values, float target, int step)
		{
			// Only indexes that are multiples of step, which hold the frame times, are compared.
			for (int i = 0, last = values.Length - step; i <= last; i += step)
				if (values[i] > target)
					return i;
			return -1;
		}

		//Utility

		private int GetNumTimelines()
		{
			// The result is only the starting capacity for the rebuilt list, which still grows as
			// timelines are added.
			int numTimelines = 0;

			numTimelines += this.translateTimelines == null ? 0 : this.translateTimelines.Count;
			numTimelines += this.rotateTimelines == null ? 0 : this.rotateTimelines.Count;
			numTimelines += this.scaleTimelines == null ? 0 : this.scaleTimelines.Count;
			numTimelines += this.colorTimelines == null ? 0 : this.colorTimelines.Count;
			numTimelines += this.attachmentTimelines == null ? 0 : this.attachmentTimelines.Count;
			return numTimelines;
		}

		public void PostLoad(SkeletonData skelData)
		{
			// Rebuilt in fixed type order: translate, rotate, scale, color, event, draw order,
			// attachment. This order can differ from the order first passed to the constructor.
			this.Timelines = new List<Timeline>(this.GetNumTimelines());
			if(this.translateTimelines != null) {
				int numTranslateTimelines = this.translateTimelines.Count;
				for(int i = 0; i < numTranslateTimelines; ++i) this.Timelines.Add(this.translateTimelines[i]);
			}
			if(this.rotateTimelines != null) {
				int numRotateTimelines = this.rotateTimelines.Count;
				for(int i = 0; i < numRotateTimelines; ++i) this.Timelines.Add(this.rotateTimelines[i]);
			}
			if(this.scaleTimelines != null) {
				int numScaleTimelines = this.scaleTimelines.Count;
				for(int i = 0; i < numScaleTimelines; ++i) this.Timelines.Add(this.scaleTimelines[i]);
			}
			if(this.colorTimelines != null) {
				int numColorTimelines = this.colorTimelines.Count;
				for(int i = 0; i < numColorTimelines; ++i) this.Timelines.Add(this.colorTimelines[i]);
			}
			if(this.eventTimelines != null) {
				int numEventTimelines = this.eventTimelines.Count;
				for(int i = 0; i < numEventTimelines; ++i) this.Timelines.Add(this.eventTimelines[i]);
			}
			if(this.drawOrderTimelines != null) {
				for(int i = 0; i < this.drawOrderTimelines.Count; ++i) this.Timelines.Add(this.drawOrderTimelines[i]);
			}
			if(this.attachmentTimelines != null) {
				int numAttachmentTimelines = this.attachmentTimelines.Count;
				for(int i = 0; i < numAttachmentTimelines; ++i) this.Timelines.Add(this.attachmentTimelines[i]);
			}

			// Each timeline's own PostLoad runs only after the whole list is assembled.
			int numTimelines = Timelines.Count;
			for (int i = 0; i < numTimelines; ++i) {
				Timeline currentTimeline = this.Timelines[i];
				currentTimeline.PostLoad();
			}
		}
	}

}
