// Stand-in for the Spine runtime's BoneData: a bone's name, parent and setup pose.
using System;

namespace Spine
{
	public class BoneData
	{
		public string Name { get; private set; }

		/// <summary>
		/// The parent bone, or null for the root.
		/// </summary>
		public BoneData Parent { get; private set; }

		public float X, Y, Rotation;

		public float ScaleX = 1, ScaleY = 1;

		public BoneData (string name, BoneData parent)
		{
			if (name == null) throw new ArgumentNullException("name");
			Name = name;
			Parent = parent;
		}

		public override string ToString ()
		{
			return Name;
		}
	}
}
