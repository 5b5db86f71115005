/// <summary>
/// A shadow under a level object.
/// </summary>
public class Shadow : CCPoolable
{
}
