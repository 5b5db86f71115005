/// <summary>
/// The runner's jelly ball: for its time the runner floats in the ball (control JELLYBALL), the
/// followers gathered in with it and hurdles knocked away; at the end the line's tailers are shot
/// into bubble tailers, the followers go back to their places and the runner falls back to running.
/// </summary>
public class JellyBallControler
{
	private Character mCharacter;
	private Timer mElapsedTime = new Timer();
	private float mTime;
	private bool mIsIng;

	public JellyBallControler(Character character)
	{
		mCharacter = character;
	}

	public bool IsIng
	{
		get { return mIsIng; }
	}

	public void Begin(float time)
	{
		mIsIng = true;
		mTime = time;
		mElapsedTime.Reset();
		mCharacter.BeginMode(Character.CONTROL.JELLYBALL);
		foreach (Tailer follower in mCharacter.Followers())
			follower.JellyBallIn();
	}

	public void Process()
	{
		if (!mIsIng)
			return;

		mElapsedTime.Update();
		if (mElapsedTime.ElapsedTime >= mTime)
			End();
	}

	/// <summary>
	/// The jelly ball is over, at its time or at the runner's death.
	/// </summary>
	public void End()
	{
		if (!mIsIng)
			return;

		mIsIng = false;
		mCharacter.ShootJellyBalls();
		foreach (Tailer follower in mCharacter.Followers())
			follower.JellyBallOut();
		mCharacter.EndMode(Character.CONTROL.JELLYBALL);
	}
}
