/// <summary>
/// The runner's data: its table row, its skill row and the skill level.
/// </summary>
public class CharacterInfo
{
	public SysTable.CHARACTER Data;
	public SysTable.CHARACTERSKILL Skill;
	public int SkillLevel;
}
