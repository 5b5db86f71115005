using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Json = System.Collections.Generic.Dictionary<string,object>;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

/// <summary>
/// Pooled obstacle. Spawn registers it with HurdleManager for overlap tests; Hit, Tsunami and UFO
/// remove it again so one obstacle is never struck twice.
/// </summary>
public class Hurdle : Animatable
{
	/// <summary>
	/// 초기 상태. 기본 장애물이 나타나는 방법은 UFO에 의해 끌려오는 방법.
	/// </summary>
	public enum STATE
	{
		NONE,	//기본
		UFO,	//UFO에 매달려 있음.
	}
	/// <summary>
	/// 장애물 종류.
	/// </summary>
	public enum TYPE
	{
		NORMAL,		//기본형.
		GROWUP,		//보스장애물.붙어있다가 원래 크기로.
		MOVE,		//빔. 움직이기. 빔은 움직이기 말고 보스장애물처럼 나타나면서 급속히 커지고 다시 크기가 원래대로 돌아오고 싶다 하는데 맞나?
		UP,			//아래에서 위로.
		WIREUP,		//와이어 플렉스. 대기했다가 클래시. 기본에서 애니메이션만.
		DOWN		//위에서 팍! 밑으로.
	}
	
	/// <summary>
	/// 장애물 별 data.
	/// </summary>
	public SysTable.HURDLE mData;
	
	/// <summary>
	/// iTween에서 쓸 transform.
	/// </summary>
	public Transform Transform;
	/// <summary>
	/// 내 렌더러. 깜박임 금지.
	/// </summary>
	private Renderer mRenderer;
	/// <summary>
	/// 보스 장애물의 경우 마커 FX.
	/// </summary>
	private	FX	mFX;
	/// <summary>
	/// 장애물의 type.
	/// </summary>
	public	TYPE	mType;
	private	STATE	mState=STATE.NONE;
	/// <summary>
	/// initial position에 여전히 있는지에 따라 Hurdle을 Remove할지 말지를 결정.
	/// </summary>
	private	bool	mIsSpawn;
	/// <summary>
	/// 캐릭터에게 맞아서 날아갈 때.
	/// </summary>
	private bool mIsHit;
	/// <summary>
	/// height값을 다룰 때만 쓰는건가? HURDLE_DOWN, HURDLE_UP 만 쓰는거네
	/// </summary>
	private	float	mStartPosition;
	/// <summary>
	/// iTween으로 쓰일 예정이었던 목표지점. HURDLE_DOWN, HURDLE_UP 만 쓰는거네
	/// </summary>
	private	float	mTartgetPosition;
	/// <summary>
	/// HURDLE_DOWN, HURDLE_UP 만 쓰는거네.
	/// </summary>
	private	float	mArrivalTime;
	/// <summary>
	/// HURDLE_DOWN, HURDLE_UP 만 쓰는거네.
	/// </summary>
	private	float	mElapsedTime;
	/// <summary>
	/// 그림자.
	/// </summary>
	private	CCPoolable	mShadow;
	/// <summary>
	/// 그림자의 transform.
	/// </summary>
	private	Transform	mShadowTransform;
	/// <summary>
	/// 그림자의 position.
	/// </summary>
	private	Vector3		mShadowPosition;
	/// <summary>
	/// 글쿠이.
	/// </summary>
	private Transform	mUFOTarget;
	/// <summary>
	/// 글쿠이.
	/// </summary>
	private Vector3		mUFOStartPosition;
	/// <summary>
	/// 글쿠이.
	/// </summary>
	private float		mUFOTime;
	/// <summary>
	/// 글쿠이.
	/// </summary>
	private float		mUFOElapsedTime;
	/// <summary>
	/// WIREUP 계열 장애물에 쓰는 카운트.
	/// </summary>
	private float		mShowElapsedTime;
	/// <summary>
	/// 이 장애물이 Spawn된 이후로 몇번의 Update가 지났는지를 셈.
	/// </summary>
	private int			mUpdateCountSinceSpawned;
	/// <summary>
	/// 원래 localScale.
	/// </summary>
	private	Vector3		mLocalScale;
    /// <summary>
    /// Row id looked up in SysTable during Awake, so it must be set on the prefab before Awake
    /// runs.
    /// </summary>
    public int SID = 1;
	/// <summary>
	/// 이게 끝나면 업데이트 안해도 될 것 같은 bool값. BOOL값 안에서 작동함
	/// </summary>
	private bool mNeedUpdate = true;
	
