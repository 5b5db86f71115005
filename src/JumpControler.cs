/// <summary>
/// The runner's jump.
/// </summary>
public class JumpControler
{
	public void BeginJump()
	{
	}
}
