// Stand-in for the Spine runtime's Attachment: the base of what a slot can show.
using System;

namespace Spine
{
	public abstract class Attachment
	{
		public string Name { get; private set; }

		protected Attachment (string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			Name = name;
		}

		public override string ToString ()
		{
			return Name;
		}
	}
}