	/// <summary>
	/// Collider가 가진 값으로 나중에 맞아서 날아갈 때 사용하게 될 center와 크기.
	/// 최종 목적지는 central offset으로 조정된다.
	/// </summary>
	private	Vector3		CenterOffset;
	/// <summary>
	/// Half extents of the collider bounds, narrowed in Awake to 45% width and 70% height so
	/// overlap tests are more forgiving than the art.
	/// </summary>
	private	Vector3		Size;

	public bool IsHit {
		get {
			return mIsHit;
		}
	}
	
	public Vector3 Center {
		get {
			return Transform.position + CenterOffset;
		}
	}
	
	public override void Init ()
	{

	}
	
	/// <summary>
	/// Resets every per-life flag before Show, because the pool reuses the same instance.
	/// </summary>
	public override void Spawn ()
	{
		HurdleManager.Self.Add (this);
		mIsSpawn = true;
		mIsHit = false;
		mNeedUpdate = true;
		mUpdateCountSinceSpawned = 0;
		mState = STATE.NONE;
		Show ();
	}
	
	/// <summary>
	/// Restores the scale captured in Awake, since the UFO pull shrinks it toward 0.2.
	/// </summary>
	public override void Unspawn ()
	{
		HurdleManager.Self.Remove (this);
		mIsSpawn = false;
		Transform.localScale = mLocalScale;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		Transform = transform;
		mRenderer = renderer;

		mData = SysTable.Get<SysTable.HURDLE>(SID);

		
		mLocalScale = Transform.localScale;
		// Bounds are read with the object at the origin, so bounds.center becomes an offset from
		// position. The collider is then destroyed, and later checks use the stored box.
		Transform.position = Vector3.zero;
		CenterOffset = collider.bounds.center;
		Size = collider.bounds.extents;

		Size.x *= 0.45f;
		Size.y *= 0.7f;
		
		Destroy (collider);
	}
	
	/// <summary>
	/// Box-to-box test against another object's center and half extents, using the narrowed Size.
	/// </summary>
	public bool Hit (Vector3 center, Vector3 size)
	{
		Vector3 myCenter = Transform.position + CenterOffset;
		Vector3 minPos = myCenter - Size;
		Vector3 maxPos = myCenter + Size;
		return Helper.Contains (minPos, maxPos, center, size);
	}

	void Start ()
	{
	}
	/// <summary>
	/// 장애물 이름따라서 애니메이션 재생하고 show하거나 흔들때리고 없어지거나등등함.
	/// </summary>
	public void Show ()
	{
		enabled = true;
		mRenderer.enabled = true;

		// The boss level is read from the name after the 11-character prefix, e.g. "bosshurdle_03"
		// gives level 3 and "fx/bosshurdlemarker_03". A suffix that is not a number throws. The
		// renderer stays hidden until Update reveals it at x <= 700.
		if (name.StartsWith ("bosshurdle_")) {
			int level = int.Parse (name.Substring (11));
			mFX = FXManager.Instance.Play (string.Format ("fx/bosshurdlemarker_{0:00}", level), Transform.position, false);
			mFX.SetAnimationSpeed (0f);
			mRenderer.enabled = false;
			mType = TYPE.GROWUP;
		} else if (name.StartsWith ("movinghurdle_")) {
			mType = TYPE.MOVE;
			PlayAnimation ("animation", true, 1f);
		} else {
			PlayAnimation ("Stay", true, 1f);
		}
		
		if (mType == TYPE.MOVE && HasAnimation ("RUN")) {
			PlayAnimation ("RUN", true, 1f);
		}
		
		// UP and DOWN start 480 units below or above their placed height and slide into it.
		// Arrival time grows with x: at x=840, (840-200)/320-1.4=0.6, so 0.6*8.5=5.1. Update also
		// advances time at 8.5 per second, so this takes 0.6 seconds. The value is clamped to
		// 0.1..0.7 seconds.
		if (mType == TYPE.UP || mType == TYPE.DOWN) {
			Vector3 p = Transform.position;
			mTartgetPosition = p.y;
			mArrivalTime = Mathf.Clamp ((p.x - 200f) / 320f - 1.4f, 0.1f, 0.7f) * 8.5f;
			mElapsedTime = 0f;
			mStartPosition = mTartgetPosition;
			
			if (mType == TYPE.UP) {
				mStartPosition -= 480f;
			} else {
				mStartPosition += 480f;
				PlayAnimation ("Fall", true, 1f);
			}
			
			p.y = mStartPosition;
			Transform.position = p;
		} else if (mType == TYPE.WIREUP) {
			mShowElapsedTime = 0f;
			if (HasAnimation ("in"))
				PlayAnimation ("in", false, 1f);
			else
				PlayAnimation ("animation", false, 1f);
			// Frozen on its first frame until Update lets the animation run after 0.4 seconds.
			SetAnimationSpeed (0f);
		}
	}
	
