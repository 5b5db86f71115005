/*
 * The runtime state of one clip group: mute, disabled, volume and pitch, linked to its parent in
 * InitBank so that settings pass down the tree.
 */
using UnityEngine;

public class CCSoundGroup
{
	public CCSoundGroup parentGroup;
	public CCSoundClipGroup clipGroup;
	public bool mute;
	public bool disabled;
	
	public float volume = 1.0f;
	public float pitch = 1.0f;

	/// <summary>
	/// Recurses up the parents, so a disabled ancestor at any level disables this group.
	/// </summary>
	public bool IsDisabled()
	{
		if (disabled)
			return true;
		
		if (parentGroup != null)
			return	parentGroup.IsDisabled();
		
		return false;
	}

	public bool IsChildOf(CCSoundGroup someParent)
	{
		if (someParent != null)
		{
			CCSoundGroup group = this;
			
			while (group != null)
			{
				if (group == someParent)
					return true;
				
				group = group.parentGroup;
			}
		}
		
		return false;
	}
	
	public float DerivedVolume
	{
		get
		{
			// A mute at any level gives 0, because each level multiplies by its parent. Example:
			// volume 0.5 with an unmuted parent at 0.8 gives 0.4.
			if (mute)
				return 0.0f;
			
			float derivedVolume = volume;
			if ( parentGroup != null)
				derivedVolume *= parentGroup.DerivedVolume;
			
			return derivedVolume;
		}
	}
	
	public float DerivedPitch
	{
		get
		{
			// Pitch ignores mute and multiplies up the chain. Example: 1.2 times a parent at 0.5
			// gives 0.6.
			float derivedPitch = pitch;
			if ( parentGroup != null)
				derivedPitch *= parentGroup.DerivedPitch;
			
			return derivedPitch;
		}
	}
}
