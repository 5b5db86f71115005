using UnityEngine;

/// <summary>
/// The runner's jump, a parabola as SwimControler's and DropControler's: a push that falls by
/// 0.98 for each unit of scaled time (17 units a second). It ends on the ground.
/// </summary>
public class JumpControler
{
	private Character mCharacter;
	private float mElapsedTime;
	private float mJumpPowor;
	private float mTimeScale = 17f;
	private bool mIsIng;

	public JumpControler(Character character)
	{
		mCharacter = character;
	}

	public bool IsIng
	{
		get { return mIsIng; }
	}

	/// <summary>
	/// Jumps from where the runner is.
	/// </summary>
	public void BeginJump()
	{
		Begin(10f);
	}

	/// <summary>
	/// Falls from where the runner is, as off the edge of the ground.
	/// </summary>
	public void BeginFall()
	{
		Begin(0f);
	}

	private void Begin(float power)
	{
		mIsIng = true;
		mElapsedTime = 0f;
		mJumpPowor = power;
		mCharacter.ChangeControl(Character.CONTROL.JUMP);
		mCharacter.PlayAnimation(CharacterModel.TYPE.JUMP);
	}

	public void Stop()
	{
		mIsIng = false;
	}

	public void Process()
	{
		// Another control that took the runner (a skill) has ended the jump.
		if (mCharacter.Control != Character.CONTROL.JUMP)
			mIsIng = false;
		if (!mIsIng)
			return;

		Vector3 position = mCharacter.Transform.position;
		mElapsedTime += Time.deltaTime * mTimeScale;
		// The push is per frame at 60 frames a second, so the height does not depend on the frame rate.
		float amount = mJumpPowor - 0.98f * mElapsedTime;
		position.y += amount * Time.deltaTime * 60f;

		if (amount < 0f && position.y <= mCharacter.GroundPosition)
		{
			position.y = mCharacter.GroundPosition;
			mIsIng = false;
			mCharacter.Transform.position = position;
			mCharacter.Land();
			return;
		}
		mCharacter.Transform.position = position;
	}
}
