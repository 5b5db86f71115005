/// <summary>
/// How a pooled model is placed when spawned: one row of Resources/Data/ResourceDB.txt.
/// </summary>
public class CCResourceRecord
{
	/// <summary>
	/// Prefab name under Resources/Poolables/.
	/// </summary>
	public string modelName;
	/// <summary>
	/// Spawn depth.
	/// </summary>
	public float z;
	/// <summary>
	/// When set, the spawn x is moved right by half the image width.
	/// </summary>
	public bool centerPivot;
	/// <summary>
	/// Width in 32-unit cells.
	/// </summary>
	public int imageSizeX;
}
