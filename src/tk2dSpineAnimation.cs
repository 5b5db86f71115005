/*
 * Drives a Spine animation state on the sibling tk2dSpineSkeleton and asks that skeleton to
 * rebuild its mesh each frame. Awake builds the AnimationState from the skeleton's data asset,
 * lets the skeleton precache, then calls Precache to put initialAnimName on track 0 and pose it
 * once. Update scales the frame time by animationSpeed and the asset's own speed. It then steps at
 * once, steps in whole frames of the asset's frameRate when frameRateThrottling is on, or
 * re-applies at zero time when the scaled time is zero. Assigning animationName restarts track 0,
 * and a different name also binds the pose at zero time.
 */
using UnityEngine;
using Spine;

/// <summary>
/// Sprite Skeleton Animation It requires tk2dSpineSkeleton.
/// Sprite Skeleton Animation 처리를 위한 스크립트, tk2dSpineSkeleton가 필요하다.
/// </summary>
[RequireComponent(typeof(tk2dSpineSkeleton))]
public class tk2dSpineAnimation : MonoBehaviour
{
    /// <summary>
    /// Copied into the current track entry on every Update, so changing it affects an animation
    /// that is already playing.
    /// </summary>
    public bool loop = true;			

    /// <summary>
    /// Multiplied with the asset's animationSpeed in Update; 0 freezes playback, but the pose is
    /// still re-applied and the mesh rebuilt every frame.
    /// </summary>
    public float animationSpeed = 1.0f;	

    /// <summary>
    /// Read only by Precache, which resets the current animation name to this value.
    /// </summary>
    public string initialAnimName;		

    /// <summary>
    /// Static, so shared by every instance: when true, Precache poses the initial animation at the
    /// asset's preview frame and keeps the track even when no name is set.
    /// </summary>
    public static bool keepInitialAnimVisualData = false;

    /// <summary>
    /// Backing field; Precache and SetAnimation write it directly, so they skip the setter's
    /// rebinding.
    /// </summary>
    private string _animationName;		

    public string animationName
    {
        get
        {
            return this._animationName;
        }
        set
        {
            // Compared before the assignment: assigning the same name still restarts track 0 but
            // skips SetBindAnimatedPose.
            bool isChanged	= (value != this._animationName);
            this._animationName = value;

            if (string.IsNullOrEmpty(this._animationName))
            {
                this.state.SetAnimation(0, "???", loop);
            }
            else
            {
                this.state.SetAnimation(0, this._animationName, loop);
            }

            if(isChanged)
                this.SetBindAnimatedPose();
        }
    }

    /// <summary>
    /// tk2dSpineSkeleton Object에 대한 참조.
    /// </summary>
    public Spine.AnimationState		state;

    // skeleton object에 대한 캐시처리 변수.
    private tk2dSpineSkeleton			cachedSpineSkeleton;

    /// <summary>
    /// 애니메이션 Time.deltaTime 가감속 여부.
    /// </summary>
    public bool						ignoreTimeScale;

    /// <summary>
    /// PC 등에서 FrameRate를 조정하여 Animation을 shooting 형태로 만들어 준다.
    /// </summary>
    public static bool				frameRateThrottling = false;

    /// <summary>
    /// Scaled time not yet consumed as whole frames; used only while frameRateThrottling is on.
    /// </summary>
    private float					timeAccum;

    private void Awake()
    {
        this.cachedSpineSkeleton			= this.GetComponent<tk2dSpineSkeleton>();

        if (this.cachedSpineSkeleton.skeletonDataAsset == null)
        {
            Debug.LogWarning(string.Format("Animation asset is missing : {0}", this.gameObject.name));
        }

        this.state							= new Spine.AnimationState(this.cachedSpineSkeleton.skeletonDataAsset.GetAnimationStateData());
        this.cachedSpineSkeleton.Precache();

        // A true value set on the component wins; otherwise the asset's ignoreTimeScale applies.
        if (!this.ignoreTimeScale)
        {
            this.ignoreTimeScale			= this.cachedSpineSkeleton.skeletonDataAsset.ignoreTimeScale;
        }

        // Runs after the skeleton's own Precache, so the Skeleton and its meshes exist before
        // track 0 is set and applied.
        Precache();
    }