	private IEnumerator DeleyHide ()
	{
		yield return new WaitForSeconds (0.01f);
		Hide ();
	}
	
	/// <summary>
	/// Kills any running flight tween first, so it can't move the object after it is back in the
	/// pool.
	/// </summary>
	public void Hide ()
	{
		Holoville.HOTween.HOTween.Kill (Transform);
		enabled = false;
		mRenderer.enabled = false;

		//monster box ballon mode에서는 leveldata가 없으니 TYPE.MOVE로 임시 처리함.
		if (mType == TYPE.MOVE)
		{
			LevelViewer.Self.MakeManaged (gameObject);
		}
		
		pool.Unspawn (gameObject);
	}

	public void SetScore(){
		InGameManager.Self.Score += mData.PointBroken;
	}
	
	protected override void Update ()
	{
		base.Update ();
		mUpdateCountSinceSpawned++;
		// Stays true only between Spawn and the first Update.
		mIsSpawn = false;

		if (mState == STATE.UFO) {

			// For the first 30% of mUFOTime, the clock runs at half speed and the object only
			// moves. After that it also shrinks toward 0.2 scale, with z scale going to 0. The
			// target is 30 units above the UFO.
			float pause = mUFOTime * 0.3f;

			if (mUFOElapsedTime < pause) {
				mUFOElapsedTime += Time.deltaTime * 0.5f;
			} else {	
				mUFOElapsedTime += Time.deltaTime;
				Transform.localScale = Vector3.Lerp (Vector3.one, new Vector3 (0.2f, 0.2f, 0f), (mUFOElapsedTime - pause) / (mUFOTime - pause));
			}

			Transform.position = Vector3.Lerp (mUFOStartPosition, mUFOTarget.position + new Vector3 (0, 30f, 0), mUFOElapsedTime / mUFOTime);

			if (mUFOElapsedTime >= mUFOTime) {
				CCSys.Unspawn (gameObject);
			}
		} else {

			// Set once the arrival or wire-up animation has played, so those sounds and FX fire
			// only once.
			if(mNeedUpdate == false)
			{
				return;
			}

			if (mType == TYPE.GROWUP) {
				// GROWUP becomes NORMAL once revealed, so this branch runs a single time. mFX is
				// resumed and then dropped.
				if (Transform.position.x <= 700f) {
					mRenderer.enabled = true;
					PlayAnimation ("1", false, 1f);
					PlayQueuedAnimation ("2", true, 1f);
					mFX.SetAnimationSpeed (1f);
					mFX = null;
					mType = TYPE.NORMAL;

					CCSound.Play ("boss_bokbok");
				}
			} else if (mType == TYPE.MOVE) {
				// Checking for count 1 plays the sound only on the first Update after Spawn.
				if (mUpdateCountSinceSpawned == 1) {
					if (Transform.position.y > 100f) {
						CCSound.Play ("hurdle_shee");
					} else {
						CCSound.Play ("hurdle_dada");
					}
				}
				
				// A hit MOVE obstacle stops sliding so the HOTween flight path owns its position.
				if (mIsHit == false) {
					Vector3 position = Transform.position;
				
					position.x -= Time.deltaTime * 320f;
					Transform.position = position;
				
					if (position.x < -100f) {
						Hide ();
					}
				}
			} else if ((mType == TYPE.UP || mType == TYPE.DOWN) && mIsHit == false) {
				// A hit obstacle stops sliding into its height and does not land, as its flight path
				// owns its position.
			
				mElapsedTime += Time.deltaTime * 8.5f;
			
				float t = mElapsedTime / mArrivalTime;
				float height = Mathf.Lerp (mStartPosition, mTartgetPosition, t);
			
				Vector3 p = Transform.position;
				p.y = height;

				Transform.position = p;

				if (t >= 1f) {
					if (mType == TYPE.DOWN) {
						p.z -= 0.1f;
						FXManager.Instance.Play ("fx/hurdle_icem_fx", p, false);
						PlayAnimation ("Clash", false, 2f);
						PlayQueuedAnimation ("Stay", true, 1f);

						switch (mData.ID) {
						case 29:
							CCSound.Play ("hurdle_down01");							
							break;
						case 30:
							CCSound.Play ("hurdle_down02");
							break;
						case 12:
							CCSound.Play ("hurdle_down03");
							break;
						case 11:
							CCSound.Play ("hurdle_down04");
							break;
						case 19:
							CCSound.Play ("hurdle_down05");
							break;
						case 20:
							CCSound.Play ("hurdle_down06");
							break;
						}
					}

					mNeedUpdate = false;
				}
			} else if (mType == TYPE.WIREUP) {
				mShowElapsedTime += Time.deltaTime;

				if (mShowElapsedTime > 0.4f) {
					SetAnimationSpeed (1f);

					if(HasAnimation("Stay") == true)
						PlayQueuedAnimation("Stay", true, 1f);
					else if(HasAnimation("stay") == true)
						PlayQueuedAnimation("stay", true, 1f);

					switch(mData.ID)
					{
					
					case 5:
						CCSound.Play ("hurdle_up01");							
						break;
					case 21:
						CCSound.Play ("hurdle_up02");
						break;
					case 22:
						CCSound.Play ("hurdle_up03");
						break;
					case 27:
						CCSound.Play ("hurdle_up04");
						break;
					case 28:
						CCSound.Play ("hurdle_up05");
						break;
					}

					mNeedUpdate = false;
				}
			}
		}
	}

