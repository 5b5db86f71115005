/*
 * An item that, while moving after Spawn, breaks hurdles it overlaps instead of acting as a
 * pickup. A Normal note calls Boom. A Jewel note adds 300 points per PointBroken, shows them, and
 * breaks the hurdle without an item. MoveEnd stops the motion and hands the object to LevelViewer,
 * after which Hit and Update fall back to the base Item. If a fever scene is running, a moving
 * note kills its tweens and unspawns.
 */
using UnityEngine;

public class SkillNote : Item 
{
    public enum TYPE
    {
        Normal,
        Jewel,
    }

    public TYPE Type = TYPE.Normal;


    /// <summary>
    /// 아이템이 움직일지 여부
    /// </summary>
    private bool mIsMove = false;

    private int mHurdleLayer;

    public override void Spawn()
    {
        base.Spawn();

        mIsMove = true;
    }

    public override void Unspawn()
    {
        base.Unspawn();
    }

    protected override void Awake()
    {
        base.Awake();
        mHurdleLayer = LayerMask.NameToLayer("Hurdle");
    }

    public override void Hit()
    {
        // The note can be picked up only after it has stopped moving.
        if (mIsMove == false)
            base.Hit();
    }

    protected override void Update()
    {
        // Nothing runs while time is paused.
        if (Time.timeScale == 0)
            return;

        if (mIsMove == false)
            base.Update();
        else
        {
            if (Character.Self.Control == Character.CONTROL.FEVER)
            {
                if (Character.Self.mFeverControler.IsFeverScene == true)
                {
                    // Tweens on the transform are killed before the unspawn, so none of them keeps
                    // driving the pooled object.
                    Holoville.HOTween.HOTween.Kill(Transform);
                    CCSys.Unspawn(gameObject);
                    return;
                }
            }

            Hurdle hurdle = HurdleManager.Self.Hit(Transform.position + CenterOffset, Size);
            if (hurdle != null)
            {
                if (Type == TYPE.Normal)
                {
                    hurdle.Boom();
                }
                else if (Type == TYPE.Jewel)
                {
                    // Example: PointBroken 2 gives 600 points.
                    int point = hurdle.mData.PointBroken * 300;
                    InGameManager.Self.Score += point;
                    PointText.Self.ShowPointText(point, hurdle.transform.position);
                    hurdle.BoomNoItem();
                }
            }
        }
    }


    private void MoveEnd()
    {
        mIsMove = false;

        LevelViewer.Self.MakeManaged(gameObject);
    }
}
