/*
 * Shows a combo count as a label that slides in from x 700 over half a second, holds for one
 * second, then slides back out on the same tween played in reverse. Play sets the text and path
 * and starts the forward move; MoveEnd starts the hold, Update counts it, and Hide stops Update by
 * disabling the component. Self is the last instance to run Awake, so Play needs that Awake to
 * have run first.
 */
using UnityEngine;

public class ComboText : MonoBehaviour
{
    private static ComboText Self = null;

    private TweenPosition mTweenPosition;
    private UILabel mText;

    private bool mIsIn;
    private Timer mTimer = new Timer();

    public static void Play(int count, float x)
    {
        // A count of zero or less leaves the label where it is.
        if (count <= 0)
        {
            return;
        }

		x = -100f;

        Self.enabled = true;
        Self.mIsIn = false;
        Self.mText.text = string.Format("x{0}", count);
        Self.mTweenPosition.method = UITweener.Method.EaseIn;
        // With either boost active the label runs at y 174 instead of 217.
        if ((Account.Instance.UseWalkTagItem && Account.Instance.SelectWalkTagCharacter != null)
		                                     || Account.Instance.UseExpUpBoostItem)
        {
            Self.mTweenPosition.from = new Vector3(700f, 174f, 0f);
            Self.mTweenPosition.to = new Vector3(x, 174f, 0f);
        }
        else
        {
            Self.mTweenPosition.from = new Vector3(700f, 217f, 0f);
            Self.mTweenPosition.to = new Vector3(x, 217f, 0f);
        }
        
		Self.mTweenPosition.Play(true);
    }

    private void Awake()
    {
        Self = this;

        mTweenPosition = GetComponent<TweenPosition>();
        mText = transform.FindChild("ComboText").GetComponent<UILabel>();

        mTweenPosition.enabled = false;

        mTweenPosition.style = UITweener.Style.Once;
        mTweenPosition.duration = 0.5f;
        mTweenPosition.from = new Vector3(700f, 217f, 0f);
        mTweenPosition.to = new Vector3(-50f, 217f, 0f);

        mTweenPosition.transform.localPosition = new Vector3(700f, 217f, 0f);

        Hide();
    }

    private void Update()
    {
        if (mIsIn)
        {
            mTimer.Update();

            if (mTimer.ElapsedTime > 1f)
            {
                Hide();
                Self.mTweenPosition.method = UITweener.Method.EaseOut;
                mTweenPosition.Play(false);
            }
        }
    }

    private void Hide()
    {
        mIsIn = false;
        enabled = false;
    }

    private void MoveEnd()
    {
        // Ignored once Hide has disabled the component, which Update does just before playing the
        // move backward.
        if (enabled)
        {
            mIsIn = true;
            mTimer.Reset();
        }
    }
}
