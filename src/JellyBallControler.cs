/// <summary>
/// The runner's jelly ball.
/// </summary>
public class JellyBallControler
{
	public bool IsIng;
}