	//그림자는 임시로 제외함. 이펙트 위치 문제 등으로
	void UpdateShadow ()
	{
		float originY = Transform.position.y;
		
		mShadowPosition.x = Transform.position.x + CenterOffset.x;
		mShadowPosition.y = originY + 20f;
		
		float groundY = Helper.CheckCollider (mShadowPosition, 10f, 1 << Character.Self.GroundLayer);
		
		mShadowPosition.y = groundY;
		
		float distance = originY - groundY;
		
		if (distance > 0f) {
			distance = 1f / distance * 40f;

			if (distance > 1f) {
				distance = 1f;
			}
		} else {
			distance = 1f;
		}
		
		mShadowTransform.localScale = Helper.VEC3_ONE * distance;
		mShadowTransform.position = mShadowPosition;
	}
	
	/// <summary>
	/// 이거 호출되면 맵에서 장애물 없애버림.
	/// </summary>
	/// <param name="noScore"></param>
	public void Hit (bool noScore = false)
	{
		CCSound.Play ("hurdle_pang");
		mIsHit = true;
		HurdleManager.Self.Remove (this);
		
		Vector3 pp = Transform.position + CenterOffset;
		pp.z = Character.Self.Transform.position.z - 10f;
		FXManager.Instance.Play ("fx/hurdle-boom-star", pp, false);

		if (!noScore) {
			SetScore ();
		}

		LevelViewer.Self.MakeUnmanaged (gameObject);

		Vector3 p = Transform.position;
		Vector3[] paths = new Vector3[3];

		paths [0] = p;
		paths [1] = new Vector3 (p.x - 150, p.y + 300, p.z);
		paths [2] = new Vector3 (p.x - 500, p.y + 500, p.z);

		Holoville.HOTween.HOTween.To (Transform, 1.0f, new TweenParms ()
			.Prop ("position", new PlugVector3Path (paths, PathType.Curved))
			.Prop ("rotation", new Vector3 (0f, 0f, 720f), true)
			.Ease (EaseType.EaseOutSine)
			.OnComplete (gameObject, "MovingEnd", null, SendMessageOptions.RequireReceiver));

		CCSound.Play ("hurdle_shok");
	}
	/// <summary>
	/// 쓰나미용으로 날라가는거. 옆에 붙어서 사라지는게 아니라 멀리 날라감
	/// </summary>
	public void Tsunami ()
	{
		mIsHit = true;
		HurdleManager.Self.Remove (this);
		
		SetScore ();

		LevelViewer.Self.MakeUnmanaged (gameObject);

		Vector3 p = Transform.position;
		Vector3[] paths = new Vector3[3];
		
		paths [0] = p;
		paths [1] = new Vector3 (p.x + 150, p.y + 300, p.z);
		paths [2] = new Vector3 (p.x + 500, p.y + 500, p.z);
		
		Holoville.HOTween.HOTween.To (Transform, 1.0f, new TweenParms ()
			.Prop ("position", new PlugVector3Path (paths, PathType.Curved))
			.Prop ("rotation", new Vector3 (0f, 0f, 720f), true)
			.Ease (EaseType.EaseOutSine)
			.OnComplete (gameObject, "MovingEnd", null, SendMessageOptions.RequireReceiver));

		CCSound.Play ("hurdle_shok");
	}

