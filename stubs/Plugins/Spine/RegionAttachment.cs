// Stand-in for the Spine runtime's RegionAttachment: a textured quad on a bone, with the game's Material.
using System;
using UnityEngine;

namespace Spine
{
	public class RegionAttachment : Attachment
	{
		/// <summary>
		/// The material the quad is drawn with.
		/// </summary>
		public Material Material;

		/// <summary>
		/// Placement on the bone: offset, rotation in degrees, scale and size.
		/// </summary>
		public float X, Y, Rotation, Width, Height;

		public float ScaleX = 1, ScaleY = 1;

		/// <summary>
		/// Texture coordinates of the corners in the order bottom-left, top-left, top-right,
		/// bottom-right, as (u, v) pairs.
		/// </summary>
		public float[] UVs = new float[] { 0, 0, 0, 1, 1, 1, 1, 0 };

		public RegionAttachment (string name) : base(name)
		{
		}

		/// <summary>
		/// Writes the quad's corners into output as (x, y) pairs in the order bottom-left, top-left,
		/// top-right, bottom-right, in skeleton space moved by (x, y).
		/// </summary>
		public void ComputeVertices (float x, float y, Bone bone, float[] output)
		{
			double radians = Rotation * Math.PI / 180;
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			float halfWidth = Width * ScaleX * 0.5f;
			float halfHeight = Height * ScaleY * 0.5f;
			float[] cornersX = { -halfWidth, -halfWidth, halfWidth, halfWidth };
			float[] cornersY = { -halfHeight, halfHeight, halfHeight, -halfHeight };

			x += bone.WorldX;
			y += bone.WorldY;
			for (int i = 0; i < 4; i++)
			{
				// Corner on the bone: rotated and offset by the attachment's placement.
				float localX = cornersX[i] * cos - cornersY[i] * sin + X;
				float localY = cornersX[i] * sin + cornersY[i] * cos + Y;
				output[i * 2] = localX * bone.M00 + localY * bone.M01 + x;
				output[i * 2 + 1] = localX * bone.M10 + localY * bone.M11 + y;
			}
		}
	}
}
