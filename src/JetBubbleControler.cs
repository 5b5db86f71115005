/// <summary>
/// The runner's jet bubble: for its time the runner flies in the bubble (control JET) at jet
/// speed, the followers pushed out behind and hurdles knocked away; then the followers come back
/// and the runner falls back to running.
/// </summary>
public class JetBubbleControler
{
	public enum TYPE
	{
		ITEM,
	}

	private Character mCharacter;
	private Timer mElapsedTime = new Timer();
	private float mTime;
	private bool mIsIng;

	public JetBubbleControler(Character character)
	{
		mCharacter = character;
	}

	public bool IsIng
	{
		get { return mIsIng; }
	}

	public void Begin(TYPE type, float time)
	{
		mIsIng = true;
		mTime = time;
		mElapsedTime.Reset();
		mCharacter.BeginMode(Character.CONTROL.JET);
		mCharacter.mSpeedControler.StartJetBubble();
		foreach (Tailer follower in mCharacter.Followers())
			follower.JetBubbleOut();
		mCharacter.mImm.BeginJetBubble(type);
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
	/// The jet bubble is over, at its time or at the runner's death.
	/// </summary>
	public void End()
	{
		if (!mIsIng)
			return;

		mIsIng = false;
		mCharacter.mSpeedControler.EndJetBubble();
		foreach (Tailer follower in mCharacter.Followers())
			follower.JetBubbleIn();
		mCharacter.EndMode(Character.CONTROL.JET);
	}
}
