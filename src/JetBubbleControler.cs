/// <summary>
/// The runner's jet bubble.
/// </summary>
public class JetBubbleControler
{
	public enum TYPE
	{
	}
}
