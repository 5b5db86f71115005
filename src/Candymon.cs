using UnityEngine;

/// <summary>
/// The runner's partner: a tailer that always follows the runner and uses its own skill.
/// </summary>
public class Candymon : Tailer
{
	/// <summary>
	/// The partner's data; hides Tailer.Data, which is a tailer row.
	/// </summary>
	public new PartnerInfo Data;

	/// <summary>
	/// The partner's Spine model.
	/// </summary>
	public Animatable Model;

	/// <summary>
	/// The partner skill's value at the partner's skill level.
	/// </summary>
	public float SkillValue
	{
		get { return Data.Skill.GetValue(Data.SkillLevel); }
	}
}
