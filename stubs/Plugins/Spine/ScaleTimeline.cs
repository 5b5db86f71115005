// Stand-in for the Spine runtime's ScaleTimeline: keys a bone's scale, interpolated linearly.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Frames as TranslateTimeline's (time, x, y); x and y multiply the bone's setup scale.
	/// </summary>
	[Serializable]
	public class ScaleTimeline : TranslateTimeline
	{
		public ScaleTimeline ()
		{
		}

		public ScaleTimeline (int frameCount) : base(frameCount)
		{
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			float x, y;
			if (!Sample(time, out x, out y)) return;

			Bone bone = skeleton.Bones[boneIndex];
			bone.ScaleX += (bone.Data.ScaleX * x - bone.ScaleX) * alpha;
			bone.ScaleY += (bone.Data.ScaleY * y - bone.ScaleY) * alpha;
		}
	}
}
