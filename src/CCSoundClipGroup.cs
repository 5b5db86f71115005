/*
 * The serialized description of a clip group. The bank's PostLoad fills parentGroup from
 * parentGroupName.
 */
using UnityEngine;

[System.Serializable]
public class CCSoundClipGroup
{
	public string name;
	public float volume;
	public float pitch;

	public string parentGroupName;
	
	[System.NonSerialized]
	public CCSoundClipGroup parentGroup;
	
	public bool IsChildOf(CCSoundClipGroup someParent)
	{
		// A group counts as a child of itself. A null argument returns false.
		if (someParent != null)
		{
			CCSoundClipGroup group = this;

			while (group != null)
			{
				if (group == someParent)
					return true;
				
				group = group.parentGroup;
			}
		}
		
		return false;
	}
}
