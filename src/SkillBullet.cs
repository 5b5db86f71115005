/*
 * A bullet that, once Reset enables it, triggers its DropItem and keeps its Item disabled for 0.4
 * s. On each frame it asks HurdleManager for a hurdle overlapping its 32 by 32 box. The first
 * hurdle found is turned into a coin shape, and this object is unspawned.
 */
using UnityEngine;
using System.Collections;

public class SkillBullet : MonoBehaviour 
{
    public DropItem mDropItem;

    public enum TYPE
    {
        NORMAL,
        JEWEL,
    }

    private Timer mElapsedTime = new Timer();

    private float mTimeScale = 13f;

    public float mJumpPowor = 5.3f;

    public float mMovingScale = 1f;

    private float mGroundY;

    private Collider mCollider;

    private Transform mTransform;

    private Vector3 mPosition;

    private Item mItem;

    public float mDirection = -1f;

    private Vector3 CenterOffset;
    private Vector3 Size;

    public float mLimitY = -1000;

    public bool mUseBounce = true;

	void Awake () 
    {
        mTransform = transform;

        mItem = GetComponent<Item>();

        CenterOffset = new Vector3(16f, 16f, 0f);
        Size = new Vector3(32f, 32f);

        mDropItem = GetComponent<DropItem>();
		// Stays disabled until Reset, so Update does not run before then.
		enabled = false;
	}

    public void Reset()
    {
        enabled = true;

        mPosition = mTransform.position;
        // Stores the current position with a random z offset between 0 and 1.
        mPosition.z += UnityEngine.Random.Range(0f, 1f);

        mDropItem.Drop(true);

        mElapsedTime.Reset();

        mItem.enabled = false;

        StartCoroutine(ItemEnabled());
    }

    IEnumerator ItemEnabled()
    {
        yield return new WaitForSeconds(0.4f);

        mItem.enabled = true;
    }

    void Update () 
    {
        mElapsedTime.Update();

        // Offsetting by half the 32-unit size passes the box center.
        Hurdle hurdle = HurdleManager.Self.Hit(mTransform.position + CenterOffset, Size);
        if (hurdle != null)
        {
            hurdle.ChangeToCoinShape();
            // Disabled before the unspawn so that no further checks run this frame.
            enabled = false;
            CCSys.Unspawn(gameObject);
        }
	}
}
