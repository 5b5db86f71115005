// Stand-in for the Spine runtime's Event: a named event keyed in an animation, with its values.
using System;

namespace Spine
{
	[Serializable]
	public class Event
	{
		public string Name;

		public Event ()
		{
		}

		public Event (string name)
		{
			Name = name;
		}

		public override string ToString ()
		{
			return Name;
		}
	}
}
