// Stand-in for the Spine runtime's RotateTimeline: keys a bone's rotation, interpolated linearly the short way round.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public class RotateTimeline : Timeline
	{
		public int boneIndex;

		/// <summary>
		/// time, angle for each frame; the angle in degrees is added to the bone's setup rotation.
		/// </summary>
		public float[] frames = new float[0];

		public RotateTimeline ()
		{
		}

		public RotateTimeline (int frameCount)
		{
			frames = new float[frameCount * 2];
		}

		public void SetFrame (int frameIndex, float time, float angle)
		{
			frameIndex *= 2;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			if (frames.Length == 0 || time < frames[0]) return;

			float angle;
			if (time >= frames[frames.Length - 2])
			{
				angle = frames[frames.Length - 1];
			}
			else
			{
				float percent;
				int frameIndex = FindFrame(frames, time, 2, out percent);
				float previousAngle = frames[frameIndex - 1];
				angle = previousAngle + Wrap(frames[frameIndex + 1] - previousAngle) * percent;
			}

			Bone bone = skeleton.Bones[boneIndex];
			bone.Rotation += Wrap(bone.Data.Rotation + angle - bone.Rotation) * alpha;
		}

		/// <summary>
		/// Brings an angle difference into -180..180: 270 becomes -90.
		/// </summary>
		static float Wrap (float degrees)
		{
			while (degrees > 180) degrees -= 360;
			while (degrees < -180) degrees += 360;
			return degrees;
		}
	}
}
