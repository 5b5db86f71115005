// Stand-in for the Spine runtime's Bone: a posed bone and its transform in skeleton space.
using System;

namespace Spine
{
	public class Bone
	{
		public BoneData Data { get; private set; }

		public Bone Parent { get; private set; }

		/// <summary>
		/// The local pose, relative to the parent.
		/// </summary>
		public float X, Y, Rotation, ScaleX, ScaleY;

		/// <summary>
		/// The bone's transform in skeleton space, set by UpdateWorldTransform: position, rotation in
		/// degrees, scale, and the 2x2 matrix mapping the bone's local axes.
		/// </summary>
		public float WorldX { get; private set; }

		public float WorldY { get; private set; }

		public float WorldRotation { get; private set; }

		public float WorldScaleX { get; private set; }

		public float WorldScaleY { get; private set; }

		public float M00 { get; private set; }

		public float M01 { get; private set; }

		public float M10 { get; private set; }

		public float M11 { get; private set; }

		public Bone (BoneData data, Bone parent)
		{
			if (data == null) throw new ArgumentNullException("data");
			Data = data;
			Parent = parent;
			SetToSetupPose();
		}

		public void SetToSetupPose ()
		{
			X = Data.X;
			Y = Data.Y;
			Rotation = Data.Rotation;
			ScaleX = Data.ScaleX;
			ScaleY = Data.ScaleY;
		}

		/// <summary>
		/// Composes the local pose with the parent's world transform (the parent must be updated
		/// first). Flipping mirrors the root's position and every bone's axes.
		/// </summary>
		public void UpdateWorldTransform (bool flipX, bool flipY)
		{
			if (Parent != null)
			{
				WorldX = X * Parent.M00 + Y * Parent.M01 + Parent.WorldX;
				WorldY = X * Parent.M10 + Y * Parent.M11 + Parent.WorldY;
				WorldScaleX = Parent.WorldScaleX * ScaleX;
				WorldScaleY = Parent.WorldScaleY * ScaleY;
				WorldRotation = Parent.WorldRotation + Rotation;
			}
			else
			{
				WorldX = flipX ? -X : X;
				WorldY = flipY ? -Y : Y;
				WorldScaleX = ScaleX;
				WorldScaleY = ScaleY;
				WorldRotation = Rotation;
			}

			double radians = WorldRotation * Math.PI / 180;
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			M00 = cos * WorldScaleX;
			M10 = sin * WorldScaleX;
			M01 = -sin * WorldScaleY;
			M11 = cos * WorldScaleY;
			if (flipX)
			{
				M00 = -M00;
				M01 = -M01;
			}
			if (flipY)
			{
				M10 = -M10;
				M11 = -M11;
			}
		}

		public override string ToString ()
		{
			return Data.Name;
		}
	}
}