    /// <summary>
    /// 해당 Animation 이름을 가지고 있는지를 여부를 리턴.
    /// </summary>
    /// <param name="name">animation name</param>
    public bool HasAnimation(string name)
    {
        // Returns false until Awake has cached the skeleton; names match with C# string equality,
        // which is exact and case-sensitive.
        if (this.cachedSpineSkeleton != null)
        {
            var animations		= this.cachedSpineSkeleton.skeleton.Data.Animations;
            for (int i = 0, n = animations.Count; i < n; i++)
            {
                if (animations[i].Name == name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void WarmUp()
    {
        Precache();
    }

    /// <summary>
    /// Reset current state and bind it to initial animation if exist/
    /// </summary>
    public void Precache()
    {
        // Overwrites any name set since, so Precache and WarmUp restart from initialAnimName.
        _animationName						= initialAnimName;

        if (!string.IsNullOrEmpty(_animationName))
        {
            this.state.SetAnimation(0, _animationName, loop);
        }
        else
        {
            this.state.SetAnimation(0, "???", loop);
        }

        //Update skeleton & state 
        if ( keepInitialAnimVisualData )
        {
            float time			= 0.0f;
            var skeletonDataAsset		= this.cachedSpineSkeleton.skeletonDataAsset;
            var animation				= this.state.GetCurrent(0).Animation;

            // Picks the preview time: for a 2-second animation, Middle gives 1.0 and Last gives
            // 2.0; an unlisted value leaves 0.
            switch( skeletonDataAsset.edPreviewFrame )
            {
            case tk2dSpineSkeletonDataAsset.EdPreviewFrame.First:
                time		= 0.0f;
                break;
            case tk2dSpineSkeletonDataAsset.EdPreviewFrame.Middle:
                time		= animation.Duration * 0.5f;
                break;
            case tk2dSpineSkeletonDataAsset.EdPreviewFrame.Last:
                time		= animation.Duration;
                break;
            case tk2dSpineSkeletonDataAsset.EdPreviewFrame.Custom:
                time		= skeletonDataAsset.edPreviewTime;
                break;
            default:
                break;
            }

            // Advancing both skeleton and state by the chosen time, then applying, poses the
            // skeleton at that moment of the animation.
            this.cachedSpineSkeleton.skeleton.Update(time);
            this.state.Update(time);
            this.state.Apply(this.cachedSpineSkeleton.skeleton);
        }
        else
        {
            this.cachedSpineSkeleton.skeleton.Update(0.0f);
            this.state.Update(0.0f);
            this.state.Apply(this.cachedSpineSkeleton.skeleton);
        }

        this.cachedSpineSkeleton.UpdateSkeleton();

        //default place
        if (string.IsNullOrEmpty(_animationName) && !keepInitialAnimVisualData)
        {
            // With no initial name and no kept preview, the track is cleared after posing so no
            // animation goes on playing.
            this.state.ClearTrack(0);
        }
    }

    /// <summary>
    /// 애니메이션이 멈춘 target 포지션으로 이동하는..?
    /// </summary>
    public void SetBindAnimatedPose(bool updateAnimatedMesh = true)
    {
        // The step uses zero time, so the newly set animation shows its first pose without
        // advancing; the saved speed is put back afterwards.
        var temp				= this.animationSpeed;
        this.animationSpeed		= 0.0f;

        UpdateAnimation(0.0f);
        this.animationSpeed		= temp;

        // Passing false leaves the mesh as it is until the next UpdateSkeleton call.
        if (updateAnimatedMesh)
        {
            this.cachedSpineSkeleton.UpdateSkeleton();
        }
    }

    /// <summary>
    /// 새로운 애니메이션으로 설정. animationName 참조.
    /// </summary>
    /// <param name="newAnimName">새로 설정할 애니메이션 이름.</param>
    /// <param name="bindAnimatedPose">마지막 위치값을 유지해 줄것인지...</param>
    public void SetAnimation(string newAnimName, bool bindAnimatedPose = true, bool updateAnimatedMesh = true)
    {
        // An equal name does nothing: the track is not restarted, unlike a direct assignment to
        // animationName.
        if ( this.animationName != newAnimName )
        {
            // Named first, so the setter only restarts the track and the pose is bound as asked.
            this._animationName = newAnimName;
            this.animationName = newAnimName;
            if (bindAnimatedPose)
            {
                SetBindAnimatedPose(updateAnimatedMesh);
            }
        }
    }

    private void OnEnable()
    {
        // At frameRate 30, frameTime is about 0.0333; seeding timeAccum with a full frame makes
        // the first throttled Update emit at least one frame.
        float frameTime			= 1.0f / this.cachedSpineSkeleton.skeletonDataAsset.frameRate;
        this.timeAccum			= frameTime; // force updating skeleton on first frame

        // Each enable puts the current name on track 0 again, so playback restarts from the
        // beginning.
        if (!string.IsNullOrEmpty(_animationName))
        {
            this.state.SetAnimation(0, _animationName, loop);
        }
        else
        {
            this.state.SetAnimation(0, "???", loop);
        }
    }

    /// <summary>
    /// 현재는 비워져 있는 상태.
    /// </summary>
    private void OnDisable()
    {
    }

    private void Update()
    {
        // Skipped when track 0 is empty, for example after Precache cleared it.
        if (this.state.GetAnimation(0) != null)
        {
            this.state.GetCurrent(0).loop		= loop;
        }

        var deltaTime		= (this.ignoreTimeScale ? NonScaledTime.deltaTime : Time.deltaTime);
        // For example, 0.016 seconds with speeds 2 and 0.5 stays 0.016; either speed at 0 gives 0.
        deltaTime			*= this.animationSpeed * this.cachedSpineSkeleton.skeletonDataAsset.animationSpeed;

        // Zero scaled time, from a pause or a speed of 0, still re-applies the pose and rebuilds
        // the mesh.
        if (deltaTime == 0.0f)
        {
            UpdateAnimation(0.0f);
            this.cachedSpineSkeleton.UpdateSkeleton();
        }
        else if (tk2dSpineAnimation.frameRateThrottling)
        {
            this.timeAccum			+= deltaTime;

            float frameTime			= 1.0f / this.cachedSpineSkeleton.skeletonDataAsset.frameRate;
            float frameRate			= 1.0f / frameTime;

            // At frameRate 30 with timeAccum 0.05: frames is 1, framesTime is 0.0333, and the
            // remaining 0.0167 carries over to the next Update.
            int frames				= (int) (this.timeAccum * frameRate);
            if (frames > 0)
            {
                float framesTime	= frames * frameTime;

                UpdateAnimation(framesTime);
                this.timeAccum		-= framesTime;
            }

            // The mesh is rebuilt every Update, even when no whole frame elapsed.
            this.cachedSpineSkeleton.UpdateSkeleton();
        }
        else
        {
            UpdateAnimation(deltaTime);
            this.cachedSpineSkeleton.UpdateSkeleton();
        }
    }

    /// <summary>
    /// 하나의 Animation 처리.
    /// </summary>
    private bool UpdateAnimation(float deltaTime)
    {
        // Returns true, doing nothing, when track 0 is empty.
        if (this.state.GetAnimation(0) != null)
        {
            var animationComplete	= this.state.IsComplete(0);
            // A finished non-looping animation stops advancing and sets reachedToEndFrame, which
            // makes the skeleton's next UpdateSkeleton return early once and clear the flag.
            if (!loop && animationComplete)
            {
                cachedSpineSkeleton.reachedToEndFrame	= true;
                return false;
            }

            this.cachedSpineSkeleton.skeleton.Update(deltaTime);
            this.state.Update(deltaTime);
            this.state.Apply(this.cachedSpineSkeleton.skeleton);
        }

        return true;
    }
}
