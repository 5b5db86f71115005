using UnityEngine;

/// <summary>
/// Base of the runner's own skill (the character_* components). Character calls the hooks; the
/// base versions are the runner's plain behaviour.
/// </summary>
public class CharacterImm : MonoBehaviour
{
	protected Character mCharacter;

	public virtual void Awake()
	{
		mCharacter = Character.Self;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Called once the runner's models exist.
	/// </summary>
	public virtual void StartGame()
	{
	}

	public virtual void FeverEntered()
	{
	}

	public virtual void FerverExited()
	{
	}

	/// <summary>
	/// A press dives in water and climbs in winged flight; a release rises and sinks.
	/// </summary>
	public virtual void MouseDown()
	{
		mCharacter.Press(true);
	}

	public virtual void MouseUp()
	{
		mCharacter.Press(false);
	}

	/// <summary>
	/// A tap jumps.
	/// </summary>
	public virtual void MouseClick()
	{
		mCharacter.Jump();
	}

	/// <summary>
	/// A hurdle met: the line drops its tailers, the damage comes off the candy time and play slows a
	/// moment; the runner shows its hurt pose and is briefly invincible, or with no candy left dies
	/// the hurdle death.
	/// </summary>
	public virtual void SetDamage(Hurdle other)
	{
		mCharacter.DropTailers();
		mCharacter.Status.CandyTime -= other.mData.candytime_damage;
		mCharacter.mSpeedControler.SetDamage();
		mCharacter.PlayAnimation(CharacterModel.TYPE.RUN_DAMAGE);
		if (mCharacter.Status.CandyTime <= 0f)
		{
			mCharacter.mDeadControler.SetDead(DeadControler.TYPE.DAMAGE);
			mCharacter.BeginDead();
			return;
		}
		mCharacter.PlayQueuedAnimation(CharacterModel.TYPE.RUN);
		mCharacter.SetInvincible(1f, Color.white);
	}

	/// <summary>
	/// A jet bubble has begun.
	/// </summary>
	public virtual void BeginJetBubble(JetBubbleControler.TYPE type)
	{
	}

	public virtual void BeginDead()
	{
	}

	public virtual void EndDead()
	{
	}

	/// <summary>
	/// True if the skill revived the runner.
	/// </summary>
	public virtual bool Resurrection()
	{
		return false;
	}

	/// <summary>
	/// No drain in fever; boost candy is used before candy.
	/// </summary>
	public virtual void DecreaseCandyTime()
	{
		if (mCharacter.mFeverControler.IsIng)
			return;

		if (mCharacter.Status.BoostCandyTime > 0f)
			mCharacter.Status.BoostCandyTime -= mCharacter.PerDecreaseCandyTime;
		else
			mCharacter.Status.CandyTime -= mCharacter.PerDecreaseCandyTime;
	}
}