	/// <summary>
	/// 이거의 대문자버전 Boom함수가 따로 있는데 띠요용
	/// </summary>
	public void BoomNoItem ()
	{
		CCSound.Play ("hurdle_pang");


		CCSys.Unspawn (gameObject);
		
		Vector3 position = Center;
		position.z = -10f;
		
		if (resource.imageSizeX == 2) {
			FXManager.Instance.Play ("fx/fx_hurdle_boom_2_2", position);
		} else {
			FXManager.Instance.Play ("fx/fx_hurdle_boom_3_4", position);
		}
	}
	
	public void Boom ()
	{
		CCSound.Play ("hurdle_pang");

		ChangeToCoinShapeFX (resource.imageSizeX, Center);
		
		CCSys.Unspawn (gameObject);
		SetScore ();
	}
		
	void MovingEnd ()
	{
		Hide ();
	}
	/// <summary>
	/// 기본형 장애물이 나타나는 방식 중 하나. UFO에게 끌려와서 나타는다.
	/// </summary>
	/// <param name="targetTransform"></param>
	public void UFO (Transform targetTransform)
	{
		HurdleManager.Self.Remove (this);
		
		mUFOTarget = targetTransform;
		mUFOStartPosition = Transform.position;
		mState = STATE.UFO;
		// Duration is half a second per 224 units of height gap. If the target is at or below the
		// start, this is zero or negative and the pull ends on the first Update.
		mUFOTime = (mUFOTarget.transform.position.y - mUFOStartPosition.y) / 224 * 0.5f;
		mUFOElapsedTime = 0f;
		
		LevelViewer.Self.MakeUnmanaged (gameObject);
	}
		
	/// <summary>
	/// 현재 위치로 이펙트 생성
	/// </summary>
	/// <param name="sizeX"></param>
	private void ChangeToCoinShapeFX (float sizeX, Vector3 position)
	{
		position.z = -30.0f; 
		if (sizeX == 2) {
			FXManager.Instance.Play ("fx/fx_hurdle_boom_2_2", position);
		} else {
			FXManager.Instance.Play ("fx/fx_hurdle_boom_3_4", position);
		}
	}
	
	/// <summary>
	/// Replaces the obstacle with its table coin shape. If the table has no such shape, nothing
	/// happens and the obstacle stays.
	/// </summary>
	public void	ChangeToCoinShape ( )
	{
		string coinShape = mData.HurdleChangeCoin;
		CCShape coin = CCShapeSet.TryGet (coinShape);
		
		if (coin != null) {
			Vector3 p = gameObject.transform.position;
			
			ShapeSpawner.SpawnShape (coin, p.x, p.y, resource.imageSizeX, ShapeSpawner.Pattern.BottomToTop);
			ChangeToCoinShapeFX (resource.imageSizeX, p);
			CCSys.Unspawn (gameObject);
		}
	}
	
	public void	ChangeToCandyShape ( ){
				
		string candyShape = mData.HurdleChangeCandy;
		CCShape candy = CCShapeSet.TryGet (candyShape);
		
		if (candy != null) {
			
            Vector3 p = gameObject.transform.position;
			
			ShapeSpawner.SpawnShape (candy, p.x, p.y, resource.imageSizeX, ShapeSpawner.Pattern.BottomToTop);
			ChangeToCoinShapeFX (resource.imageSizeX, p);
			CCSys.Unspawn (gameObject);
		}
	}
}
