// Stand-in for the Spine runtime's Skin: the attachments of a skin, by slot and name.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Skin
	{
		public string Name { get; private set; }

		Dictionary<string, Attachment> attachments = new Dictionary<string, Attachment>();

		public Skin (string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			Name = name;
		}

		public void AddAttachment (int slotIndex, string name, Attachment attachment)
		{
			attachments[Key(slotIndex, name)] = attachment;
		}

		/// <summary>
		/// The attachment, or null if this skin has none of that name for the slot.
		/// </summary>
		public Attachment GetAttachment (int slotIndex, string name)
		{
			Attachment attachment;
			attachments.TryGetValue(Key(slotIndex, name), out attachment);
			return attachment;
		}

		static string Key (int slotIndex, string name)
		{
			return slotIndex + ":" + name;
		}

		public override string ToString ()
		{
			return Name;
		}
	}
}
