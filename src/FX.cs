/*
 * A pooled animated effect that scrolls left with the level unless DontMove is set, and
 * deactivates itself when a non-looping animation ends. Play activates and starts it, Stop ends
 * looping or deactivates it at once; deactivation is what FXManager waits for before unspawning.
 */
using UnityEngine;

public class FX : Animatable
{
    private Transform mTransform;

    private bool mIsLoop;
    private bool mDontMove;
    private Vector3 mPosition = Vector3.zero;
    private bool mFirstUpdate;

    public bool DontMove
    {
        get { return mDontMove; }
        set { mDontMove = value; }
    }

    public Vector3 Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    public override void Spawn()
    {
        StopAnimation();
    }

    public override void Unspawn()
    {
        StopAnimation();
    }

    protected override void Awake()
    {
        base.Awake();

        mTransform = transform;
    }

    private void LateUpdate()
    {
        // The first LateUpdate after Play only places the effect, skipping the finished check and
        // the scroll.
        if (mFirstUpdate)
        {
            mFirstUpdate = false;
        }
        else
        {
            if (!mIsLoop && !IsPlay())
            {
                gameObject.SetActive(false);
            }

            if (!mDontMove)
            {
                mPosition.x -= LevelViewer.Self.Speed * Time.deltaTime;
            }
        }

        mTransform.localPosition = mPosition;
    }

    public void Play(Vector3 position, bool loop = false)
    {
        gameObject.SetActive(true);
        mFirstUpdate = true;
        mIsLoop = loop;

        mPosition = position;
        mTransform.localPosition = mPosition;

        PlayAnimation("animation", mIsLoop, 1f);
    }

    public void Stop(bool force = true)
    {
        // Without force the effect stays active and is left to LateUpdate, which deactivates it
        // once its animation stops playing.
        mIsLoop = false;
        SetLoop(mIsLoop);

        if (force)
        {
            gameObject.SetActive(false);
        }
    }
}
