/*
 * Manages the backgrounds under one GameObject: it picks which child is shown, fades between them
 * through two covers, swaps in a fever background, and feeds colour and brightness to the active
 * CCBackground. Awake sorts the children into backgrounds, covers and the fever object and resets
 * each background; Start hides them all and shows the default. Each Update advances the colour
 * tween, pushes colour once if it or the brightness changed, then steps both cover fades and the
 * speed override. CCBackground.MoveLayers reads the static speed values and Self to scale or
 * override layer scrolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class CCBackgroundSet : CCPoolable
{
	#region cocktail core

	/// <summary>
	/// Global factor multiplied into every background's scroll time, alongside speed.
	/// </summary>
	public static float speedMultiplier = 1.0f;

	private static float backMoveSpeed = 1.0f;
	public static float speed
	{
		get { return CCBackgroundSet.backMoveSpeed; }
		set { CCBackgroundSet.backMoveSpeed = value; }
	}
	#endregion

	#region singleton equipment
	
	/// <summary>
	/// Set by every Awake, so Self returns the set that awoke last.
	/// </summary>
	private static CCBackgroundSet instance;
	
	public static CCBackgroundSet Self {
		get { return CCBackgroundSet.instance; }
	}
	#endregion

	[NonSerialized]
	public string   currentBackgroundName = string.Empty;
	/// <summary>
	/// Background waiting for the back cover to become opaque; empty when no switch is pending.
	/// </summary>
	private string  nextBackgroundName = string.Empty;

	public string   defaultBackgroundName	= "candy";
	public List< GameObject >   backgrounds = new List<GameObject>();
	public GameObject           feverBackground;
	private GameObject			currentBackground;
	/// <summary>
	/// Receives all colour output; stays null when the chosen child has no CCBackground.
	/// </summary>
	private CCBackground		currentBackgroundComponent;

	private Color   colorModulationFrom = Color.white;
	private Color   colorModulationTo = Color.white;
	/// <summary>
	/// Dimmed colour awaiting brightness; colorModulationUndimmed holds the same colour before
	/// dimming.
	/// </summary>
	private Color   colorModulationLast = Color.white;
	private Color   colorModulationUndimmed = Color.white;
	private float   colorTweenTime;
	private float   colorTweenDuration;
	private bool    colorTweening;

	private float   brightness = 1;
	private float   lastBrightness = 1;

	/// <summary>
	/// Update consumes this flag, so tween and brightness changes reach the sprites at most once
	/// per frame.
	/// </summary>
	private bool    applyColorModulationRequired = true;

	public bool		overrideSpeed = true;
	/// <summary>
	/// Read by CCBackground: -1 holds layers still, and values from 0 to 1 blend layer steps toward
	/// the level viewer speed.
	/// </summary>
	public float	overrideSpeed_Weight;
	public float	overrideSpeed_DelayIn = 0.8f;
	private float	overrideSpeed_SyncTime = 1.0f;
	private float	overrideSpeed_DelayOut = 4.0f;
	/// <summary>
	/// Time the override phases are measured from; set in Start.
	/// </summary>
	private float	overrideSpeed_Time;

	#region poolable

	public override void Spawn()
	{
		// Each time the pool hands this set out, its colour returns to plain white at once.
		this.ClearColorModulation();
	}

	public void ClearColorModulation()
	{
		// A zero duration makes SetColorModulation apply with force, and the direct
		// ApplyColorModulation pushes it without waiting for Update.
		this.SetColorModulation( Color.white, 0.0f );
		this.ApplyColorModulation();
	}

	public void SetColorModulation( Color newColor, float tweenDuration = 0.0f )
	{
		// The tween starts from the last applied colour before its dimming, so retargeting
		// mid-tween continues smoothly without a jump.
		this.colorModulationFrom = this.colorModulationUndimmed;
		this.colorModulationTo = newColor;
		this.colorTweenTime = Time.time;
		this.colorTweenDuration = tweenDuration;

		// A zero or negative duration skips the tween and marks the colour dirty even if it is
		// unchanged.
		if ( this.colorTweenDuration <= 0.0f )
		{
			this.colorModulationFrom = newColor;
			this.colorTweening = false;
			this.ApplyBackgroundColorModulation( newColor, true );
		}
		else
		{
			this.colorTweening = true;
		}
	}

	private void UpdateColorModulationTween()
	{
		if ( this.colorTweening == true && this.colorTweenDuration > 0.0f )
		{
			// t is the fraction of the tween elapsed; 0.25 s into a 1 s tween gives 0.25, a
			// quarter of the way from start colour to target.
			float t = Time.time - this.colorTweenTime;
			t = t / this.colorTweenDuration;
			// Clamping ends the tween exactly on the target, even when a long frame overshoots.
			if ( t >= 1.0f )
			{
				t = 1.0f;
				this.colorTweening = false;
			}

			Color c = Color.white;
			c.r = Mathf.Lerp( this.colorModulationFrom.r, this.colorModulationTo.r, t );
			c.g = Mathf.Lerp( this.colorModulationFrom.g, this.colorModulationTo.g, t );
			c.b = Mathf.Lerp( this.colorModulationFrom.b, this.colorModulationTo.b, t );
			c.a = Mathf.Lerp( this.colorModulationFrom.a, this.colorModulationTo.a, t );

			this.ApplyBackgroundColorModulation( c, false );
		}
	}

	private void ApplyBackgroundColorModulation( Color color, bool force )
	{
		// Dimming drops by a quarter per screen step and never goes below half: step 0 or less
		// gives 1, step 1 gives 0.75, and step 2 or more gives 0.5.
		float dimming = Mathf.Clamp(1.0f - GameSettings.ScreenStep * 0.25f, 0.5f, 1.0f);
		this.colorModulationUndimmed = color;
		// Alpha is left undimmed; only r, g and b are scaled.
		color.r *= dimming;
		color.g *= dimming;
		color.b *= dimming;
		
		// An unchanged colour doesn't mark the frame dirty unless forced.
		if ( color != this.colorModulationLast || force == true )
		{
			this.colorModulationLast = color;
			this.applyColorModulationRequired = true;
		}
	}

	private void ApplyColorModulation()
	{
		// Brightness from the back cover multiplies r, g and b on top of dimming; a channel of
		// 0.75 at brightness 0.5 reaches the sprites as 0.375.
		Color colorModulationFinal = this.colorModulationLast;
		colorModulationFinal.r *= this.lastBrightness;
		colorModulationFinal.g *= this.lastBrightness;
		colorModulationFinal.b *= this.lastBrightness;
		if(null != this.currentBackgroundComponent)
		{
			this.currentBackgroundComponent.SetColorModulation(colorModulationFinal);
		}
	}

	#endregion

	#region mono

	void Awake()
	{
		// 싱글톤 세팅.
		CCBackgroundSet.instance = this;
		// Must run before BuildBackgroundComponents, which resets the backgrounds this list
		// collects.
		this.UpdateBackgroundList();
		this.BuildBackgroundComponents();
		ClearColorModulation();
	}
	
	private void BuildBackgroundComponents()
	{
		for ( int backgroundIndex = 0, backgroundCount = this.backgrounds.Count; backgroundIndex < backgroundCount; ++backgroundIndex )
		{
			GameObject background = this.backgrounds[ backgroundIndex ];
			CCBackground xbackground = background.GetComponent<CCBackground>();
			if ( xbackground != null )
			{
				// Rebuilds layers and sprite cache; children without a CCBackground are left as
				// they are.
				xbackground.Reset();
			}
		}
	}

	private void UpdateFade()
	{
		this.UpdateFade(0);
		this.UpdateFade(1);
	}

	private void UpdateFade( int coverIndex )
	{
		Cover cover = this.covers[coverIndex];

		// Each cover runs FadeOut, FadeOutDone, FadeIn, FadeInDone and back to None; each Done
		// state is handled on the frame after it is set.
		if ( cover.fadeState != FadeState.None )
		{
			if ( cover.fadeState == FadeState.FadeOut )
			{
				float alpha;
				if (cover.fadeOutDelay > 0) {
					// Alpha ramps from 0 to 1 over the delay, e.g. 0.3 s into a 0.6 s fade gives
					// 0.5; a zero delay finishes in one step.
					alpha = cover.fadeTimer.Time / cover.fadeOutDelay;
				}
				else {
					alpha = 1.0f;
				}

				if ( alpha >= 1.0f )
				{
					alpha = 1.0f;
					cover.fadeState = FadeState.FadeOutDone;
				}
				cover.coverAlpha = alpha;		
			}
			else if ( cover.fadeState == FadeState.FadeOutDone )
			{
				//　전달된 델리게이트를 실행해준다.
				if (null != cover.fadeDoneAction)
					cover.fadeDoneAction(this.nextBackgroundName);
				if (null != cover.fadeDoneActionUser)
					cover.fadeDoneActionUser(this.nextBackgroundName);

				// The switch happens while the cover is opaque, after both callbacks have received
				// the pending name; either cover reaching this state applies a pending background.
				if ( this.nextBackgroundName != string.Empty )
				{
					this.SetBackground( this.nextBackgroundName );
					this.nextBackgroundName = string.Empty;
				}

				cover.fadeState = FadeState.FadeIn;
				// Restarting the timer measures the fade-in from this frame.
				cover.fadeTimer.ReStart();
			}
			else if ( cover.fadeState == FadeState.FadeIn )
			{
				float alpha;
				if (cover.fadeInDelay > 0)  {
					alpha = cover.fadeTimer.Time / cover.fadeInDelay;
				}
				else {
					alpha = 1.0f;
				}

				if ( alpha >= 1.0f )
				{
					alpha = 1.0f;
					cover.fadeState = FadeState.FadeInDone;				
				}
				// Inverted so the cover clears from opaque to transparent.
				cover.coverAlpha = 1.0f - alpha;
			}
			else if ( cover.fadeState == FadeState.FadeInDone )
			{
				cover.fadeState = FadeState.None;
			}
		}
		
		// The back cover never draws its sprite here; it darkens the background through
		// brightness, so alpha 0.4 gives brightness 0.6.
		if ( coverIndex == 0 )
		{
			if ( cover.fadeState != FadeState.None )
			{
				this.brightness = 1.0f - cover.coverAlpha;
			}
			else
			{
				this.brightness = 1.0f;
			}
		}
		else if ( coverIndex == 1 )
		{
			if ( cover.fadeState != FadeState.None )
			{
				cover.coverSprite.gameObject.SetActive( true );
				Color c = cover.coverColor;
				// The cover colour's own alpha is scaled by the fade, so 0.8 at fade alpha 0.5
				// draws at 0.4.
				c.a *= cover.coverAlpha;
				cover.coverSprite.color = c;
			}
			else
			{
				cover.coverSprite.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Linear search by GameObject name; the first match wins and null means no match.
	/// </summary>
	public GameObject GetBackground( string name )
	{
		for ( int backgroundIndex = 0, backgroundCount = this.backgrounds.Count; backgroundIndex < backgroundCount; ++backgroundIndex )
		{
			GameObject background = this.backgrounds[ backgroundIndex ];
			if ( background.name == name )
			{
				return background;
			}
		}
		return null;
	}

	public void SetBackground( string newBackgroundName )
	{
		// A repeat request for the shown background does nothing, so colour isn't reapplied.
		if ( newBackgroundName == this.currentBackgroundName ) return;
		
		for ( int backgroundIndex = 0, backgroundCount = this.backgrounds.Count; backgroundIndex < backgroundCount; ++backgroundIndex )
		{
			GameObject background = this.backgrounds[ backgroundIndex ];
			// Each non-matching background is hidden; an unknown name hides them all and leaves
			// the previous component as the current one.
			if ( background.name == newBackgroundName )
			{
				this.currentBackground = background;
				this.currentBackgroundComponent = background.GetComponent<CCBackground>();
				background.SetActive( true );
				this.currentBackgroundName = newBackgroundName;
				// The new component gets the current colour and brightness at once instead of
				// waiting for the next change.
				ApplyColorModulation();
			}
			else
			{
				background.SetActive( false );
			}
		}
	}
	
	void Start() {
		// currentbackgroundname 이 변경되었을 때를 찾기위한 작업
		this.currentBackgroundName = string.Empty;

		for ( int coverIndex = 0; coverIndex < 2; ++coverIndex )
		{
			if ( this.covers[ coverIndex ].cover != null )
			{
				this.covers[ coverIndex ].coverSprite = this.covers[ coverIndex ].cover.GetComponent<tk2dSprite>();
				// Covers start hidden; UpdateFade later shows only the fore cover, and only while
				// it fades.
				this.covers[ coverIndex ].cover.SetActive( false );
			}
		}

		if ( this.feverBackground != null )
		{
			this.feverBackground.SetActive( false );
		}

		for ( int backgroundIndex = 0, backgroundCount = this.backgrounds.Count; backgroundIndex < backgroundCount; ++backgroundIndex )
		{
			this.backgrounds[ backgroundIndex ].SetActive( false );
		}

		// Runs after the hide loop so only the default ends up active; an unknown default name
		// leaves every background hidden.
		this.SetBackground( this.defaultBackgroundName );

		// Starts the override clock so its phases count from the first frame.
		this.overrideSpeed_Time = Time.time;
	}

	void BackgroundChanged( string backgroundName )
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		this.UpdateColorModulationTween();

		if ( this.brightness != this.lastBrightness )
		{
			this.lastBrightness = this.brightness;
			this.applyColorModulationRequired = true;
		}

		if ( this.applyColorModulationRequired == true )
		{
			this.applyColorModulationRequired = false;
			this.ApplyColorModulation();
		}

		// Fades step after colour is applied, so a brightness change from the back cover reaches
		// the sprites on the next frame.
		UpdateFade();

		if (this.overrideSpeed)
		{
			UpdateOverrideSpeed();
		}
	}
	
	void FeverEnterAction(string s)
	{
		// A back-cover fade still in progress is cut off, and its pending background is applied
		// before the fever background takes over.
		if(covers[0].fadeState != FadeState.None)
		{
			covers[0].fadeState = FadeState.None;
			covers[0].coverSprite.gameObject.SetActive(false);

			if ( nextBackgroundName != string.Empty )
			{
				SetBackground( nextBackgroundName );
				nextBackgroundName = string.Empty;
			}
		}

		// currentBackground is only hidden, so FeverExitAction can show it again.
		CCUtil.SafeSetActive(currentBackground, false);
		CCUtil.SafeSetActive(feverBackground, true);
	}

	void FeverExitAction(string s)
	{
		CCUtil.SafeSetActive(currentBackground, true);
		CCUtil.SafeSetActive(feverBackground, false);
	}

	public void EnterFeverMode( float fadeOutDelay, float fadeInDelay, Action< string > changeAction, Color color )
	{
		Vector3 localPosition = this.covers[ 1 ].cover.transform.localPosition;
		localPosition.z = -92.0f;
		this.covers[ 1 ].cover.transform.localPosition = localPosition;
		this.covers[ 1 ].coverColor = color;
		// Setting FadeOut restarts the fore-cover sequence even mid-fade and replaces its
		// callbacks; the swap runs once the cover is opaque, before the caller's action.
		this.covers[ 1 ].fadeState = FadeState.FadeOut;   
		this.covers[ 1 ].fadeOutDelay = fadeOutDelay;
		this.covers[ 1 ].fadeInDelay = fadeInDelay;
		this.covers[ 1 ].fadeDoneAction = new Action<string>(this.FeverEnterAction);
		this.covers[ 1 ].fadeDoneActionUser = changeAction;
		this.covers[ 1 ].fadeTimer.ReStart();
	}
	
	public void ExitFeverMode( float fadeOutDelay, float fadeInDelay, Action< string > changeAction, Color color )
	{
		Vector3 localPosition = this.covers[ 1 ].cover.transform.localPosition;
		localPosition.z = -92.0f;
		this.covers[ 1 ].cover.transform.localPosition = localPosition;
		this.covers[ 1 ].coverColor = color;
		this.covers[ 1 ].fadeState = FadeState.FadeOut;   
		this.covers[ 1 ].fadeOutDelay = fadeOutDelay;
		this.covers[ 1 ].fadeInDelay = fadeInDelay;
		this.covers[ 1 ].fadeDoneAction = new Action<string>(this.FeverExitAction);
		this.covers[ 1 ].fadeDoneActionUser = changeAction;
		this.covers[ 1 ].fadeTimer.ReStart();
	}
	

	public void SetBackground( string newBackgroundName, float fadeDelay, Action< string > changeAction, Color color )
	{
		// The same delay is used for fading out and fading in.
		SetBackground( newBackgroundName, fadeDelay, fadeDelay, changeAction, color );
	}

	public void SetBackground( string newBackgroundName, float fadeOutDelay, float fadeInDelay, Action< string > changeAction, Color color )
	{
		if ( newBackgroundName == this.currentBackgroundName ) return;
		// A request for the background already pending is ignored so repeated calls don't restart
		// the fade; a different name restarts it and replaces the pending one.
		if ( newBackgroundName == this.nextBackgroundName ) return;
		
		Vector3 localPosition = this.covers[ 0 ].cover.transform.localPosition;
		localPosition.z = 52.0f;
		this.covers[ 0 ].cover.transform.localPosition = localPosition;

		this.covers[ 0 ].coverColor = color;
		this.covers[ 0 ].fadeState = FadeState.FadeOut;
		this.covers[ 0 ].fadeOutDelay = fadeOutDelay;
		this.covers[ 0 ].fadeInDelay = fadeInDelay;
		this.covers[ 0 ].fadeDoneAction = changeAction;
		this.covers[ 0 ].fadeTimer.ReStart();
		// Applied by UpdateFade when the back cover becomes opaque, or earlier by
		// FeverEnterAction.
		this.nextBackgroundName = newBackgroundName;
	}

	private void UpdateBackgroundList()
	{
		this.backgrounds.Clear();
		this.feverBackground = null;
		
		for ( int coverIndex = 0; coverIndex < 2; ++coverIndex )
		{
			covers[ coverIndex ].cover = null;
			covers[ coverIndex ].coverSprite = null;
		}

		 foreach ( Transform t in this.gameObject.transform )
		{
			// Children whose names start with an underscore are ignored entirely.
			if ( t.gameObject.name.StartsWith("_") ) continue;

			if ( t.gameObject.name == "$back_cover$" )
			{
				this.covers[ 0 ].cover = t.gameObject;
				this.covers[ 0 ].coverSprite = this.covers[ 0 ].cover.GetComponent<tk2dSprite>();
			}
			else if ( t.gameObject.name == "$fore_cover$" )
			{
				this.covers[ 1 ].cover = t.gameObject;
				this.covers[ 1 ].coverSprite = this.covers[ 1 ].cover.GetComponent<tk2dSprite>();
			}
			else if ( t.gameObject.name == "fever" )
			{
				this.feverBackground = t.gameObject;
			}
			else
			{
				// Every other child counts as a selectable background, matched later by its
				// GameObject name.
				this.backgrounds.Add( t.gameObject );
			}
		}
	}

	public enum FadeState
	{
		None = 0,
		FadeOut,
		FadeOutDone,
		FadeIn,
		FadeInDone
	}

	[Serializable]
	public class Cover
	{
		public GameObject   cover;
		public tk2dSprite   coverSprite;
		public Color        coverColor = Color.black;
		public float        coverAlpha;

		public FadeState    fadeState = FadeState.None;
		/// <summary>
		/// Engine time, restarted at the start of each fade phase.
		/// </summary>
		public CCTimeSource fadeTimer = new CCTimeSource(CCTimeSource.TimeType.EngineTime);
		public float        fadeInDelay;
		public float        fadeOutDelay;
		public Action< string >          fadeDoneAction;
		public Action< string >          fadeDoneActionUser;
	}

	/// <summary>
	/// Two fixed slots: index 0 is the back cover, which dims through brightness, and index 1 is
	/// the fore cover, drawn as a sprite.
	/// </summary>
	private Cover[] covers = new Cover[]{new Cover(), new Cover()};

	private void UpdateOverrideSpeed()
	{
		// With the default delays 0.8, 1.0 and 4.0, delta 0.5 gives -1 and 1.2 gives 1, and 3.8
		// gives 1 - 2/4 = 0.5. From 5.8 on, the weight is 0 and the override switches itself off.
		float delta = Time.time - this.overrideSpeed_Time;

		// Any phase with zero or negative length is skipped.
		if((overrideSpeed_DelayIn > 0) && delta < overrideSpeed_DelayIn)
		{
			// DelayIn
			this.overrideSpeed_Weight = -1.0f;
		}
		else if((overrideSpeed_SyncTime > 0) && delta < overrideSpeed_DelayIn + overrideSpeed_SyncTime)
		{
			// SyncTime
			this.overrideSpeed_Weight = 1.0f;
		}
		else if((overrideSpeed_DelayOut > 0) && delta < overrideSpeed_DelayIn + overrideSpeed_SyncTime + overrideSpeed_DelayOut)
		{
			// DelayOut
			float t = delta - (overrideSpeed_DelayIn + overrideSpeed_SyncTime);
			this.overrideSpeed_Weight = 1.0f - t/overrideSpeed_DelayOut;
		}
		else
		{
			// END
			this.overrideSpeed_Weight = 0.0f;
			// Clearing the flag stops Update calling this and returns CCBackground to normal
			// scrolling.
			this.overrideSpeed = false;        
		}
	}
	#endregion
}
