// Stand-in for the Spine runtime's Skeleton: the posed bones and slots of one object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		public SkeletonData Data { get; private set; }

		public List<Bone> Bones { get; private set; }

		public List<Slot> Slots { get; private set; }

		/// <summary>
		/// The slots in the order they are drawn.
		/// </summary>
		public Slot[] DrawOrder { get; private set; }

		/// <summary>
		/// The current skin, or null for the data's default skin only.
		/// </summary>
		public Skin Skin { get; private set; }

		/// <summary>
		/// Tint of the whole skeleton.
		/// </summary>
		public float R = 1, G = 1, B = 1, A = 1;

		/// <summary>
		/// Offset of the drawn skeleton.
		/// </summary>
		public float X, Y;

		public bool FlipX, FlipY;

		/// <summary>
		/// Seconds the skeleton has been updated for.
		/// </summary>
		public float Time;

		public Skeleton (SkeletonData data)
		{
			if (data == null) throw new ArgumentNullException("data");
			Data = data;

			Bones = new List<Bone>(data.Bones.Count);
			foreach (BoneData boneData in data.Bones)
			{
				Bone parent = boneData.Parent == null ? null : Bones[data.Bones.IndexOf(boneData.Parent)];
				Bones.Add(new Bone(boneData, parent));
			}

			Slots = new List<Slot>(data.Slots.Count);
			foreach (SlotData slotData in data.Slots)
			{
				Bone bone = Bones[data.Bones.IndexOf(slotData.BoneData)];
				Slots.Add(new Slot(slotData, bone));
			}

			DrawOrder = Slots.ToArray();
			SetSlotsToSetupPose();
		}

		/// <summary>
		/// Updates the bones' world transforms, parents first.
		/// </summary>
		public void UpdateWorldTransform ()
		{
			for (int i = 0, n = Bones.Count; i < n; i++)
				Bones[i].UpdateWorldTransform(FlipX, FlipY);
		}

		public void SetToSetupPose ()
		{
			SetBonesToSetupPose();
			SetSlotsToSetupPose();
		}

		public void SetBonesToSetupPose ()
		{
			for (int i = 0, n = Bones.Count; i < n; i++)
				Bones[i].SetToSetupPose();
		}

		/// <summary>
		/// Puts back the setup colours, attachments and drawing order.
		/// </summary>
		public void SetSlotsToSetupPose ()
		{
			for (int i = 0, n = Slots.Count; i < n; i++)
			{
				Slot slot = Slots[i];
				slot.R = slot.Data.R;
				slot.G = slot.Data.G;
				slot.B = slot.Data.B;
				slot.A = slot.Data.A;
				slot.Attachment = slot.Data.AttachmentName == null ? null : GetAttachment(i, slot.Data.AttachmentName);
				DrawOrder[i] = slot;
			}
		}

		/// <returns>null if there is no bone of that name.</returns>
		public Bone FindBone (string boneName)
		{
			for (int i = 0, n = Bones.Count; i < n; i++)
				if (Bones[i].Data.Name == boneName) return Bones[i];
			return null;
		}

		/// <summary>
		/// Switches to the named skin and shows its attachments for the slots' setup attachments.
		/// An unknown name is reported and leaves the skin as it was.
		/// </summary>
		public void SetSkin (string skinName)
		{
			Skin skin = Data.FindSkin(skinName);
			if (skin == null)
			{
				Debug.LogWarning(string.Format("Spine: no skin {0} in {1}", skinName, Data));
				return;
			}
			Skin = skin;
			SetSlotsToSetupPose();
		}

		/// <summary>
		/// Goes back to the data's default skin.
		/// </summary>
		public void SetDefaultSkin ()
		{
			Skin = null;
			SetSlotsToSetupPose();
		}

		/// <summary>
		/// The attachment from the current skin, else from the default skin; null if neither has it.
		/// </summary>
		public Attachment GetAttachment (int slotIndex, string attachmentName)
		{
			Attachment attachment = null;
			if (Skin != null) attachment = Skin.GetAttachment(slotIndex, attachmentName);
			if (attachment == null && Data.DefaultSkin != null) attachment = Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
			return attachment;
		}

		public void Update (float delta)
		{
			Time += delta;
		}
	}
}
