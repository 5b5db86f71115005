using UnityEngine;

/// <summary>
/// The runner. One instance per run, reached through Self. Holds the runner's state, its
/// controllers, its data and status, and the calls the followers, hurdles and skills make on it.
/// </summary>
public class Character : MonoBehaviour
{
	public enum CONTROL
	{
		RUN,
		JUMP,
		WING,
		WIRE,
		SWIM,
		DIVE,
		FEVER,
		DEAD,
		JELLYBALL,
		JET,
		SKILL,
	}

	public static Character Self;

	/// <summary>
	/// Cached transform; its world position is the runner position.
	/// </summary>
	public Transform Transform;

	/// <summary>
	/// Total distance run, compared with CTAction.DISTANCE by the followers.
	/// </summary>
	public float Distance;

	/// <summary>
	/// Ground or water surface y under the runner.
	/// </summary>
	public float GroundPosition;

	/// <summary>
	/// Layer indices. HitLayer is the layer the runner currently touches.
	/// </summary>
	public int GroundLayer;
	public int HitLayer;
	public int InWaterInLayer;
	public int InWaterLayer;
	public int InWaterOutLayer;
	public int WaterLayer;

	/// <summary>
	/// The tailer whose skill is running without having joined the line, or null.
	/// </summary>
	public Tailer SkillTailer;

	public Candymon mCandymon;

	public DeadControler mDeadControler;
	public FeverControler mFeverControler;
	public JellyBallControler mJellyBallControler;
	public JumpControler mJumpControler;
	public MagnetControler mMagnetControler;

	public CharacterModel[] mModels;

	public Vector3 mWingOffset;

	public float PerDecreaseCandyTime;

	public CharacterInfo Data;
	public CharacterStatus Status;

	public CapsuleCollider Collider;

	private CONTROL mControl = CONTROL.RUN;
	private CONTROL mLastControl = CONTROL.RUN;

	public CONTROL Control
	{
		get { return mControl; }
	}

	/// <summary>
	/// The control that was active before the last ChangeControl.
	/// </summary>
	public CONTROL LastControl
	{
		get { return mLastControl; }
	}

	/// <summary>
	/// World centre of the runner's hit box.
	/// </summary>
	public Vector3 Center
	{
		get { return Collider.bounds.center; }
	}

	private void Awake()
	{
		Self = this;
		Transform = transform;
		Collider = GetComponent<CapsuleCollider>();
		Status = new CharacterStatus();

		mDeadControler = new DeadControler(this);
		mFeverControler = new FeverControler();
		mJellyBallControler = new JellyBallControler();
		mJumpControler = new JumpControler();
		mMagnetControler = new MagnetControler();
	}

	public void ChangeControl(CONTROL control)
	{
		mLastControl = mControl;
		mControl = control;
	}

	/// <summary>
	/// Box overlap of the runner's hit box with the box at center with half extents halfSize.
	/// </summary>
	public bool Hit(Vector3 center, Vector3 halfSize)
	{
		Bounds bounds = Collider.bounds;
		return Helper.Contains(bounds.center - bounds.extents, bounds.center + bounds.extents, center, halfSize);
	}

	public void HitTailer(Tailer tailer)
	{
	}

	public void SetInvincible(float time, Color color, float x = 0f)
	{
	}

	public void ClearMonster(int scoreMul)
	{
	}

	public void PlayAnimation(CharacterModel.TYPE type)
	{
	}

	public void PlayAnimation(string name, bool loop)
	{
	}

	public void PlayQueuedAnimation(CharacterModel.TYPE type)
	{
	}

	public bool IsPlaying(CharacterModel.TYPE type)
	{
		return false;
	}

	public bool IsPlay(string name)
	{
		return false;
	}

	public void BeginDead()
	{
	}

	public void EndDead()
	{
	}

	public void Resurrection(float candyPower)
	{
	}

	/// <summary>
	/// The named bone of the runner's model, or null if there is none.
	/// </summary>
	public Spine.Bone FindBone(string name)
	{
		return null;
	}

	public void DiveUp()
	{
	}

	public void DiveDown()
	{
	}

	public void SetDiveColliderBounds()
	{
	}

	public void SetSwim()
	{
	}

	public void SwimDown()
	{
	}

	public void Swim()
	{
	}

	public void SetSwimColliderBounds()
	{
	}

	public void SetWing()
	{
	}

	public void SetDive()
	{
	}
}
