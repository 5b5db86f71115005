// Stand-in for the Spine runtime's DrawOrderTimeline: keys the order the slots are drawn in.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public class DrawOrderTimeline : Timeline
	{
		/// <summary>
		/// The time of each frame.
		/// </summary>
		public float[] frames = new float[0];

		/// <summary>
		/// For each frame, slotCount slot indexes in drawing order, one frame after the other.
		/// </summary>
		public int[] drawOrders = new int[0];

		public int slotCount;

		public DrawOrderTimeline ()
		{
		}

		public DrawOrderTimeline (int frameCount, int slotCount)
		{
			frames = new float[frameCount];
			drawOrders = new int[frameCount * slotCount];
			this.slotCount = slotCount;
		}

		public void SetFrame (int frameIndex, float time, int[] drawOrder)
		{
			frames[frameIndex] = time;
			Array.Copy(drawOrder, 0, drawOrders, frameIndex * slotCount, slotCount);
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			int frameIndex = KeyFrame(frames, time);
			if (frameIndex < 0) return;

			Slot[] drawOrder = skeleton.DrawOrder;
			List<Slot> slots = skeleton.Slots;
			int n = Math.Min(slotCount, drawOrder.Length);
			for (int i = 0; i < n; i++)
				drawOrder[i] = slots[drawOrders[frameIndex * slotCount + i]];
		}
	}
}
