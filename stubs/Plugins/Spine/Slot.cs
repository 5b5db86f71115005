// Stand-in for the Spine runtime's Slot: what a skeleton draws on a bone, with its colour.
using System;

namespace Spine
{
	public class Slot
	{
		public SlotData Data { get; private set; }

		public Bone Bone { get; private set; }

		public float R, G, B, A;

		/// <summary>
		/// What the slot shows, or null for nothing.
		/// </summary>
		public Attachment Attachment;

		public Slot (SlotData data, Bone bone)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (bone == null) throw new ArgumentNullException("bone");
			Data = data;
			Bone = bone;
			R = data.R;
			G = data.G;
			B = data.B;
			A = data.A;
		}

		public override string ToString ()
		{
			return Data.Name;
		}
	}
}
