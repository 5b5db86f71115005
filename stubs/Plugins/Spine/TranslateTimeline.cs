// Stand-in for the Spine runtime's TranslateTimeline: keys a bone's position, interpolated linearly.
using System;
using System.Collections.Generic;

namespace Spine
{
	[Serializable]
	public class TranslateTimeline : Timeline
	{
		public int boneIndex;

		/// <summary>
		/// time, x, y for each frame; x and y are added to the bone's setup position.
		/// </summary>
		public float[] frames = new float[0];

		public TranslateTimeline ()
		{
		}

		public TranslateTimeline (int frameCount)
		{
			frames = new float[frameCount * 3];
		}

		public void SetFrame (int frameIndex, float time, float x, float y)
		{
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = x;
			frames[frameIndex + 2] = y;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha)
		{
			float x, y;
			if (!Sample(time, out x, out y)) return;

			Bone bone = skeleton.Bones[boneIndex];
			bone.X += (bone.Data.X + x - bone.X) * alpha;
			bone.Y += (bone.Data.Y + y - bone.Y) * alpha;
		}

		/// <summary>
		/// The keyed x and y at time; false before the first key.
		/// </summary>
		protected bool Sample (float time, out float x, out float y)
		{
			x = y = 0f;
			if (frames.Length == 0 || time < frames[0]) return false;

			if (time >= frames[frames.Length - 3])
			{
				x = frames[frames.Length - 2];
				y = frames[frames.Length - 1];
			}
			else
			{
				float percent;
				int frameIndex = FindFrame(frames, time, 3, out percent);
				float previousX = frames[frameIndex - 2];
				float previousY = frames[frameIndex - 1];
				x = previousX + (frames[frameIndex + 1] - previousX) * percent;
				y = previousY + (frames[frameIndex + 2] - previousY) * percent;
			}
			return true;
		}
	}
}
