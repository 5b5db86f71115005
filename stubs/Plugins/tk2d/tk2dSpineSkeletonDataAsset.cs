// Stand-in for spine-tk2d's tk2dSpineSkeletonDataAsset with the game's extra fields: builds a SkeletonData from its fields.
// Bones, slots and region attachments are plain entries; the animations are serialized Spine.Animations
// (Name, Duration and the per-kind timeline lists), each run through Animation.PostLoad.
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class tk2dSpineSkeletonDataAsset : ScriptableObject
{
	public enum EdPreviewFrame
	{
		First,
		Middle,
		Last,
		Custom,
	}

	[Serializable]
	public class BoneEntry
	{
		public string name;
		/// <summary>
		/// Name of an earlier bone; empty for the root.
		/// </summary>
		public string parent;
		public float x, y, rotation;
		public float scaleX = 1, scaleY = 1;
	}

	[Serializable]
	public class SlotEntry
	{
		public string name;
		public string bone;
		/// <summary>
		/// Attachment shown in the setup pose; empty for none.
		/// </summary>
		public string attachment;
		public Color color = Color.white;
	}

	[Serializable]
	public class AttachmentEntry
	{
		/// <summary>
		/// Skin the attachment belongs to; empty for "default".
		/// </summary>
		public string skin;
		public string slot;
		public string name;
		/// <summary>
		/// Index into spritesData.materials.
		/// </summary>
		public int material;
		public float x, y, rotation, width, height;
		public float scaleX = 1, scaleY = 1;
		/// <summary>
		/// Corner UVs bottom-left, top-left, top-right, bottom-right; empty for the whole texture.
		/// </summary>
		public float[] uvs;
	}

	public tk2dSpriteCollectionData spritesData;

	/// <summary>
	/// Skin set when a skeleton is created; empty or "default" keeps the default skin.
	/// </summary>
	public string initialSkinName = string.Empty;

	public bool ignoreTimeScale = false;

	/// <summary>
	/// Frames per second for throttled playback; must be above zero.
	/// </summary>
	public float frameRate = 30f;

	/// <summary>
	/// Multiplies the playing speed of every animation of this skeleton.
	/// </summary>
	public float animationSpeed = 1f;

	public EdPreviewFrame edPreviewFrame = EdPreviewFrame.First;

	public float edPreviewTime = 0f;

	public BoneEntry[] bones = new BoneEntry[0];

	/// <summary>
	/// Slots in setup drawing order.
	/// </summary>
	public SlotEntry[] slots = new SlotEntry[0];

	public AttachmentEntry[] attachments = new AttachmentEntry[0];

	public List<Spine.Animation> animations = new List<Spine.Animation>();

	[NonSerialized]
	SkeletonData mSkeletonData;

	[NonSerialized]
	AnimationStateData mStateData;

	/// <summary>
	/// The skeleton data, built once; its animations have been through Animation.PostLoad.
	/// </summary>
	public SkeletonData GetSkeletonData()
	{
		if (mSkeletonData != null) return mSkeletonData;

		SkeletonData data = new SkeletonData();
		data.Name = name;

		foreach (BoneEntry b in bones)
		{
			BoneData parent = string.IsNullOrEmpty(b.parent) ? null : data.Bones[data.FindBoneIndex(b.parent)];
			BoneData bone = new BoneData(b.name, parent);
			bone.X = b.x;
			bone.Y = b.y;
			bone.Rotation = b.rotation;
			bone.ScaleX = b.scaleX;
			bone.ScaleY = b.scaleY;
			data.Bones.Add(bone);
		}

		foreach (SlotEntry s in slots)
		{
			SlotData slot = new SlotData(s.name, data.Bones[data.FindBoneIndex(s.bone)]);
			slot.R = s.color.r;
			slot.G = s.color.g;
			slot.B = s.color.b;
			slot.A = s.color.a;
			slot.AttachmentName = string.IsNullOrEmpty(s.attachment) ? null : s.attachment;
			data.Slots.Add(slot);
		}

		foreach (AttachmentEntry a in attachments)
		{
			string skinName = string.IsNullOrEmpty(a.skin) ? "default" : a.skin;
			Skin skin = data.FindSkin(skinName);
			if (skin == null)
			{
				skin = new Skin(skinName);
				data.Skins.Add(skin);
			}

			RegionAttachment region = new RegionAttachment(a.name);
			region.Material = spritesData == null ? null : spritesData.inst.materials[a.material];
			region.X = a.x;
			region.Y = a.y;
			region.Rotation = a.rotation;
			region.Width = a.width;
			region.Height = a.height;
			region.ScaleX = a.scaleX;
			region.ScaleY = a.scaleY;
			if (a.uvs != null && a.uvs.Length == 8) region.UVs = a.uvs;
			skin.AddAttachment(data.FindSlotIndex(a.slot), a.name, region);
		}
		data.DefaultSkin = data.FindSkin("default");

		foreach (Spine.Animation animation in animations)
		{
			animation.PostLoad(data);
			data.Animations.Add(animation);
		}

		mSkeletonData = data;
		return mSkeletonData;
	}

	public AnimationStateData GetAnimationStateData()
	{
		if (mStateData == null)
		{
			mStateData = new AnimationStateData(GetSkeletonData());
		}
		return mStateData;
	}
}
