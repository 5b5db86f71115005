// Stand-in for the Spine runtime's SlotData: a slot's name, bone, setup colour and setup attachment.
using System;

namespace Spine
{
	public class SlotData
	{
		public string Name { get; private set; }

		public BoneData BoneData { get; private set; }

		public float R = 1, G = 1, B = 1, A = 1;

		/// <summary>
		/// The attachment shown in the setup pose, or null for none.
		/// </summary>
		public string AttachmentName;

		public SlotData (string name, BoneData boneData)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (boneData == null) throw new ArgumentNullException("boneData");
			Name = name;
			BoneData = boneData;
		}

		public override string ToString ()
		{
			return Name;
		}
	}
}
