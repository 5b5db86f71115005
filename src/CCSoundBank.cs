/*
 * A bank asset holding the serialized clip groups and clips. PostLoad has to run before any
 * lookup, because it fills the name maps and links each group to its parent and each clip to its
 * group.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CCSoundBank : ScriptableObject
{
	public List<CCSoundClipGroup> groups = new List<CCSoundClipGroup>();
	public List<CCSoundClip> clips = new List<CCSoundClip>();
	
	private Dictionary<string, CCSoundClipGroup> groupsMap = new Dictionary<string, CCSoundClipGroup>();
	private Dictionary<string, CCSoundClip> clipsMap = new Dictionary<string, CCSoundClip>();

	public void PostLoad()
	{
		groupsMap.Clear();
		foreach (var group in groups)
		{
			// The parent is looked up while the map is still being filled, so only a parent listed
			// earlier resolves. Dictionary.Add throws when a group name repeats.
			if (group.parentGroupName != "none")
			{
				group.parentGroup = GetGroup(group.parentGroupName);
			}
			groupsMap.Add(group.name, group);
		}
		
		clipsMap.Clear();
		foreach (var clip in clips)
		{
			// Clip groups are resolved after every group is in the map. An unknown groupName
			// leaves the clip's group null.
			clip.group = GetGroup(clip.groupName);
			clipsMap.Add(clip.name, clip);
		}
	}
	
	public CCSoundClipGroup GetGroup(string groupName)
	{
		CCSoundClipGroup outClipGroup = null;
		if (groupsMap.TryGetValue(groupName, out outClipGroup))
			return outClipGroup;
		return null;
	}
	public CCSoundClip GetClip(string name)
	{
		CCSoundClip outClip = null;
		if (clipsMap.TryGetValue(name, out outClip))
			return outClip;
		return null;
	}
}
