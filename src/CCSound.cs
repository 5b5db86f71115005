/*
 * Keeps one persistent pool of sound sources, all cloned from a downloaded template, and sends
 * play, stop, pause, volume, pitch and mute requests to them by clip name, by group or by volume
 * group. Init has to run before playback: it finds or adds an audio listener, loads the bank,
 * builds the group and volume-group tables, and preallocates 32 sources. A source is in use while
 * its clip is set. Update clears the clip once the source is neither playing nor paused, and
 * AllocateSource can then hand it out again. Each master, group and volume-group setter stores the
 * new value and then asks the matching in-use sources to refresh. Clip names go through a static
 * alias map before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCSound : SingletonMonoBehaviour<CCSound>
{
	/// <summary>
	/// Loaded in InitBank. While it is null, _Play returns without playing.
	/// </summary>
	public CCSoundBank bank;
	/// <summary>
	/// Loaded in Init. Each pooled source is a clone of this object, so it must be set before
	/// PreAllocateSources or AllocateSource creates one.
	/// </summary>
	private GameObject soundSourceTemplate;
	/// <summary>
	/// The pool. An entry whose clip is null is free; any other entry is in use.
	/// </summary>
	public List<CCSoundSource> sources = new List<CCSoundSource>();

	public bool masterMute = false;

	private Dictionary<string, CCSoundGroup> groups = new Dictionary<string, CCSoundGroup>();
	private Dictionary<string, CCSoundVolumeGroup> volumeGroups = new Dictionary<string, CCSoundVolumeGroup>();

	/// <summary>
	/// The next handle to give out. _Play increments it for every source it allocates, so the first
	/// handle is 1 and -1 never clashes with a real handle.
	/// </summary>
	public int nextHandleId = 1;
	public Dictionary<int, CCSoundSource> handles = new Dictionary<int, CCSoundSource>();

	private bool paused = false;
	/// <summary>
	/// Holds the sources that the Paused setter itself paused, so unpausing resumes those sources
	/// and leaves the rest alone.
	/// </summary>
	private List<CCSoundSource> pausedSources = new List<CCSoundSource>();

	public float masterVolume = 1.0f;
	public float masterPitch = 1.0f;

	/// <summary>
	/// Static, so aliases are shared by every instance and are kept when InitBank reloads the bank.
	/// </summary>
	private static Dictionary<string, string> aliasesMap = new Dictionary<string, string>();


	// NOTE: cache frequently queryed data
	private CCSoundVolumeGroup cachedBGMVolumeGroup;
	private CCSoundVolumeGroup cachedSFXVolumeGroup;


	// NOTE: the way to manage CCSoundSource's volume, pitch and mute is as follows.
	//	If you change member of source, it does not immediately changed.
	//	You should invoke source.UpdateVolume() or source.UpdatePitch(), to reflect changes.


	#region manage master settings
	public float Volume
	{
		get { return masterVolume; }
		set
		{
			// Sources are refreshed only when the value really changes. Free sources, whose clip
			// is null, are skipped.
			if (value != masterVolume)
			{
				masterVolume = value;

				for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
				{
					CCSoundSource source = sources[iSource];
					if (source.clip != null)
					{
						source.UpdateVolume();
					}
				}
			}
		}
	}

	public float Pitch
	{
		get { return masterPitch; }
		set
		{
			if (value != masterPitch)
			{
				masterPitch = value;

				for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
				{
					CCSoundSource source = sources[iSource];
					if (source.clip != null)
					{
						source.UpdatePitch();
					}
				}
			}
		}
	}

	public bool Mute
	{
		get { return masterMute; }
		set
		{
			if (value != masterMute)
			{
				masterMute = value;

				for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
				{
					CCSoundSource source = sources[iSource];
					if (source.clip != null)
					{
						source.UpdateVolume();
					}
				}
			}
		}
	}


	#endregion

	#region pause
	public bool Paused
	{
		get {	return paused; }
		set
		{
			if (value != paused)
			{
				paused = value;

				// While paused, _Play returns at once, so no new sound starts until Paused is set
				// to false.
				if (paused)
				{
					for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
					{
						CCSoundSource source = sources[iSource];
						
						// A source that was already paused is left out of the list, so unpausing
						// will not resume it.
						if (source.clip != null && source.Playing && !source.paused)
						{
							source.Pause();
							pausedSources.Add(source);
						}
					}
				}
				else
				{
					for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
					{
						CCSoundSource source = sources[iSource];
						
						// Resume checks the paused flag, because a paused source does not report
						// Playing, and resumes only the sources this system paused.
						if (source.clip != null && source.paused && pausedSources.Contains(source))
						{
							source.Resume();
						}
					}
					// The list is cleared on unpause so that a later pause starts with an empty
					// list.
					pausedSources.Clear();
				}
			}
		}
	}
	#endregion


	// Makes the game object persist over loads.
	protected override void Awake()
	{ 
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}


	#region initialize
	public void Init()
	{
		// The template has to be loaded before PreAllocateSources clones it. InitBank destroys
		// every pooled source, so preallocation must come after InitBank.
		soundSourceTemplate = DownloadableAssets.Get<GameObject>("sounds/soundsource");
		
		InitListener();
		InitBank();

		PreAllocateSources(32);
	}

	private void InitBank()
	{
		// Playing sources are stopped before their game objects are destroyed.
		StopAll();

		DestroyAllSources();

		groups.Clear();
		volumeGroups.Clear();
		
		bank = DownloadableAssets.Get<CCSoundBank>("sounds/bank");
		// PostLoad builds the bank's name maps and links. GetClip in _Play depends on them.
		bank.PostLoad();
		
		for (int i=0, n=bank.groups.Count; i<n; ++i)
		{
			var clipGroup = bank.groups[i];
			
			AddGroup(clipGroup);
		}
		
		// Parents are linked in a second pass, after every group exists, so a parent listed after
		// its child still resolves. A parent name that matches no group leaves parentGroup null.
		foreach (var pair in groups)
		{
			var group = pair.Value;
			
			group.parentGroup = GetGroup(group.clipGroup.parentGroupName);
		}
		
		// Every volume-group name used by a clip becomes a child of "root". Names that repeat
		// across clips are registered once.
		var rootVolumeGroup = AddVolumeGroup("root", null);
		for (int i=0, n=bank.clips.Count; i<n; ++i)
		{
			var clip = bank.clips[i];
			
			var volumeGroup = GetVolumeGroup(clip.volumeGroupName);
			if (volumeGroup == null)
				AddVolumeGroup(clip.volumeGroupName, rootVolumeGroup);
		}
	}

	private CCSoundGroup AddGroup(CCSoundClipGroup clipGroup)
	{
		string groupName = clipGroup.name;
		CCSoundGroup group = null;
		// When a name repeats, the first group is kept and returned, and later clip groups with
		// that name are ignored.
		if (!groups.TryGetValue(groupName, out group))
		{
			group = new CCSoundGroup();
			
			group.parentGroup = null;
			group.clipGroup = clipGroup;
			groups.Add(groupName, group);
		}
		
		return group;
	}
	
	private CCSoundGroup GetGroup(string name)
	{
		CCSoundGroup group = null;
		if (groups.TryGetValue(name, out group))
			return group;
		return null;
	}
	
	private CCSoundVolumeGroup AddVolumeGroup(string name, CCSoundVolumeGroup parentGroup)
	{
		CCSoundVolumeGroup volumeGroup = null;
		// As with AddGroup, the first volume group registered under a name wins. A later call does
		// not change its parent.
		if (!volumeGroups.TryGetValue(name, out volumeGroup))
		{
			volumeGroup = new CCSoundVolumeGroup();
			
			volumeGroup.parentGroup = parentGroup;
			volumeGroup.name = name;
			volumeGroups.Add(name, volumeGroup);
		}
		
		return volumeGroup;
	}
	
	private CCSoundVolumeGroup GetVolumeGroup(string name)
	{
		CCSoundVolumeGroup volumeGroup = null;
		if (volumeGroups.TryGetValue(name, out volumeGroup))
			return volumeGroup;
		return null;
	}

	/// <summary>
	/// Makes sure an audio listener exists. It prefers the main camera and falls back to any
	/// camera, and does nothing if there is no camera. The found or added listener is not kept.
	/// </summary>
	private void InitListener()
	{
		AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
		
		if (listener == null)
		{
			Camera cam = Camera.main;
			if (cam == null)
				cam = FindObjectOfType(typeof(Camera)) as Camera;
			
			if ((cam != null) && (cam.gameObject.GetComponent<AudioListener>() == null))
				listener = cam.gameObject.AddComponent<AudioListener>();
		}
	}
	#endregion


	#region play
	public static void Play(string clipName, float volume = 1.0f, float pitch = 1.0f, float delay = 0.0f, float fadeInDuration = 0.0f, float fadeInDelay = 0.0f)
	{
		// NOTE: ignore returned handle
		Instance._Play(clipName, volume, pitch, delay, fadeInDuration, fadeInDelay);
	}
	
	/// <summary>
	/// Resolves the alias, refuses when there is no bank, when paused, when the clip is unknown or
	/// when its group is disabled, and stops any playing bgm. It then applies the minimum-gap rule,
	/// allocates a source, gives it a handle, randomizes the clip's settings and starts it.
	/// </summary>
	private void _Play(string clipName, float volume, float pitch, float delay, float fadeInDuration, float fadeInDelay)
	{
		// NOTE: convert encoded name to behind name
		clipName = GetAlias(clipName);
		
		// NOTE: if this sound system cannot find bank, do nothing
		if (bank == null)
			return;
		
		// NOTE: if the system is paused, do nothing
		if (paused)
			return;
		
		// NOTE: if target clip has no setting, log an error and stop playing sound
		CCSoundClip clip = bank.GetClip(clipName);
		if (clip == null)
		{
			Debug.LogError(string.Format("Cannot find out clip '{0}'", clipName));
			return;
		}
		
		// NOTE: if group of target clip has been set to 'disabled', do nothing
		CCSoundGroup group = GetGroup(clip.group.name);
		// IsDisabled also checks the parent groups, so disabling a parent silences every child
		// group.
		if (group.IsDisabled())
			return;
		
		// NOTE: turn off playing bgm
		if (clip.group.name == "bgm")
		{
			// The fade-in duration and delay of the new clip are passed as the fade-out of the old
			// bgm, so the two overlap. The stop happens before the gap and polyphony checks, so it
			// takes place even if the new clip is then refused.
			for (int iSource = 0, sourceN = sources.Count; iSource < sourceN; ++iSource)
			{
				var source = sources[iSource];
				if ((source.clip != null) && source.Playing
				    && (source.clip.group.name == "bgm"))
				{
					source.Stop(fadeInDuration, fadeInDelay);
				}
			}
		}
		
		// NOTE: if this call is frequently call, do nothing
		// NOTE: polyphony policy e.g. cannot play blah if onto call blah within 0.1sec.
		bool offlimitGab = false;
		// Uses real time, so the gap does not depend on the game's time scale. Example: minPlayGab
		// 0.1, last play at 5.00, now 5.05, so the duration is 0.05, which is below 0.1, and the
		// call is ignored. A lastPlayedTime of 0 means the clip has never played.
		float t = Time.realtimeSinceStartup;
		if (clip.lastPlayedTime > 0.0f)
		{
			float duration = t - clip.lastPlayedTime;
			if (duration < clip.minPlayGab)
			{
				offlimitGab = true;
			}
		}
		
		if (!offlimitGab)
		{
			// NOTE: allocate one source and isssue playing
			CCSoundSource source = AllocateSource(clip);
			if (source != null)
			{
				// NOTE: implicit handle allocation
				int handle = nextHandleId++;
				// AllocateSource has just set the handle to -1. It is replaced here, and the
				// source is recorded in handles.
				handles.Add(handle, source);
				source.handle = handle;
				
				// NOTE: randomize volume
				if (clip.randomVolumeRange != 0.0f)
				{
					// Example: volume 0.9 with range 0.2 gives a value from 0.7 to 1.1, which is
					// then clamped to at most 1.
					volume += Random.Range(-clip.randomVolumeRange, clip.randomVolumeRange);
					volume = Mathf.Clamp01(volume);
				}
				
				// NOTE: randomize time
				float time = 0.0f;
				if (clip.randomStartTime == true)
				{
					time = Random.Range(0.0f, clip.audioClip.length);
				}
				
				// NOTE: randomize pitch
				if (clip.randomPitchRange != 0.0f)
				{
					// The range is in semitones. With range 2 the factor lies between 2^(-2/12),
					// about 0.891, and 2^(2/12), about 1.122, and it multiplies the caller's
					// pitch.
					pitch = pitch*CCSoundClip.TransformPitch(Random.Range(-clip.randomPitchRange, clip.randomPitchRange));
				}
				
				// NOTE: randomize delay
				if (clip.randomDelayTime != 0.0f)
				{
					delay += Random.Range(0.0f, clip.randomDelayTime);
				}
				
				// NOTE: apply to sound source
				source.Loop = clip.loop;
				source.Volume = volume;
				source.Pitch = pitch;
				// The start offset is set before Play so that playback begins at the random
				// position.
				source.audioSource.time = time;
				source.Play(delay, fadeInDuration, fadeInDelay);
				
				// NOTE: save time this clip was playing
				clip.lastPlayedTime = t;
			}
		}
	}

	private void PreAllocateSources(int count)
	{
		for (int i=0; i<count; ++i)
		{
			var source = new CCSoundSource();
			
			source.gameObject = Instantiate(soundSourceTemplate) as GameObject;
			source.audioSource = source.gameObject.GetComponent<AudioSource>();
			
			// Pooled sources survive scene loads, just like this singleton.
			DontDestroyOnLoad(source.gameObject);

			sources.Add(source);
		}
	}
	
	private void DestroyAllSources()
	{
		for (int i=0; i<sources.Count; ++i)
		{
			if (sources[i].gameObject != null)
			{
				// DestroyImmediate removes the objects at once, before the pool is rebuilt in the
				// same call chain.
				DestroyImmediate(sources[i].gameObject);
				sources[i].gameObject = null;
			}
		}
		
		sources.Clear();
	}
	
	private CCSoundSource AllocateSource(CCSoundClip clip)
	{
		// NOTE: polyphony policy. max limited by clip itself.
		if (clip.maxPolies > 0)
		{
			int playingCount = 0;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				var source = sources[iSource];
				if ((source.clip == clip) && source.Playing)
				{
					++playingCount;
				}
			}
			
			if (playingCount >= clip.maxPolies)
				return null;
		}
		
		CCSoundSource freeSource = null;
		// Picks the first free slot.
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			if (source.clip == null)
			{
				freeSource = source;
				break;
			}
		}
		
		// NOTE: if cannot find out any slots, try allocate new source
		if ((freeSource == null) && (clip.maxPolies <= 0))
		{
			Debug.LogWarning(string.Format("warning: allocate new sound source slot for '{0}'", clip.name));
			
			freeSource = new CCSoundSource();
			
			freeSource.gameObject = Instantiate(soundSourceTemplate) as GameObject;
			freeSource.audioSource = freeSource.gameObject.GetComponent<AudioSource>();
			
			DontDestroyOnLoad(freeSource.gameObject);
			
			sources.Add(freeSource);
		}
		
		// NOTE: initialize a source for playing
		if (freeSource != null)
		{
			// Resets the per-play state. Volume and pitch go back to 1 until _Play sets the
			// caller's values, and handle is -1 until _Play assigns one.
			freeSource.allocatedTime = Time.time;
			freeSource.handle = -1;	// NOTE: no handle
			freeSource.group = GetGroup(clip.group.name);
			freeSource.clip = clip;
			freeSource.volume = 1.0f;
			freeSource.volumeGroup = GetVolumeGroup(clip.volumeGroupName);
			freeSource.pitch = 1.0f;
			freeSource.gameObject.name = clip.name;
		}
		
		return freeSource;
	}
	#endregion


	#region manage master volume
	public static float GetMaterVolume()
	{
		return Instance._GetMasterVolume();
	}
	
	public static float SetMasterVolume(float newMasterVolume)
	{
		return Instance._SetMasterVolume(newMasterVolume);
	}

	private float _GetMasterVolume()
	{
		return masterVolume;
	}
	
	private float _SetMasterVolume(float newMasterVolume)
	{
		// Returns the value held before the call. Example: changing 0.5 to 0.8 returns 0.5. It
		// returns the same even when nothing changes.
		float outMasterVolume = masterVolume;
		if (newMasterVolume != masterVolume)
		{
			masterVolume = newMasterVolume;
			
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null)
				{
					source.UpdateVolume();
				}
			}
		}
		return outMasterVolume;
	}
	#endregion
	
	#region manage master mute
	public static bool GetMute()
	{
		return Instance._GetMute();
	}
	
	public static bool SetMute(bool newMute)
	{
		return Instance._SetMute(newMute);
	}
	
	private bool _GetMute()
	{
		return masterMute;
	}
	
	private bool _SetMute(bool newMute)
	{
		// Returns the mute state held before the call, as _SetMasterVolume does.
		bool outMasterMute = masterMute;
		if (newMute != masterMute)
		{
			masterMute = newMute;
			
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null)
				{
					source.UpdateVolume();
				}
			}
		}
		return outMasterMute;
	}
	#endregion
	
	#region manage master pitch
	public float GetMasterPitch()
	{
		return Instance._GetMasterPitch();
	}
	
	public float SetMasterPitch(float newMasterPitch)
	{
		return Instance._SetMasterPitch(newMasterPitch);
	}
	
	public float _GetMasterPitch()
	{
		return masterPitch;
	}
	
	public float _SetMasterPitch(float newMasterPitch)
	{
		float outMasterPitch = masterPitch;
		if (newMasterPitch != masterPitch)
		{
			masterPitch = newMasterPitch;
			
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null)
				{
					source.UpdatePitch();
				}
			}
		}
		return outMasterPitch;
	}
	#endregion


	#region manage group volume
	public static float GetGroupVolume(string groupName)
	{
		return Instance._GetGroupVolume(groupName);
	}

	public static void SetGroupVolume(string groupName, float newVolume)
	{
		Instance._SetGroupVolume(groupName, newVolume);
	}

	private float _GetGroupVolume(string groupName)
	{
		var group = GetGroup(groupName);
		// An unknown group name reads as volume 0 here, as pitch 0 in _GetGroupPitch and as muted
		// in _GetGroupMute.
		return (group != null) ? group.volume : 0.0f;
	}
	
	private void _SetGroupVolume(string groupName, float newVolume)
	{
		var group = GetGroup(groupName);
		if (group != null)
		{
			group.volume = newVolume;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				// Only sources whose group is exactly this one are refreshed. Sources in child
				// groups are not matched by this check.
				if (source.clip != null && source.group == group)
				{
					source.UpdateVolume();
				}
			}
		}
	}
	#endregion
	
	#region manage group pitch
	public static float GetGroupPitch(string groupName)
	{
		return Instance._GetGroupPitch(groupName);
	}
	
	public static void SetGroupPitch(string groupName, float newPitch)
	{
		Instance._SetGroupPitch(groupName, newPitch);
	}
	
	private float _GetGroupPitch(string groupName)
	{
		var group = GetGroup(groupName);
		return (group != null) ? group.pitch : 0.0f;
	}
	
	private void _SetGroupPitch(string groupName, float newPitch)
	{
		var group = GetGroup(groupName);
		if (group != null)
		{
			group.pitch = newPitch;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null && source.group == group)
				{
					source.UpdatePitch();
				}
			}
		}
	}
	#endregion
	
	#region manage group mute
	public bool GetGroupMute(string groupName)
	{
		return Instance._GetGroupMute(groupName);
	}
	
	public void SetGroupMute(string groupName, bool newMute)
	{
		Instance._SetGroupMute(groupName, newMute);
	}
	
	private bool _GetGroupMute(string groupName)
	{
		var group = GetGroup(groupName);
		return (group != null) ? group.mute : true;
	}
	
	private void _SetGroupMute(string groupName, bool newMute)
	{
		var group = GetGroup(groupName);
		if (group != null)
		{
			group.mute = newMute;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null && source.group == group)
				{
					source.UpdateVolume();
				}
			}
		}
	}
	#endregion

	#region manage volume group
	/// <summary>
	/// Shortcuts for the "bgm" and "sfx" volume groups, which InitBank creates only when some clip
	/// names them.
	/// </summary>
	public bool bgmMute
	{
		get { return GetVolumeGroupMute("bgm");  }
		set { SetVolumeGroupMute("bgm", value); }
	}
	
	public float bgmVolume
	{
		get { return GetVolumeGroupVolume("bgm"); }
		set { SetVolumeGroupVolume("bgm", value); }
	}

	public bool sfxMute
	{
		get { return GetVolumeGroupMute("sfx"); }
		set { SetVolumeGroupMute("sfx", value); }
	}
	
	public float sfxVolume
	{
		get { return GetVolumeGroupVolume("sfx"); }
		set { SetVolumeGroupVolume("sfx", value); }
	}

	public float GetVolumeGroupVolume(string volumeGroupName)
	{
		return Instance._GetVolumeGroupVolume(volumeGroupName);
	}
	public void SetVolumeGroupVolume(string volumeGroupName, float newVolume)
	{
		Instance._SetVolumeGroupVolume(volumeGroupName, newVolume);
	}
	public bool GetVolumeGroupMute(string volumeGroupName)
	{
		return Instance._GetVolumeGroupMute(volumeGroupName);
	}
	public void SetVolumeGroupMute(string volumeGroupName, bool newMute)
	{
		Instance._SetVolumeGroupMute(volumeGroupName, newMute);
	}
	
	float _GetVolumeGroupVolume(string volumeGroupName)
	{
		var volumeGroup = GetVolumeGroup(volumeGroupName);
		return (volumeGroup != null) ? volumeGroup.volume : 0.0f;
	}
	void _SetVolumeGroupVolume(string volumeGroupName, float newVolume)
	{
		var volumeGroup = GetVolumeGroup(volumeGroupName);
		if (volumeGroup != null)
		{
			volumeGroup.volume = newVolume;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null && source.volumeGroup == volumeGroup)
				{
					source.UpdateVolume();
				}
			}
		}
	}
	
	bool _GetVolumeGroupMute(string volumeGroupName)
	{
		var volumeGroup = GetVolumeGroup(volumeGroupName);
		// An unknown volume group reads as muted, and its volume reads as 0.
		return (volumeGroup != null) ? volumeGroup.mute : true;
	}
	void _SetVolumeGroupMute(string volumeGroupName, bool newMute)
	{
		var volumeGroup = GetVolumeGroup(volumeGroupName);
		if (volumeGroup != null)
		{
			volumeGroup.mute = newMute;
			for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
			{
				CCSoundSource source = sources[iSource];
				if (source.clip != null && source.volumeGroup == volumeGroup)
				{
					source.UpdateVolume();
				}
			}
		}
	}
	#endregion

	#region do something for all playing sources
	public void ForEachSourcesInClip(string name, System.Action<CCSoundSource> action)
	{
		Instance._ForEachSourcesInClip(name, action);
	}
	
	public static void ForEachSourcesInGroup(string groupName, System.Action<CCSoundSource> action)
	{
		Instance._ForEachSourcesInGroup(groupName, action);
	}

	private void _ForEachSourcesInClip(string name, System.Action<CCSoundSource> action)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			CCSoundSource source = sources[iSource];
			if (source.clip != null && source.clip.name == name)
			{
				action(source);
			}
		}
	}
	
	private void _ForEachSourcesInGroup(string groupName, System.Action<CCSoundSource> action)
	{
		var group = GetGroup(groupName);
		if (group == null)	return;
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			
			// IsChildOf counts the group itself and all its descendants, so sources in child
			// groups are included too.
			if ((source.clip != null) &&	source.clip.group.IsChildOf(group.clipGroup))
			{
				action(source);
			}
		}
	}
	#endregion

	#region active source information
	public static CCSoundSource GetBGMSource()
	{
		return Instance._GetBGMSource();
	}
	
	private CCSoundSource _GetBGMSource()
	{
		var bgmGroup = GetGroup("bgm");
		if (bgmGroup == null)	return null;

		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			
			// Returns the first playing source whose clip group is bgm or a descendant of it.
			if ((source.clip != null) && source.Playing &&
			    source.clip.group.IsChildOf(bgmGroup.clipGroup))
			{
				return source;
			}
		}
		return null;
	}
	
	public static bool IsPlaying(string name)
	{
		return Instance._IsPlaying(name);
	}

	private bool _IsPlaying(string name)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			CCSoundSource source = sources[iSource];
			// The answer comes from the first in-use source with this name. Later sources with the
			// same name are not checked.
			if (source.clip != null && source.clip.name == name)
			{
				return source.Playing;
			}
		}
		return false;
	}
	#endregion


	#region stop sound
	public static void StopAll(float fadeOutDuration = 0.0f, float fadeOutDelay = 0.0f)
	{
		Instance._StopAll(fadeOutDuration, fadeOutDelay);
	}
	
	private void _StopAll(float fadeOutDuration, float fadeOutDelay)
	{
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			CCSoundSource source = sources[iSource];
			if ((source.clip != null) && source.Playing)
			{
				source.Stop(fadeOutDuration, fadeOutDelay);
			}
		}
	}

	
	public static void Stop(string name, float fadeOutDuration = 0.0f, float fadeOutDelay = 0.0f)
	{
		Instance._Stop(name, fadeOutDuration, fadeOutDelay);
	}

	private void _Stop(string name, float fadeOutDuration, float fadeOutDelay)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			CCSoundSource source = sources[iSource];
			
			if (source.clip != null && source.clip.name == name && source.Playing)
			{
				source.Stop(fadeOutDuration, fadeOutDelay);
			}
		}
	}

	public static void StopInGroup(string groupName, float fadeOutDuration = 0.0f, float fadeOutDelay = 0.0f)
	{
		Instance._StopInGroup(groupName, fadeOutDuration, fadeOutDelay);
	}
	
	private void _StopInGroup(string groupName, float fadeOutDuration, float fadeOutDelay)
	{
		var group = GetGroup(groupName);
		if (group == null)
			return;
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			
			// NOTE: sources inherit group
			if ((source.clip != null) &&
			    source.clip.group.IsChildOf(group.clipGroup) &&
			    source.Playing)
			{
				source.Stop(fadeOutDuration, fadeOutDelay);
			}
		}
	}

	public static void StopLoopeds(float fadeOutDuration = 0.0f, float fadeOutDelay = 0.0f)
	{
		Instance._StopLoopeds(fadeOutDuration, fadeOutDelay);
	}
	
	private void _StopLoopeds(float fadeOutDuration, float fadeOutDelay)
	{
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			CCSoundSource source = sources[iSource];
			
			if ((source.clip != null) && source.Playing && source.clip.loop)
			{
				source.Stop(fadeOutDuration, fadeOutDelay);
			}
		}
	}
	#endregion


	#region manage sound group
	public static bool IsGroupDisabled(string groupName)
	{
		return Instance._IsGroupDisabled(groupName);
	}

	private bool _IsGroupDisabled(string groupName)
	{
		var group = GetGroup(groupName);
		// An unknown name counts as enabled. Otherwise the parent chain is walked, and a disabled
		// ancestor makes the group count as disabled.
		if (group == null)
			return false;
		
		while (group != null)
		{
			if (group.disabled)
				return true;
			
			group = group.parentGroup;
		}
		
		return false;
	}
	
	public static void SetGroupDisabled(string groupName, bool disabled)
	{
		Instance._SetGroupDisabled(groupName, disabled);
	}

	private void _SetGroupDisabled(string groupName, bool disabled)
	{
		var group = GetGroup(groupName);
		if (group != null)
		{
			if (disabled)
			{
				// Playing sounds in the group and its descendants are stopped before the flag is
				// set, and _Play refuses new ones afterwards.
				StopInGroup(groupName);
			}
			
			group.disabled = disabled;
		}
	}
	#endregion

	#region manage low-pass-filter
	public static void OffLowPassFilters()
	{
		Instance._OffLowPassFilters();
	}
	
	void _OffLowPassFilters()
	{
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			// Every pooled source is visited, free ones included.
			AudioLowPassFilter filter = source.gameObject.GetComponent<AudioLowPassFilter>();
			if (filter != null)
			{
				filter.enabled = false;
			}
		}
	}
	
	public static bool SetLowPassFilter(string name, bool on)
	{
		return Instance._SetLowPassFilter(name, on);
	}
	
	bool _SetLowPassFilter(string name, bool on)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			// Only the first playing source with this name that carries a filter is changed. Its
			// previous enabled state is returned, or false when there is no such source.
			if ((source.clip != null) && (source.clip.name == name) && source.Playing)
			{
				AudioLowPassFilter filter = source.gameObject.GetComponent<AudioLowPassFilter>();
				if (filter != null)
				{
					bool previous = filter.enabled;
					filter.enabled = on;
					return previous;
				}
			}
		}
		
		return false;
	}
	#endregion


	public static void SetSmoothVolume(string name, float targetVolume, float duration, float delay = 0.0f)
	{
		Instance._SetSmoothVolume(name, targetVolume, duration, delay);
	}
	
	public static void ClearSmoothVolume(string name)
	{
		Instance._ClearSmoothVolume(name);
	}

	private void _SetSmoothVolume(string name, float targetVolume, float duration, float delay)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			// Only playing sources are affected. Sources that are stopped or paused are skipped.
			if ((source.clip != null) &&
			    (source.clip.name == name) &&
			    source.Playing)
			{
				source.SetSmoothVolume(targetVolume, duration, delay);
			}
		}
	}
	
	private void _ClearSmoothVolume(string name)
	{
		name = GetAlias(name);
		
		for (int iSource=0, sourceN=sources.Count; iSource<sourceN; ++iSource)
		{
			var source = sources[iSource];
			if ((source.clip != null) &&
			    (source.clip.name == name) &&
			    source.Playing)
			{
				source.ClearSmoothVolume();
			}
		}
	}


	void Update()
	{
		for (int i=0, n=sources.Count; i<n; ++i)
		{
			var source = sources[i];
			if (source.clip != null)
			{
				if (source.Playing)
				{
					source.Update();
				}
				else if (source.paused == false)
				{
					source.clip = null;
				}
			}
		}
	}
	

	#region clip name trnaslate map
	public static void SetAlias(string name, string alias)
	{
		// Setting a name that already has an alias replaces the old alias.
		if (aliasesMap.ContainsKey(name))
		{
			aliasesMap.Remove(name);
		}
		
		aliasesMap.Add(name, alias);
	}
	
	public static void ClearAlias(string name)
	{
		if (aliasesMap.ContainsKey(name))
		{
			aliasesMap.Remove(name);
		}
	}

	public static void ClearAliases()
	{
		aliasesMap.Clear();
	}

	public static string GetAlias(string name)
	{
		string outName = name;
		// Only one lookup is made, so aliases are not followed in a chain. A name with no alias is
		// returned unchanged.
		if (aliasesMap.TryGetValue(name, out outName))
		{
			return outName;
		}
		return name;
	}
	#endregion
}
