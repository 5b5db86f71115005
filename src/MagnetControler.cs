/// <summary>
/// The runner's item magnet.
/// </summary>
public class MagnetControler
{
	private int mDefaultStep;

	public void SetDefaultStep(int step)
	{
		mDefaultStep = step;
	}
}
