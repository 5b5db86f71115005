/// <summary>
/// A volume option group ("bgm", "sfx") under "root".
/// </summary>
public class CCSoundVolumeGroup
{
	public string name;
	public CCSoundVolumeGroup parentGroup;
	public float volume = 1.0f;
	public bool mute;

	/// <summary>
	/// 0 when muted, otherwise volume times the parent's derived volume.
	/// </summary>
	public float DerivedVolume
	{
		get
		{
			if (mute)
				return 0.0f;

			float derivedVolume = volume;
			if (parentGroup != null)
				derivedVolume *= parentGroup.DerivedVolume;

			return derivedVolume;
		}
	}
}
