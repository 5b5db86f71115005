/// <summary>
/// A partner's data: its table row, its skill row and the skill level.
/// </summary>
public class PartnerInfo
{
	public SysTable.PARTNER Data;
	public SysTable.PARTNERSKILL Skill;
	public int SkillLevel;
}
