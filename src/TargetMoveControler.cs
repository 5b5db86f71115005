/*
 * Moves a transform along a curve from its current local position to a target in a given time,
 * then calls an optional callback. UpdatePoints builds the curve from the start and target.
 * Process samples it each frame. An optional height offset is blended in during the first half of
 * the move.
 */
using UnityEngine;

//*************************************************************
// 타겟을 향해 원하는 시간내에 베지어 곡선 모양으로 이동하는 컨트롤러
//*************************************************************
public class TargetMoveControler {
    public enum State { ING, END }

    public Transform TatgetTransform;
    public Vector3 OriginalPosition;
    public Vector3 TargetPosition;
    public Vector3[] Points = new Vector3[4];
    public float mOffsetPosition;
    private State mState = State.END;
    private float mElapsedTime;
    private float mTime;
    private float mOffsetElapsedTime;
    private object mParam;
    private EventDelegate EndDelegate;

    public bool IsIng {
        get { return mState == State.ING; }
    }

    public void Stop() {
        mState = State.END;
    }

    /// <summary>
    /// Makes the path end at height offset: stores how far below TargetPosition.y that lies;
    /// Process blends this in at double speed.
    /// </summary>
    public void SetOffset(float offset) {
        mOffsetPosition = TargetPosition.y - offset;
    }

    public void UpdatePoints() {
        // Example: start (0,0) and target (100,40) give a half-width of 50, a half-height of 20
        // and a height of 40, which is raised to 100. Both middle points are then (50,120,0).
        float hw2 = (TargetPosition.x - OriginalPosition.x) * 0.5f;
        float hh2 = (TargetPosition.y - OriginalPosition.y) * 0.5f;
        float height = Mathf.Abs(TargetPosition.y - OriginalPosition.y);
        if (height < 100f) { height = 100f; } // 최소 높이
        Vector3 point2 = OriginalPosition + new Vector3(hw2, hh2 + height, 0);

        Points[0] = OriginalPosition;
        Points[1] = point2;
        Points[2] = point2;
        Points[3] = TargetPosition;
    }


    public void Begin(Transform tatgetTransform, Vector3 targetPosition, float time, EventDelegate endDelegate = null, object param = null) {
        TatgetTransform = tatgetTransform;
        // The start is taken from localPosition and Process writes localPosition, so the target is
        // in the same local space.
        OriginalPosition = tatgetTransform.localPosition;
        TargetPosition = targetPosition;
        mTime = time;
        mOffsetPosition = 0f;
        mElapsedTime = 0f;
        mOffsetElapsedTime = 0f;
        EndDelegate = endDelegate;
        mParam = param;
        mState = State.ING;

        UpdatePoints();
    }
    public void UpdateTarget(Vector3 targetPosition) {
        TargetPosition = targetPosition;
        UpdatePoints();
    }

    public void Process() {
        if (mState == State.ING) {
            mElapsedTime += Time.deltaTime;
            // The offset grows at double speed and is capped at 1. With time 0.8 and an offset of
            // 20, y is 20 lower from 0.4 s on.
            mOffsetElapsedTime += Time.deltaTime * 2f;

            float t = mElapsedTime / mTime;
            float offset = Mathf.Min(1f, mOffsetElapsedTime/mTime);
            Vector3 p = Helper.CalculateBezierPoint(t, Points[0], Points[1], Points[2], Points[3]);
            p.y -= mOffsetPosition * offset;
            TatgetTransform.localPosition = p;
            if (t >= 1f) {
                // On the last frame t may pass 1, so the position is snapped to the target lowered
                // by the offset.
                TargetPosition.y -= mOffsetPosition * offset;
                TatgetTransform.localPosition = TargetPosition;
                // The state is set to END before the callback, so the callback can Begin a new
                // move.
                mState = State.END;
                if (EndDelegate != null) {
                    EndDelegate(mParam);
                }
            }
            
        }
    }
    public delegate void EventDelegate(object param);
}
