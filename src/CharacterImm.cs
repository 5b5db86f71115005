using UnityEngine;

/// <summary>
/// Base of the runner's own skill (the character_* components). Character calls the hooks; the
/// base versions do nothing.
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

	public virtual void MouseDown()
	{
	}

	public virtual void MouseUp()
	{
	}

	public virtual void MouseClick()
	{
	}

	public virtual void SetDamage(Hurdle other)
	{
	}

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

	public virtual void DecreaseCandyTime()
	{
	}
}
