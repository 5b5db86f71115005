/// <summary>
/// An owned partner: its PARTNER id and level (1 to 10).
/// </summary>
public class AHCandymonInfo
{
	public int Sid;
	public int level;

	public AHCandymonInfo(int sid, int level)
	{
		this.Sid = sid;
		this.level = level;
	}

	/// <summary>
	/// The partner's skill row, or null when the partner or its skill is not in the tables.
	/// </summary>
	public SysTable.PARTNERSKILL Skill
	{
		get
		{
			SysTable.PARTNER partner = SysTable.TryGet<SysTable.PARTNER>(Sid);
			if (partner == null)
				return null;
			return SysTable.TryGet<SysTable.PARTNERSKILL>(partner.Skill);
		}
	}

	public int SkillLevel
	{
		get { return level; }
	}
}
