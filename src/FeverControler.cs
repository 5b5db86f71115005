/// <summary>
/// The runner's fever.
/// </summary>
public class FeverControler
{
	public bool IsIng;

	/// <summary>
	/// True while the fever scene is shown.
	/// </summary>
	public bool IsFeverScene;
}
