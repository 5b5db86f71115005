// Stand-in for spine-tk2d's tk2dSpineSkeletonDataAsset with the game's extra fields: builds a plain SkeletonData from its fields.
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

	/// <summary>
	/// Bone names; the first is the root and the others hang from it at its origin. Empty gives one bone "root".
	/// </summary>
	public string[] boneNames = new string[0];

	/// <summary>
	/// Animation names, with their durations in seconds at the same index.
	/// </summary>
	public string[] animationNames = new string[0];

	public float[] animationDurations = new float[0];

	/// <summary>
	/// Events keyed in animations: the animation's name, the event's name and its time at the same index.
	/// </summary>
	public string[] eventAnimations = new string[0];

	public string[] eventNames = new string[0];

	public float[] eventTimes = new float[0];

	[NonSerialized]
	SkeletonData mSkeletonData;

	[NonSerialized]
	AnimationStateData mStateData;

	/// <summary>
	/// The skeleton data, built once: bones, one slot without attachment on the root, the default
	/// skin and the animations, each already through Animation.PostLoad.
	/// </summary>
	public SkeletonData GetSkeletonData()
	{
		if (mSkeletonData != null) return mSkeletonData;

		SkeletonData data = new SkeletonData();
		data.Name = name;

		BoneData root = new BoneData((boneNames != null && boneNames.Length > 0) ? boneNames[0] : "root", null);
		data.Bones.Add(root);
		for (int i = 1; boneNames != null && i < boneNames.Length; ++i)
		{
			data.Bones.Add(new BoneData(boneNames[i], root));
		}

		data.Slots.Add(new SlotData("slot", root));

		Skin defaultSkin = new Skin("default");
		data.Skins.Add(defaultSkin);
		data.DefaultSkin = defaultSkin;

		for (int i = 0; animationNames != null && i < animationNames.Length; ++i)
		{
			string animationName = animationNames[i];
			float duration = (animationDurations != null && i < animationDurations.Length) ? animationDurations[i] : 0f;

			List<Timeline> timelines = new List<Timeline>();
			EventTimeline eventTimeline = BuildEventTimeline(animationName);
			if (eventTimeline != null) timelines.Add(eventTimeline);

			Spine.Animation animation = new Spine.Animation(animationName, timelines, duration);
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

	EventTimeline BuildEventTimeline(string animationName)
	{
		List<int> keys = new List<int>();
		for (int i = 0; eventAnimations != null && i < eventAnimations.Length; ++i)
		{
			if (eventAnimations[i] == animationName && eventNames != null && i < eventNames.Length && eventTimes != null && i < eventTimes.Length)
			{
				keys.Add(i);
			}
		}
		if (keys.Count == 0) return null;

		// Keys must be in time order for the timeline's search.
		keys.Sort(delegate(int a, int b) { return eventTimes[a].CompareTo(eventTimes[b]); });

		EventTimeline timeline = new EventTimeline(keys.Count);
		for (int k = 0; k < keys.Count; ++k)
		{
			timeline.SetFrame(k, eventTimes[keys[k]], new Spine.Event(eventNames[keys[k]]));
		}
		return timeline;
	}
}
