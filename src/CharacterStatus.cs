/// <summary>
/// The runner's status values for the run.
/// </summary>
public class CharacterStatus
{
	/// <summary>
	/// Fraction added to the fever speed.
	/// </summary>
	public float AddFeverSpeed;

	/// <summary>
	/// Fraction added to the level speed.
	/// </summary>
	public float AddSpeed;

	public float MaxCandyTime;
	public float BoostCandyTime;
	public float CandyTime;
}
