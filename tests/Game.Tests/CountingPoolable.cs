/// <summary>
/// A poolable that counts the hooks its pool runs.
/// </summary>
public class CountingPoolable : CCPoolable
{
	public int inits;
	public int spawns;
	public int unspawns;

	public override void Init() { inits++; }
	public override void Spawn() { spawns++; }
	public override void Unspawn() { unspawns++; }
}
