// Stand-in for the Spine runtime's SkeletonData: the shared setup of a skeleton and its animations.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		public string Name;

		/// <summary>
		/// Bones with every parent before its children.
		/// </summary>
		public List<BoneData> Bones = new List<BoneData>();

		/// <summary>
		/// Slots in setup drawing order.
		/// </summary>
		public List<SlotData> Slots = new List<SlotData>();

		public List<Skin> Skins = new List<Skin>();

		/// <summary>
		/// The skin used for attachments that the current skin lacks; may be null.
		/// </summary>
		public Skin DefaultSkin;

		public List<Animation> Animations = new List<Animation>();

		/// <returns>-1 if there is no bone of that name.</returns>
		public int FindBoneIndex (string boneName)
		{
			for (int i = 0, n = Bones.Count; i < n; i++)
				if (Bones[i].Name == boneName) return i;
			return -1;
		}

		/// <returns>-1 if there is no slot of that name.</returns>
		public int FindSlotIndex (string slotName)
		{
			for (int i = 0, n = Slots.Count; i < n; i++)
				if (Slots[i].Name == slotName) return i;
			return -1;
		}

		/// <returns>null if there is no skin of that name.</returns>
		public Skin FindSkin (string skinName)
		{
			for (int i = 0, n = Skins.Count; i < n; i++)
				if (Skins[i].Name == skinName) return Skins[i];
			return null;
		}

		/// <returns>null if there is no animation of that name.</returns>
		public Animation FindAnimation (string animationName)
		{
			for (int i = 0, n = Animations.Count; i < n; i++)
				if (Animations[i].Name == animationName) return Animations[i];
			return null;
		}

		public override string ToString ()
		{
			return Name != null ? Name : base.ToString();
		}
	}
}
