// Stand-in for the Spine runtime's AttachmentTimeline: keys which attachment a slot shows.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public class AttachmentTimeline : Timeline
	{
		public int slotIndex;

		/// <summary>
		/// The time of each frame.
		/// </summary>
		public float[] frames = new float[0];

		/// <summary>
		/// The attachment shown from each frame on; null or empty hides the slot.
		/// </summary>
		public string[] attachmentNames = new string[0];

		public AttachmentTimeline ()
		{
		}

		public AttachmentTimeline (int frameCount)
		{
			frames = new float[frameCount];
			attachmentNames = new string[frameCount];
		}

		public void SetFrame (int frameIndex, float time, string attachmentName)
		{
			frames[frameIndex] = time;
			attachmentNames[frameIndex] = attachmentName;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			int frameIndex = KeyFrame(frames, time);
			if (frameIndex < 0) return;

			string attachmentName = attachmentNames[frameIndex];
			skeleton.Slots[slotIndex].Attachment = string.IsNullOrEmpty(attachmentName) ? null : skeleton.GetAttachment(slotIndex, attachmentName);
		}
	}
}
