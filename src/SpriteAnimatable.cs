/*
 * A pooled object that plays clips on a tk2dSpriteAnimator taken from the same GameObject in
 * Awake.
 */
using UnityEngine;

public class SpriteAnimatable : CCPoolable
{
    private tk2dSpriteAnimator mAnimator;
    
    protected virtual void Awake()
    {
        mAnimator = GetComponent<tk2dSpriteAnimator>();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    public bool IsPlay()
    {
        // IsPlay and StopAnimation assume the animator exists.
        return mAnimator.Playing;
    }

    /// <param name="name">애니메이션이 실행될 이름</param>
    public void PlayAnimation(string name, bool loop, float speed = 1f)
    {
        // A missing animator or an empty name is ignored.
        if (mAnimator == null || name == string.Empty)
            return;

        mAnimator.Play(name);

        var clip = mAnimator.CurrentClip;
        if (clip != null)
        {
        }
    }

    public void StopAnimation()
    {
        mAnimator.Stop();
    }
}
